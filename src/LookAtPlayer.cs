/*
 * Looks at the marked player whenever one exists, and otherwise at the assigned target.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/LookAtPlayer")]
public class LookAtPlayer : LookAtObject {
	protected override Transform targ {
		get {
			if (PlayerMarker.player == null) {
				return target;
			}
			else {
				return PlayerMarker.player.transform;
			}
		}
	}
}
