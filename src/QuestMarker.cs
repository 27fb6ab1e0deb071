/*
 * Reports itself to QuestLog by quest code: available on Start, activated through DoThings and
 * deactivated through StopThings.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/QuestMarker")]
public class QuestMarker : Response {
	public string questCode = "0000";
	public string objectiveCode = "0000";
	
	public void Start() {
		QuestLog.QuestMarkerAvailable(this);
	}
	
	public override void DoThings() {
		QuestLog.QuestMarkerActivate(this);
	}
	
	public override void StopThings() {
		QuestLog.QuestMarkerDeactivate(this);
	}
}
