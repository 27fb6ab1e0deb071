using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MoveCharacterToPoint")]
public class MoveCharacterToPoint : MoveObjectToPoint {
	/// If this is true, then the character will run, rather than walk..
	public bool run;
	/// This is the behaviour of the character we are moving.
	public BehaviourControl behaviourControl;

	/// Whether or not the character has arrived at their destination.
	private bool didReach;
	/// The amount of time, in seconds, for the move to take. -1 means infinite time.
	public float timeout = -1.0f;
	/// If timeout is greater than 0, this is the time that we started the move.
	private float startTime = -1;

	protected override bool hasObject {
		get {
			return behaviourControl != null;
		}
	}

	/// This function will execute the logic.
	public override void DoThings () {
		// Reads the transform from behaviourControl before the base call, which then checks point
		// and hasObject.
		if (hasObject) {
			target = behaviourControl.transform;
		}

		// Clears the arrival flag and restarts the timeout clock so that a second trigger starts a
		// new move.
		didReach = false;
		startTime = GamePauser.time;
		base.DoThings();
	}

	protected override void MoveTheObject() {
		if (behaviourControl == null) {
			return;
		}
		if (timeout > 0.0f && GamePauser.time - startTime > timeout) {
			ReachedPoint();
			return;
		}
		
		// Height is ignored and the distance is measured on the ground plane only.
		Vector3 diff = point.position - behaviourControl.position;
		diff.y = 0.0f;
		
		// This is the distance the character covers this frame at walk or run speed. The object is
		// treated as arrived once the remaining distance is below this step.
		float step = (run ? behaviourControl.moveController.runSpeed : behaviourControl.moveController.walkSpeed) * Time.deltaTime;
		
		if (didReach || diff.sqrMagnitude < step * step) {
			if (!didReach) {
				// Scales the final nudge to the remaining distance. For example, 0.05 left with a
				// step of 0.1 gives 0.5 of a normal move, so the character does not overshoot. A
				// zero step uses 1 to avoid dividing by zero.
				float mult = step <= 0.0f ? 1.0f : diff.magnitude / step;
				behaviourControl.moveController.MoveCharacter(diff.normalized * mult, run, false, false);
			}

			didReach = true;
			// After arriving, the character keeps turning each frame until it faces within 0.01
			// degrees of the point's flattened forward direction, unless rotation is off.
			if (CheckFacing() || !applyRotation) {
				ReachedPoint();
			} 
			else {
				MathBits.SmoothLookAt(behaviourControl.transform, new Vector3(point.forward.x, 0, point.forward.z), 10.0f);
			}
			return;
		}
		
		diff.Normalize();
		
		behaviourControl.moveController.MoveCharacter(diff, run, false, false);
	}

	private bool CheckFacing() {
		float angle = Vector3.Angle(behaviourControl.forward, new Vector3(point.forward.x, 0, point.forward.z));
		return angle < 0.01f;
	}
}
