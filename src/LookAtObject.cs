/*
 * Each unpaused frame while active, turns this object toward the target's position plus offset,
 * optionally ignoring height. Subclasses can change what it looks at by overriding targ.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/LookAtObject")]
public class LookAtObject : Response {
	public Transform target;
	public float rotateSmooth = 10.0f;
	public bool flattenHeight = true;
	public Vector3 offset = Vector3.zero;
	
	protected virtual Transform targ {
		get {
			return target;
		}
	}
	
	public void Update () {
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!isActive) {
			return;
		}
		
		if (targ == null) {
			return;
		}
		
		Vector3 v = targ.position + offset - transform.position;
		
		if (flattenHeight) {
			v.y = 0;
		}
		
		// Each frame covers a fraction deltaTime * rotateSmooth of the remaining angle, about a
		// sixth at 60 fps with 10, so turning slows near the goal.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(v), Time.deltaTime * rotateSmooth);
	}
}
