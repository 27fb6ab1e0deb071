/*
 * Parents the main camera to this object on trigger and, on stop, returns it to its previous
 * parent or detaches it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GrabCamera")]
public class GrabCamera : Response
{
	private Transform lastParent;
	
	public bool rememberParent = true;
	
	public override void DoThings()
	{
		lastParent = Camera.main.transform.parent;
		Camera.main.transform.parent = transform;
	}
	
	public override void StopThings()
	{
		Camera.main.transform.parent = rememberParent ? lastParent : null;
	}
}
