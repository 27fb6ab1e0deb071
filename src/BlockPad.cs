/*
 * Keeps the trigger active while a ray cast along the pad's local up axis, up to height, hits a
 * collider on blockLayer.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/BlockPad")]
public class BlockPad : Trigger 
{
	public float radius = 1;
	public float height = 0.5f;
	public LayerMask blockLayer = -1;
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) return;
		
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.up, out hit, height, blockLayer.value))
			if (hit.distance <= height) {
				if (!isActive) Activate();
				return;
			}
		// Reached on a miss. With toggle off, Deactivate leaves the trigger active.
		if (isActive) Deactivate();
	}
}
