/*
 * Heals objects inside the trigger, either once by the full amount on trigger with burst, or
 * continuously at healing per second while active.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/HealInContainer")]
public class HealInContainer : InContainer 
{
	public bool burst = false;
	public float healing = 2f;
	
	
	public override void DoThings()
	{
		if (!burst) return;
		
		HealTargets(healing);
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		if (burst) return;
		if (!isActive) return;
		
		// Scaled by frame time, so healing 2 gives about 2 health per second.
		HealTargets(healing*Time.deltaTime);
	}
	
	private void HealTargets(float amt)
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null)
			{
				KnockOut ko = targets[i].GetComponentInChildren<KnockOut>();
				
				if (ko != null)
				{
					ko.AddSomeHealth(amt);
				}
			}
		}
	}
}
