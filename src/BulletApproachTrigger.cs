/*
 * Activates when an Ammo that is not yet tracked reports approaching, then tracks each Ammo until
 * it is destroyed; once none remain, LateUpdate clears the active state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletApproachTrigger : Trigger
{
	private List<Ammo> tracking = new List<Ammo>();
	
	public void BulletApproach(Ammo ammo)
	{
		if (oneShot && didFire) return;
		
		if (!tracking.Contains(ammo))
			Activate();
		
		Add(ammo);
	}
	
	public void LateUpdate()
	{
		Clean();
		// Without toggle the responses stay on, but isActive is reset so a later bullet can fire
		// Activate again.
		if (isActive && tracking.Count <= 0) {
			if (toggle)
				Deactivate();
			else
				isActive = false;
		}
	}
	
	private void Clean()
	{
		int i = 0;
		while (i < tracking.Count) {
			// Destroyed Unity objects compare equal to null, so they drop out here.
			if (tracking[i] == null)
				tracking.RemoveAt(i);
			else
				i++;
		}
	}
	
	private void Add(Ammo ammo)
	{
		if (tracking.Contains(ammo)) return;
		tracking.Add(ammo);
	}
}
