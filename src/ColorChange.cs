/*
 * Each collision swaps the renderer's shared material with toChange and toggles returnFire, adding
 * one to the score when switching it off.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/ColorChange")]
public class ColorChange : Action {
	public Material toChange;
	
	public ReturnFire returnFire;
	
	public void OnCollisionEnter() {
		Material m = renderer.sharedMaterial;
		renderer.sharedMaterial = toChange;
		toChange = m;
		
		if (returnFire.isActive) {
			returnFire.Deactivate();
			DamageCounter.score++;
		}
		else {
			returnFire.Activate();
		}
	}
}
