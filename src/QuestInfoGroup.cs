/*
 * Links a quest tile to QuestLog by its quest code and reports whether the quest is active or
 * complete, and whether the quest it depends on is done.
 */
using UnityEngine;
[System.Serializable]
public class QuestInfoGroup
{
	public Texture2D questImage;
	public string questCode = "0000";
	public string dependentQuest = "0000";
	public bool questAvailable{get{return QuestLog.CheckActiveQuests(questCode);}}
	public bool questComplete{get{return QuestLog.CheckCompleteQuests(questCode);}}
	public bool dependentComplete
	{
		get{
			// A dependent quest that QuestLog cannot find counts as done, so a code matching no
			// quest places no requirement.
			int questIndex = QuestLog.FindQuest(dependentQuest);
			if(questIndex < 0)return true;
			return QuestLog.CheckCompleteQuests(dependentQuest);
		}
	}
	public string GetInfo()
	{
		// The same test QuestDisplay uses to choose between the quest image and mysteryShot.
		if(!dependentComplete || (!questAvailable && !questComplete))return "Quest Unavailable";
		return QuestLog.GetQuestInfo(questCode);
	}
	public Rect button = new Rect(0,0,50,50);
}
