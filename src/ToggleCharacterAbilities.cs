/*
 * Applies the same toggle to each named ability in turn through the single-ability path, leaving
 * ability set to the last name.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ToggleCharacterAbilities")]
public class ToggleCharacterAbilities : ToggleCharacterAbility 
{
	public string[] abilities = new string[0];
	
	override public void ToggleAbility()
	{
		for (int i = 0; i < abilities.Length; i++)
		{
			ability = abilities[i];
			base.ToggleAbility();
		}
	}
}
