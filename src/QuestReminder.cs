/*
 * Shows one quest hint on a timer while the "TownSquareQuests" level is loaded. Each ReminderInfo
 * answers from QuestLog whether its hint applies, and QuestReminder shows the first applicable
 * hint for displayTime seconds after every delayLength seconds of GamePauser time.
 */
using UnityEngine;

[System.Serializable]
public class ReminderInfo
{
	public string questCode = "0000";
	public string objectiveCode = string.Empty;
	public string dependentQuest = "0000";
	public string reminder = "Go do something useful!";
	
	public bool questAvailable
	{
		get
		{
			return QuestLog.CheckActiveQuests(questCode);
		}
	}
	
	public bool questComplete
	{
		get
		{
			return QuestLog.CheckCompleteQuests(questCode);
		}
	}
	
	public bool dependentComplete
	{
		get
		{
			int dependentDex = QuestLog.FindQuest(dependentQuest);
			// A dependent quest that QuestLog cannot find counts as complete, so it does not block
			// the hint.
			if(dependentDex < 0) return true;
			return QuestLog.CheckCompleteQuests(dependentQuest);
		}
	}
	
	public bool objectiveAvailable
	{
		get
		{
			int objectiveDex = QuestLog.FindObjective(questCode, objectiveCode);
			// Likewise, an objective that QuestLog cannot find counts as available.
			if(objectiveDex < 0) return true;
			return QuestLog.CheckActiveObjectives(questCode, objectiveCode);
		}
	}
	
	public bool objectiveComplete
	{
		get
		{
			int objectiveDex = QuestLog.FindObjective(questCode, objectiveCode);
			if(objectiveDex < 0) return true;
			return QuestLog.CheckCompleteObjectives(questCode, objectiveCode);
		}
	}
	
	public bool isAvailable
	{
		get
		{
			return dependentComplete && questAvailable && objectiveAvailable;
		}
	}
}

public class QuestReminder : MonoBehaviour {

	public ReminderInfo[] reminders = new ReminderInfo[0];
	public InputItemButtons inputItemButtons;
	
	public float delayLength = 60f;
	public float displayTime = 10f;
	
	private string displayLevel = "TownSquareQuests";
	
	public FloatingRect reminderRect = new FloatingRect();
	public GUIStyle reminderStyle = new GUIStyle();
	
	private bool canDisplay
	{
		get
		{
			return Application.loadedLevelName == displayLevel;
		}
	}
	
	private float startTime = -1f;
	
	public void Update()
	{
		if(HideGUI.hide) return;
		if(!canDisplay) return;
		// Starts a new cycle once the display window ends. With a delay of 60 and a display of 10
		// from startTime 0, the hint shows from 60 to 70, then startTime becomes about 70 and the
		// hint shows again from 130.
		if(GamePauser.time > startTime + delayLength + displayTime) startTime = GamePauser.time;
	}
	
	public void OnGUI()
	{
		if(HideGUI.hide) return;
		if(!canDisplay) return;
		if(GamePauser.time < startTime + delayLength) return;
		
		if(inputItemButtons != null && !inputItemButtons.CanDoAction()) return;
		
		string reminder = SelectReminder();
		
		if(reminder.Length <= 0) return;
		
		// The scaled size is restored after drawing so the stored size never compounds.
		int bufferSize = reminderStyle.fontSize;
		reminderStyle.fontSize = (int)(bufferSize != 0 ? bufferSize * GUIBits.guiScale : GUIBits.baseFontSize * GUIBits.guiScale);
		GUI.Label(reminderRect.GetRect(), reminder, reminderStyle);
		reminderStyle.fontSize = bufferSize;
	}
	
	private string SelectReminder()
	{
		// Array order sets priority, so the first available entry wins.
		for(int i = 0 ; i < reminders.Length ; i ++)
		{
			if(reminders[i].isAvailable) return reminders[i].reminder;
		}
		return string.Empty;
	}
	
	public void OnLevelWasLoaded(int level)
	{
		if(canDisplay)
		{
			// Pushing the start one delay ahead means the first hint after loading waits two
			// delays, for example 120 seconds with a delayLength of 60.
			startTime = GamePauser.time + delayLength;
		}
	}
	
}
