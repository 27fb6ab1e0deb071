/*
 * Grabs the player's character when no target is set, looking it up once and keeping it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/GrabPlayer")]
public class GrabPlayer : GrabCharacter
{
	public override void DoThings()
	{
		if (target == null && PlayerMarker.player != null)
		{
			target = PlayerMarker.player.gameObject.GetComponent<BehaviourControl>();
		}
		
		base.DoThings();
	}
}
