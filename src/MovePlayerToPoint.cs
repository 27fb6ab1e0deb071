/*
 * Moves the player character to a point. Reading hasObject fills an empty behaviourControl from
 * the player's BehaviourControl and sets target to match, and both are kept once found.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MovePlayerToPoint")]
public class MovePlayerToPoint : MoveCharacterToPoint {

	protected override bool hasObject {
		get {
			return FindPlayer ();
		}
	}
	
	private bool FindPlayer() {
		if (behaviourControl != null) {
			return true;
		}
		
		if (PlayerMarker.player == null) {
			return false;
		}
		
		behaviourControl = PlayerMarker.player.gameObject.GetComponent<BehaviourControl>();
		
		if (behaviourControl == null) {
			return false;
		}
		
		target = behaviourControl.transform;
		
		return true;
	}
}
