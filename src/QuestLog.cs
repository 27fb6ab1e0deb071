/*
 * Keeps the one active quest log and routes marker events to quests by code. Awake claims the
 * static instance, resets points, loads saved quests through GameSaver and then computes the
 * active set, in that order. Marker calls look up the quest by its code and forward to it.
 * Completing a quest adds its value to the static point total, recomputes the active set and tells
 * GameSaver.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Elsatia/Quests/QuestLog")]
public class QuestLog : MonoBehaviour {
	//Singleton Pattern
	public static QuestLog use;
	
	public Quest[] quests = new Quest[0];
	
	private static Quest[] activeQuests = new Quest[0];
	
	private static int _questPoints = 0;public static int questPoints { get { return _questPoints; } }
	
	public void Awake() {
		// A second log reports an error and destroys its own object, leaving the first in place.
		if (use != null && use != this) {
			Debug.LogError("There can be only one QuestLog!");
			Destroy(gameObject);
			return;
		}
		use = this;
		
		// A continued game's quests come back with their points, counted afresh at each wake.
		_questPoints = 0;
		GameSaver.LoadQuests();
		
		SetActiveQuests();
	}
	
	public static void QuestMarkerAvailable(QuestMarker mark) {
		//If we have no one to route to, so leave
		if (use == null) return;
		
		//Find the index for our quest
		int f = FindQuest(mark.questCode);
		if (f < 0) return;
		
		use.quests[f].QuestMarkerAvailable(mark);
	}
	
	public static void QuestMarkerActivate(QuestMarker mark) {
		if (use == null) return;
	
		int f = FindQuest(mark.questCode);
		if (f < 0) return;
		
		use.quests[f].QuestMarkerActivate(mark);
	}
	
	public static void QuestMarkerDeactivate(QuestMarker mark) {
		if (use == null) return;
		
		int f = FindQuest(mark.questCode);
		if (f < 0) return;
		
		use.quests[f].QuestMarkerDeactivate(mark);
	}
	
	/// <summary>
	/// Points go up before the active set is recomputed, so quests unlocked by the new total appear
	/// at once.
	/// </summary>
	public static void QuestCompleted(int value) {
		_questPoints += value;
		SetActiveQuests();
		
		GameSaver.QuestCompleted();
	}
	
	public static string GetQuestInfo(string qCode) {
		return GetQuestInfo(FindQuest(qCode));
	}
	public static string GetQuestInfo(int index) {
		if (use == null || index < 0 || index >= use.quests.Length) {
			return "Quest Unavailable";
		}
		
		return use.quests[index].GetQuestInfo();
	}
	
	public static Quest[] GetActiveQuests() {
		return activeQuests;
	}
	
	/// <summary>
	/// With no log the active list is emptied; each quest accepted at the current points also
	/// refreshes its objectives.
	/// </summary>
	public static void SetActiveQuests() {
		if (use == null) {
			activeQuests = new Quest[0];
			return;
		}
		
		List<Quest> found = new List<Quest>();
		for (int i = 0; i < use.quests.Length; i++) {
			if (use.quests[i].CheckIsActive(_questPoints)) {
				found.Add(use.quests[i]);
				use.quests[i].SetActiveObjectives();
			}
		}
		
		activeQuests = found.ToArray();
	}
	
	//Quest checks
	public static int FindQuest(string code) {
		if (use == null) return -1;
		// An empty code never matches; with duplicate codes the first quest wins.
		if (code.Length == 0) return -1;
		
		for (int i = 0; i < use.quests.Length; i++) {
			if (use.quests[i].questCode == code) {
				return i;
			}
		}
		
		return -1;
	}
	
	//Quest + objective checks
	public static int FindObjective(string qCode, string oCode) {
		if (use == null) return -1;
		if (oCode.Length == 0) return -1;
		if (qCode.Length == 0) return -1;
		
		int q = FindQuest(qCode);
		if (q < 0) return -1;
		
		return use.quests[q].FindObjective(oCode);
	}
	
	//Quest check
	public static bool CheckCompleteQuests(string code) {
		int q = FindQuest(code);
		if (q < 0) return false;
		
		return use.quests[q].isComplete;
	}
	
	//Quest + objective checks
	public static bool CheckCompleteObjectives(string qCode, string oCode) {
		int q = FindQuest(qCode);
		if (q < 0) return false;
		// A completed quest reports every objective code complete, even one it lacks.
		if (use.quests[q].isComplete) return true;
		
		int o = use.quests[q].FindObjective(oCode);
		if (o < 0) return false;
		
		return use.quests[q].objectives[o].isComplete;
	}
	
	//Quest check
	public static bool CheckActiveQuests(string code) {
		// Reads the cached list from the last SetActiveQuests, not the live quest states.
		for (int i = 0; i < activeQuests.Length; i++) {
			if (activeQuests[i].questCode == code) {
				return true;
			}
		}
		return false;
	}
	
	//Quest + objective check
	public static bool CheckActiveObjectives(string qCode, string oCode) {
		for (int i = 0; i < activeQuests.Length; i++) {
			if (activeQuests[i].questCode == qCode) {
				return activeQuests[i].CheckActiveObjectives(oCode);
			}
		}
		return false;
	}
}
