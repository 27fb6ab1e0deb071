/*
 * Asks target's BehaviourControl to change to state, passing shouldOverride through, and does
 * nothing when no target is assigned.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetCharacterState")]
public class SetCharacterState : Response {
	public BehaviourControl target;
	public CharacterState state = CharacterState.Idle;
	public bool shouldOverride = true;

	/// This function will execute the logic.
	public override void DoThings () {
		if (target == null) {
			return;
		}
		
		target.ChangeState(state, shouldOverride);
	}
}
