using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetDoorCode")]
public class SetDoorCode : Response {
	public DoorMarker doorMarker;

	/// This function will execute the logic.
	public override void DoThings () {
		if (doorMarker != null) {
			doorMarker.SetCurrentDoor();
		}
	}

}
