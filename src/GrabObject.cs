/*
 * Parents any transform to this object on trigger, then on stop restores its old parent or
 * detaches it when remembering is off.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GrabObject")]
public class GrabObject : Response 
{
	public Transform target;
	
	private Transform lastParent;
	
	public bool rememberLastParent = true;
	
	public override void DoThings()
	{
		if (target == null) return;
		
		if (rememberLastParent)
		{
			lastParent = target.parent;
		}
		
		target.parent = transform;
	}
	
	public override void StopThings()
	{
		if (target == null) return;
		
		target.parent = rememberLastParent ? lastParent : null;
	}
}
