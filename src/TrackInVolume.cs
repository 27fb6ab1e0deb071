/*
 * While active and not paused, turns this object to face the first body that entered its trigger
 * volume, at its own height; with nothing inside it keeps facing forward.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Elsatia/Interaction/Responses/TrackInVolume")]
public class TrackInVolume : Response
{
	private List<Transform> targets = new List<Transform>();
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		if (!isActive) return;
		
		// The default target is one unit ahead, so the look direction equals the current forward.
		Vector3 targetPos = transform.position+transform.forward;
		if (targets.Count>0)
			targetPos = GetTargetPos();
		MathBits.SmoothLookAt(transform, targetPos - transform.position, 10);
	}
	
	public Vector3 GetTargetPos()
	{
		if (targets.Count <= 0) return Vector3.zero;
		Vector3 pos = targets[0].position;
		// Matching height keeps the turn level.
		pos.y = transform.position.y;
		
		return pos;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		Transform bodyPart = other.transform;
		// Colliders on a rigidbody are recorded as the body's transform. Each collider adds its
		// own entry, so a body with two colliders is listed twice and is gone only after both
		// exit.
		if (other.attachedRigidbody!=null) bodyPart = other.attachedRigidbody.transform;
		
		targets.Add(bodyPart);
	}
	
	public void OnTriggerExit(Collider other)
	{
		Transform bodyPart = other.transform;
		if (other.attachedRigidbody!=null) bodyPart = other.attachedRigidbody.transform;
		
		targets.Remove(bodyPart);
	}
}
