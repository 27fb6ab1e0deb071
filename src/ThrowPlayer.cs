/*
 * When no target is set, uses the player's BehaviourControl and keeps it, then throws as the base
 * class does.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ThrowPlayer")]
public class ThrowPlayer : ThrowCharacter
{
	override public void DoThings()
	{
		if (target == null) {
			if (PlayerMarker.player == null) return;
			target = PlayerMarker.player.GetComponent<BehaviourControl>();
		}
		
		base.DoThings();
	}
}
