/*
 * Pushes non-kinematic rigidbodies that the character controller runs into, with a horizontal
 * force at the contact point.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Interaction/PushRigidbody")]
public class PushRigidbody : MonoBehaviour {
	
	// Hit this shit, move it yo
	public void OnControllerColliderHit(ControllerColliderHit hit) {
		// Hits while moving steeply downward, such as landing on an object, are ignored.
		if (hit.moveDirection.y < -0.3F) {
			return;
		}

		Rigidbody rb = hit.collider.attachedRigidbody;

		if (rb == null || rb.isKinematic) {
			return;
		}
		
		Vector3 forceDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

		rb.AddForceAtPosition(forceDir, hit.point);
	}
}
