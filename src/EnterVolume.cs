/*
 * Tracks tagged rigidbodies and character controllers inside this trigger collider and keeps the
 * trigger active while at least one remains inside. The physics callbacks only set doActivate or
 * doDeactivate; LateUpdate applies the flag once per frame and then clears both, so an enter
 * followed by an exit that empties the volume leaves only the deactivation. While active,
 * FixedUpdate also drops entries that have left the collider's bounds and deactivates when none
 * remain or when the collider is missing or disabled.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/EnterVolume")]
public class EnterVolume : Trigger 
{
	private bool doActivate = false;
	private bool doDeactivate = false;
	
	/// <summary>
	/// An empty tag accepts any object.
	/// </summary>
	public string activateTag = "Player";
	
	/// <summary>
	/// Kept as an array; adding and removing copy it through a list.
	/// </summary>
	private Transform[] contained = new Transform[0];
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.attachedRigidbody != null)
			AddToContained(other.attachedRigidbody.transform);
		
		else if (other.GetComponent<CharacterController>() != null)
			AddToContained(other.transform);
		
		else return;
		
		if (CheckForOne()) {
			doActivate = true;
			doDeactivate = false;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.attachedRigidbody != null)
			RemoveFromContained(other.attachedRigidbody.transform);
		
		else if (other.GetComponent<CharacterController>() != null)
			RemoveFromContained(other.transform);
		
		else return;
		
		if (CheckForZero()) {
			doActivate = false;
			doDeactivate = true;
		}
	}
	
	private void AddToContained(Transform other)
	{
		if (activateTag.Length>0 && other.tag != activateTag) return;
		
		var c = new System.Collections.Generic.List<Transform>(contained);
		if (!c.Contains(other))
		{
			c.Add(other);
			contained = c.ToArray();
		}
	}
	
	private void RemoveFromContained(Transform other) 
	{
		if (contained.Length <= 0) return;
		
		var c = new System.Collections.Generic.List<Transform>(contained);
		// Removing an object that is not listed, such as one rejected by the tag check, changes
		// nothing.
		c.Remove(other);
		contained = c.ToArray();
	}
	
	public void LateUpdate()
	{
		if (!GamePauser.isPlaying) return;
		if (doActivate) Activate();
		else if (doDeactivate) {
			if (toggle) Deactivate();
			else isActive = false;
		}
		
		doActivate = false;
		doDeactivate = false;
	}
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) return;
		
		if (isActive)
		{
			UpdateContained();
			// Only a non-empty array is checked here, so an active trigger with an empty array
			// falls through to the collider check.
			if (contained.Length > 0 && CheckForZero())
			{
				if (toggle) Deactivate();
				else isActive = false;
			}
			else if (collider == null || !collider.enabled)
			{
				contained = new Transform[0];
				if (toggle) Deactivate();
				else isActive = false;
			}
		}
	}
	
	private void UpdateContained()
	{
		if (contained.Length <= 0) return;
		if (collider == null) return;
		
		for (int i = 0; i < contained.Length; i++)
		{
			if (contained[i] == null) continue;
			
			// Objects with their own collider stay listed while the bounds overlap; other objects
			// stay listed while their pivot is inside the bounds.
			if (contained[i].collider != null)
			{
				if (!collider.bounds.Intersects(contained[i].collider.bounds))
					contained[i] = null;
			}
			else if (!collider.bounds.Contains(contained[i].position))
			{
				contained[i] = null;
			}
		}
	}
	
	private bool CheckForOne()
	{
		for (int i = 0; i < contained.Length; i++)
		{
			if (contained[i] != null)
				return true;
		}
		
		// Empties an array that holds only nulls, so CheckForZero can shrink contained as a side
		// effect.
		if (contained.Length > 0)
			contained = new Transform[0];
		
		return false;
	}
	
	private bool CheckForZero()
	{
		return !CheckForOne();
	}
}
