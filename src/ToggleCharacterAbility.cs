/*
 * Finds a component on the player or its children by type name and turns it on, turns it off or
 * flips it according to toggleType.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ToggleCharacterAbility")]
public class ToggleCharacterAbility : Response 
{
	public ToggleType toggleType;
	public string ability = "ThrowBanana";
	
	override public void DoThings()
	{
		ToggleAbility();
	}
	
	virtual public void ToggleAbility()
	{
		if (ability.Length<=0) return;
		if (PlayerMarker.player == null) return;
		
		// The name is resolved with Type.GetType, so it must be a type name that resolves from
		// here.
		Component comp = PlayerMarker.player.GetComponentInChildren(System.Type.GetType(ability));
		if (comp == null) return;
		
		// The cast throws if the found component is not an Action.
		ToggleAction((Action)comp);
	}
	
	public void ToggleAction(Action act)
	{
		if (act == null) return;
		
		switch(toggleType)
		{
			// TurnOn and TurnOff check the current state first, so an action already in that state
			// is left alone.
			case ToggleType.TurnOn : 
				if (!act.isActive) act.Activate();
				break;
			case ToggleType.TurnOff : 
				if (act.isActive) act.Deactivate();
				break;
			case ToggleType.Toggle : 
				if (act.isActive) act.Deactivate();
				else act.Activate();
				break;
		}
	}
}
