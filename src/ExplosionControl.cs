/*
 * Moves its particle system to the given point and emits a burst there, doing nothing without one.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/ExplosionControl")]
public class ExplosionControl : MonoBehaviour {
	public int emitParticles = 50;
	
	public void Explode(Vector3 pos) {
		if (particleSystem == null) return;
	
		transform.position = pos;
		particleSystem.Emit(emitParticles);
	}
}
