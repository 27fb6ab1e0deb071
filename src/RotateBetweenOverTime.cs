/*
 * Turns target back and forth between firstAngle's and secondAngle's rotations in FixedUpdate.
 * Without pingPong it turns once from the first to the second, then activates activateAtPoint and
 * deactivates itself.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/RotateBetweenOverTime")]
public class RotateBetweenOverTime : Response {
	public Transform target;
	public Transform firstAngle;
	public Transform secondAngle;
	public float speed = 1.0f;
	private float prog;
	public bool pingPong = true;
	public Response[] activateAtPoint = new Response[0];

	public void Start() {
		if (target == null) {
			target = transform;
		}
	}

	public override void FixedUpdate() {
		base.FixedUpdate();
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!isActive) {
			return;
		}
		
		if (firstAngle == null || secondAngle == null) {
			return;
		}

		prog += Time.deltaTime * speed;

		if (!pingPong && prog > 1) {
			target.rotation = secondAngle.rotation;
			prog = 0;
			ActivateOthers();
			Deactivate();
			return;
		}

		// Mathf.PingPong(prog, 1) runs from 0 to 1 and back, so prog 1.25 gives 0.75. A full swing
		// one way takes 1 / speed seconds.
		target.rotation = Quaternion.Lerp(firstAngle.rotation, secondAngle.rotation, Mathf.PingPong(prog, 1));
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
