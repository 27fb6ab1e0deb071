/*
 * Activates when the target's controller reports grounded and, with toggle on, deactivates when it
 * leaves the ground. Once a one-shot has fired, checking stops.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/CharacterIsGrounded")]
public class CharacterIsGrounded : Trigger 
{
	public BehaviourControl target;
	
	/// <summary>
	/// Subclasses may fill target here before these null checks.
	/// </summary>
	protected virtual bool HasTarget()
	{
		return (target!=null && target.controller!=null);
	}
	
	public void LateUpdate()
	{
		if (!GamePauser.isPlaying) return;
		if (oneShot && didFire) return;
		if (!HasTarget()) return;
		
		bool isGrounded = target.controller.isGrounded;
		if (isActive && !isGrounded && toggle)
			Deactivate();
		if (!isActive && isGrounded)
			Activate();
	}
}
