/*
 * Moves the player to the current respawn position, and optionally rotation, then broadcasts
 * StopMovement to the player's hierarchy. Nothing happens without a marked player.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/RespawnPlayer")]
public class RespawnPlayer : Response {
	public bool setRotation;

	/// This function will execute the logic.
	public override void DoThings () {
		if (PlayerMarker.player == null) {
			return;
		}
		
		PlayerMarker.player.transform.position = RespawnMarker.curPosition;
		if (setRotation) {
			PlayerMarker.player.transform.rotation = RespawnMarker.curRotation;
		}
		PlayerMarker.player.BroadcastMessage("StopMovement", null, SendMessageOptions.DontRequireReceiver);
	}

}
