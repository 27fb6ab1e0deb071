/*
 * One quest objective bound to a single marker. Its completion is set or cleared only by a call
 * carrying that same marker, and it counts as active while the point total lies between its
 * minimum and maximum.
 */
using UnityEngine;

[System.Serializable]
public class QuestObjective {
	[System.NonSerializedAttribute]public QuestMarker marker;
	private bool _isComplete;
		
	public bool isAvailable { get { return marker != null; } }
	public bool isComplete { get { return _isComplete; } }
	
	public int minObjectivePoints = 0;
	public string name = "Blank Objective";
	public string objectiveCode = "0000";
	public string description = string.Empty;
	public string sceneLocation = string.Empty;
	
	public int maxObjectivePoints = 10;
	public int objectivePointValue = 10;
	
	public bool doesSave = true;
	
	public void Activate(QuestMarker mark) {
		if (marker == mark) {
			_isComplete = true;
		}
		
		GameSaver.ObjectiveCompleted();
	}
	
	public void Deactivate(QuestMarker mark) {
		if (marker == mark) {
			_isComplete = false;
		}
	}
	
	public void SetMarker(QuestMarker mark) {
		// The first marker registered keeps the code; a different one is rejected.
		if (marker != null && marker != mark) {
			Debug.LogError("Two objective markers share an objective code! code: "+objectiveCode);
			return;
		}
		marker = mark;
	}
	
	public string GetInfo() {
		return description;
	}
	
	public bool CheckIsActive(int check) {
		// A min of 0 and max of 10 accepts 0..10; a negative max removes the upper bound.
		return minObjectivePoints <= check && (maxObjectivePoints >= check || maxObjectivePoints < 0);
	}
}
