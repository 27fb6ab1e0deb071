/*
 * Starts the player's talking state with this object and points the talking camera at it;
 * StopThings ends both.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/TalkToMe")]
public class TalkToMe : Response
{
	private BehaviourControl player;
	
	override public void DoThings()
	{
		// The player is looked up once and cached; if no player exists, the camera still switches.
		if (player == null)
			FindPlayer();
		if (player != null)
			player.StartTalking(this);
		TalkingCamera.SetTargetAndActivate(transform);
	}
	
	override public void StopThings()
	{
		if (player != null)
			player.StopTalking(this);
		TalkingCamera.ClearTargetAndDeactivate(transform);
	}
	
	private void FindPlayer()
	{
		if (PlayerMarker.player == null) return;
		player = PlayerMarker.player.GetComponent<BehaviourControl>();
	}
}
