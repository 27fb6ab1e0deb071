/*
 * Enables, disables or flips a Behaviour on the player, found by type name, when activated; on
 * deactivation only Toggle mode flips it back, so TurnOn and TurnOff changes persist.
 */
using UnityEngine;
using System;

[AddComponentMenu("Elsatia/Interaction/Responses/ActivatePlayerBehaviour")]
public class ActivatePlayerBehaviour : Response {
	public string behaviourName = string.Empty;
	public ToggleType toggleType = ToggleType.TurnOn;
		
	Behaviour target;
	
	public override void DoThings() {
		if(PlayerMarker.player == null)
			return;
		
		// The found component is cached, so the type lookup runs again only while no target is
		// held.
		if(target == null) {
			target = PlayerMarker.player.GetComponentInChildren(Type.GetType(behaviourName)) as Behaviour;
		}
		
		if(target == null)
			return;
		
		switch(toggleType) {
			case ToggleType.TurnOn:
				target.enabled = true;
				break;
			case ToggleType.TurnOff:
				target.enabled = false;
				break;
			case ToggleType.Toggle:
				target.enabled = !target.enabled;
				break;
		}
	}
	
	public override void StopThings() {
		if(target == null)
			return;
		
		if(toggleType == ToggleType.Toggle) {
			target.enabled = !target.enabled;
		}
	}
}
