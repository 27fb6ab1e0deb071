/*
 * Two responses pass scripts to the inherited ToggleScript: one the camera follow and drag
 * scripts, the other the player's audio listener and inventory.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/LockFollowCamera")]
public class LockFollowCamera : LockScript
{
	public override void DoThings()
	{
		ToggleScript(CameraAgent.use);
		ToggleScript(DragCamera.use);
	}
}

[AddComponentMenu("Elsatia/Interaction/Responses/LockPlayerExtra")]
public class LockPlayerExtra : LockScript
{
	public override void DoThings()
	{
		if (PlayerMarker.player == null) return;
		
		ToggleScript(PlayerMarker.player.GetComponentInChildren<AudioListener>());
		ToggleScript(PlayerMarker.player.GetComponentInChildren<Inventory>());
	}
}
