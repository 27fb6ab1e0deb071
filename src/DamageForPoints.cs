/*
 * Adds damage times pointsPerDamage to DamageCounter.score; the float overload truncates first, so
 * 2.9 at 3 points adds 6.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DamageForPoints")]
public class DamageForPoints : Response {
	
	public int pointsPerDamage = 1;
	
	public override void DoThings(float val) {
		DamageCounter.score += (((int)val) * pointsPerDamage);
	}
	
	public void DoDamage(int amount) {
		DamageCounter.score += amount * pointsPerDamage;
	}
}
