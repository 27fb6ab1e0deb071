using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetPlayerState")]
public class SetPlayerState : SetCharacterState {
	/// This function will execute the logic.
	public override void DoThings () {	
		if (target == null) {
			if (PlayerMarker.player == null) {
				return;
			}
			
			target = PlayerMarker.player.GetComponent<BehaviourControl>();
		}
		
		base.DoThings();
	}
}
