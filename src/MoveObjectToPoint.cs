/*
 * Base response that moves target to point. DoThings either snaps it there at once or sets a flag,
 * and while the flag is set Update calls the overridable MoveTheObject on each unpaused, active
 * frame. Subclasses do the stepping and call ReachedPoint on arrival, which snaps the object or
 * deactivates and then activates the activateAtPoint responses.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MoveObjectToPoint")]
public class MoveObjectToPoint : Response {
	public Transform target;
	public Transform point;
	public bool instant;
	public bool applyRotation;
	
	private bool moveTheObject;
	public bool doSetAtPosition;
	public Response[] activateAtPoint = new Response[0];
	
	protected virtual bool hasObject {
		get {
			return target != null;
		}
	}
	
	/// This function will execute the logic.
	public override void DoThings() {
		if (point != null && hasObject) {
			if (instant) {
				SetAtPosition();
			}
			else {
				moveTheObject = true;
			}
		}
	}

	public override void StopThings ()
	{
		moveTheObject = false;
	}
	
	public void Update() {
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!moveTheObject || !isActive) {
			return;
		}
		
		MoveTheObject();
	}
	
	protected virtual void MoveTheObject() {
	}
	
	protected void ReachedPoint() {
		if (doSetAtPosition) {
			SetAtPosition();
		}
		else {
			// Without doSetAtPosition, the object is left where the subclass's stepping stopped
			// it, not placed exactly on the point.
			Deactivate();
		}
		ActivateOthers();
	}
	
	protected void SetAtPosition() {
		if (target == null) {
			return;
		}
		target.position = point.position;
		if (applyRotation) {
			target.rotation = point.rotation;
		}
		Deactivate();
	}
	
	protected void ActivateOthers() {
		foreach (Response r in activateAtPoint) {
			if (r == null) {
				continue;
			}
			r.Activate();
		}
	}
}
