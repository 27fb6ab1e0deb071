/*
 * Tracks the objects in the trigger volume that subclasses act on. Rigidbody owners, or character
 * controllers without a rigidbody, are added on enter and removed on exit, filtered by tag when
 * trackTag is set.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Elsatia/Interaction/Responses/InContainer")]
public class InContainer : Response 
{
	protected GameObject[] targets = new GameObject[0];
	public string trackTag = string.Empty;
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.attachedRigidbody != null)
		{
			AddTarget(other.attachedRigidbody.gameObject);
		}
		else
		{
			CharacterController cc = other.gameObject.GetComponent<CharacterController>();
			
			if (cc != null)
			{
				AddTarget(cc.gameObject);
			}
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.attachedRigidbody != null)
		{
			RemoveTarget(other.attachedRigidbody.gameObject);
		}
		else
		{
			CharacterController cc = other.gameObject.GetComponent<CharacterController>();
			
			if (cc != null)
			{
				RemoveTarget(cc.gameObject);
			}
		}
	}
	
	private void AddTarget(GameObject go)
	{
		// An object entering through two colliders is listed twice; RemoveTarget drops one copy
		// per exit, so the counts stay balanced.
		if (trackTag.Length <= 0 || go.tag == trackTag)
		{
			List<GameObject> newTargets = new List<GameObject>(targets);
			newTargets.Add(go);
			targets = newTargets.ToArray();
		}
	}
	
	private void RemoveTarget(GameObject go)
	{
		List<GameObject> newTargets = new List<GameObject>(targets);
		newTargets.Remove(go);
		targets = newTargets.ToArray();
	}
}
