/*
 * Steps target straight toward point at speed units per second, optionally easing its rotation.
 * ReachedPoint is called once the remaining distance is within one frame's step.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MoveToPointOverTime")]
public class MoveToPointOverTime : MoveObjectToPoint {
	public float speed = 5.0f;
	
	protected override void MoveTheObject() {
		if (target == null) {
			return;
		}
		
		Vector3 v = point.position - target.position;
		float step = speed * Time.deltaTime;
		
		if (v.sqrMagnitude > step * step) {
			target.position += v.normalized * step;
			if (applyRotation) {
				target.rotation = Quaternion.Lerp(target.rotation, point.rotation, Time.deltaTime * speed);
			}
		}
		else {
			ReachedPoint();
		}
	}
}
