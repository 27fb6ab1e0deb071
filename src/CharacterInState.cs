/*
 * Activates when the target's state becomes the chosen state and deactivates when it leaves that
 * state. Each branch needs isActive and inState to agree, so each transition makes one call.
 */
using UnityEngine;

public class CharacterInState : Trigger 
{
	public BehaviourControl target;
	public CharacterState state;
	private bool inState = false;
	
	/// <summary>
	/// PlayerInState overrides this to look up the player instead.
	/// </summary>
	public virtual BehaviourControl GetTarget()
	{
		return target;
	}
	
	public void LateUpdate()
	{
		if (!GamePauser.isPlaying) return;
		if (GetTarget() == null) return;
		
		if (isActive && inState) {
			if (GetTarget().state != state) {
				inState = false;
				Deactivate();
			}
		} else if (!isActive && !inState) {
			if (GetTarget().state == state) {
				inState = true;
				Activate();
			}
		}
	}
}
