/*
 * Moves the scene camera to a point over time. Each time hasObject is read, target is set to
 * Camera.main, or else to CameraAgent.use.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MoveCameraToPoint")]
public class MoveCameraToPoint : MoveToPointOverTime {

	protected override bool hasObject {
		get {
			return FindCamera ();
		}
	}
	
	private bool FindCamera() {
		
		if (Camera.main != null) {
			target = Camera.main.transform;
		}
		else if (CameraAgent.use != null) {
			target = CameraAgent.use.transform;
		}
		else {
			return false;
		}
		
		return true;
	}
}
