/*
 * Keeps a list of TargetMarker objects inside this object's trigger and picks the first or the
 * nearest of them. Enter and exit events resolve a collider to its rigidbody's object when it has
 * one, so the marker is looked up on the body rather than on a child collider.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Elsatia/Behaviour/TargetTracker")]
public class TargetTracker : MonoBehaviour 
{
	List<TargetMarker> targets = new List<TargetMarker>();
	public TargetMarker nearest 
	{
		get{return GetNearest();}
	}
	public TargetMarker first
	{
		get{return hasTarget ? targets[0] : null;}
	}
	public bool hasTarget
	{
		get{return targets.Count > 0;}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.attachedRigidbody != null)
		{
			AddTarget(other.attachedRigidbody.gameObject);
		}
		else
		{
			AddTarget(other.gameObject);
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
			RemoveTarget(other.gameObject);
		}
	}
	
	private void AddTarget(GameObject newGuy)
	{
		TargetMarker marker = newGuy.GetComponent<TargetMarker>();
		if (marker == null){return;}
		
		// Duplicates are skipped, so a body with several colliders is added once.
		if (targets.Contains(marker)) {return;}
		targets.Add(marker);
	}
	
	private void RemoveTarget(GameObject oldGuy)
	{
		TargetMarker marker = oldGuy.GetComponent<TargetMarker>();
		if (marker == null) {return;}
		
		targets.Remove(marker);
	}
	
	public TargetMarker GetNearest()
	{
		if (targets.Count <= 1) {return first;}
		
		// Destroyed markers compare equal to null in Unity and are pruned before measuring.
		targets.RemoveAll(IsNull);
		if (targets.Count == 0) {return null;}
		
		// Squared distances keep the same order as real ones; on a tie, the earlier entry stays
		// nearest.
		float nearestDist = (targets[0].transform.position - transform.position).sqrMagnitude;
		TargetMarker newNearest = targets[0];
		
		for (int i = 1; i < targets.Count; ++i)
		{
			float checkDist = (targets[i].transform.position - transform.position).sqrMagnitude;
			if (checkDist < nearestDist)
			{
				nearestDist = checkDist;
				newNearest = targets[i];
			}
		}
		
		return newNearest;
	}
	
	private static bool IsNull(TargetMarker marker){return marker == null;}
}
