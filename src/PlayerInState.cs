/*
 * Targets the player's BehaviourControl, looking it up from PlayerMarker on first need and caching
 * it afterwards.
 */
using UnityEngine;

public class PlayerInState : CharacterInState 
{
	private BehaviourControl player;
	
	override public BehaviourControl GetTarget()
	{
		if (player == null && PlayerMarker.player != null)
			player = PlayerMarker.player.GetComponent<BehaviourControl>();
	
		return player;
	}
}
