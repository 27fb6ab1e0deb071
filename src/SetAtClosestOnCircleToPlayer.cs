using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetAtClosestOnCircleToPlayer")]
public class SetAtClosestOnCircleToPlayer : SetAtClosestOnCircle {
	/// This function will execute the logic.
	public override void DoThings () {
		// The player is filled in only when no target is assigned.
		if (target == null && PlayerMarker.player != null) {
			target = PlayerMarker.player.transform;
		}
		base.DoThings();
	}
}
