/*
 * Throws held items for a character. CanThrow allows only listed sprite types, only while the
 * action is active and, when requireTarget is set, only with a selected target. ThrowIt moves the
 * item to this object, then either launches a ThrownItem through the air or re-aims Ammo along
 * this object's forward.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/ThrowBanana")]
public class ThrowBanana : Action {

	//#
	#region fields
	public TargetSelect targetSelect;
	public bool requireTarget = false;
	public SpriteType[] throwItems = new SpriteType[0];
	public float throwStrength = 10.0f;
	#endregion
	
	//#
	#region monkey
	public bool CanThrow(SpriteType item) {
		if (!isActive) return false;
		if (requireTarget) {
			if (targetSelect == null || !targetSelect.hasTarget) return false;
		}
		for(int i=0; i<throwItems.Length; i++) {
			if (throwItems[i] == item) return true;
		}
		return false;
	}
	
	public void ThrowIt(BehaviourControl it) {
		if (it == null) return;
		
		it.transform.position = transform.position;
		// Aims at the target when there is one, otherwise straight ahead; a target more than 90
		// degrees off forward, such as one behind, falls back to forward.
		Vector3 dirc = (targetSelect != null && targetSelect.hasTarget) ? (targetSelect.targetPosition - it.position).normalized : behaviourControl.forward;
		if (Vector3.Angle(dirc, behaviourControl.forward) > 90.0f) {
			dirc = behaviourControl.forward;
		}
		
		ThrownItem thrown = (ThrownItem) it.GetAction(typeof(ThrownItem));
		Ray ray = new Ray(behaviourControl.position + Vector3.up, dirc);
		thrown.Throw(ray, throwStrength, behaviourControl);
	}
	
	public void ThrowIt(Ammo it) {
		if (it == null) return;
		it.DontDie();
		it.transform.position = transform.position;
		it.transform.LookAt(transform.position + transform.forward);
	}
	#endregion
}
