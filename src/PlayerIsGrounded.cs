/*
 * Fills an empty target with the player's BehaviourControl before the grounded checks, retrying
 * each frame until the player exists.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/PlayerIsGrounded")]
public class PlayerIsGrounded : CharacterIsGrounded
{
	protected override bool HasTarget()
	{
		if (target == null && PlayerMarker.player != null)
			target = PlayerMarker.player.GetComponent<BehaviourControl>();
		
		return base.HasTarget();
	}
}
