/*
 * While the game plays and every required tracker is complete, LateUpdate advances through the
 * targets in order, at most one per frame. Once past the last one, it marks itself done and adds
 * its point value to the shared static total once.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Quests/QuestTracker")]
public class QuestTracker : MonoBehaviour {
	public int minPointsToStart = -1;
	public int maxPointsToStart = -1;
	
	public int questPointValue = 1;
	public static int questPointTotal = 0;
	
	public QuestTarget[] questTargets = new QuestTarget[0];
	public QuestTracker[] requiredQuests = new QuestTracker[0];
	
	private int curTarget;
	
	private bool _isComplete;
	private bool requiredComplete;
	public bool isComplete { get { return _isComplete; } }
	
	public void LateUpdate() {
		if (!GamePauser.isPlaying) return;
		
		if (CheckRequired() && !_isComplete) {
			CheckNextTarget();
			if (curTarget >= questTargets.Length) {
				CompleteQuest();
			}
		}
	}
	
	public void CheckNextTarget() {
		if (curTarget < questTargets.Length && questTargets[curTarget].isComplete) {
			curTarget++;
		}
	}
	
	public void CompleteQuest() {
		_isComplete = true;
		questPointTotal += questPointValue;
	}
	
	public bool CheckRequired() {
		// Once all required quests are seen complete, the result is cached.
		if (requiredComplete) return requiredComplete;
		
		for (int i = 0; i < requiredQuests.Length; i++) {
			if (!requiredQuests[i].isComplete) {
				return false;
			}
		}
		
		return requiredComplete = true;
	}
}
