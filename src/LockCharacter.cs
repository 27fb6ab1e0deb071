/*
 * Toggles a fixed list of player ability components, overwriting abilities on each run, then hands
 * off to the base class to apply the toggle.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/LockCharacter")]
public class LockCharacter : ToggleCharacterAbilities 
{
	/// <summary>
	/// Subclasses override this to supply a different set.
	/// </summary>
	protected virtual void SetAbilities()
	{
		abilities = new string[] {
			"ThrowBanana", "InputMovePad", "InputArrows", "InputContext", "InputItemButtons", 
			"ZTargeting", "MoveController", "ShootBanana", "Scare", "Capture", "DisplayHealth"};
	}
	
	override public void DoThings()
	{
		SetAbilities();
		base.DoThings();
	}
}
