/*
 * Each unpaused frame while active, places this object radius away from center in target's
 * direction, flattened to the horizontal when flattenHeight is set.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetAtClosestOnCircle")]
public class SetAtClosestOnCircle : Response {
	public Transform center;
	public Transform target;
	public float radius = 5;
	public bool flattenHeight = true;
	
	public void Update () {
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!isActive) {
			return;
		}

		Vector3 v = target.position - center.position;
		if (flattenHeight) {
			v.y = 0;
		}
		v.Normalize ();
		transform.position = center.position + v*radius;
	}
}
