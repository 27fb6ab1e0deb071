/*
 * Parents a character's transform to this object on trigger; on stop it gets its remembered parent
 * back, or is detached when remembering is off.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GrabCharacter")]
public class GrabCharacter : Response 
{
	public BehaviourControl target;
	
	private Transform lastParent;
	
	public bool rememberLastParent = true;
	
	public override void DoThings()
	{
		if (target == null) return;
		
		if (rememberLastParent)
		{
			lastParent = target.transform.parent;
		}
		
		target.transform.parent = transform;
	}
	
	public override void StopThings()
	{
		if (target == null) return;
		
		target.transform.parent = rememberLastParent ? lastParent : null;
	}
}
