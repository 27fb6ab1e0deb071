/*
 * Plays an animation on the player. Before the inherited play logic runs, an empty target is
 * filled with the Animation reached through the player's BehaviourControl, and nothing plays when
 * none is found.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/ForcePlayerAnimation")]
public class ForcePlayerAnimation : PlayAnimation {
	/// This function will execute the logic.
	public override void DoThings() {
		if (!FindPlayer()) {
			return;
		}
		
		base.DoThings();
	}
	
	private bool FindPlayer() {
		if (target != null) {
			return true;
		}
		
		if (PlayerMarker.player == null) {
			return false;
		}
		
		BehaviourControl bh = PlayerMarker.player.gameObject.GetComponent<BehaviourControl>();
		
		if (bh == null) {
			return false;
		}
		
		// Kept in target, so later calls return at the first check without looking up the player
		// again.
		target = bh.animControl.anim;
		
		return true;
	}
}
