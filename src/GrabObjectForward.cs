/*
 * Raycasts forward up to distance and parents whatever it hits to this object, releasing it on
 * stop.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GrabObjectForward")]
public class GrabObjectForward : Response 
{
	private Transform lastParent;
	private Transform target;
	public float distance = 2f;
	
	public bool rememberParent = true;
	
	public override void DoThings()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward,out hit, distance))
		{
			// A hit on a rigidbody's collider grabs the rigidbody's object, so compound bodies
			// move as one.
			target = hit.collider.attachedRigidbody != null ? 
				hit.collider.attachedRigidbody.transform : hit.transform;
			
			if (rememberParent)
			{
				lastParent = target.parent;
			}
			
			target.parent = transform;
		}
	}
	
	public override void StopThings()
	{
		if (target == null) return;
		
		target.parent = rememberParent ? lastParent : null;
		
		target = null;
	}
}
