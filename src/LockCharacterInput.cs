/*
 * Works like LockCharacter, but its list leaves out ThrowBanana, MoveController and Scare.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/LockCharacterInput")]
public class LockCharacterInput : LockCharacter 
{
	protected override void SetAbilities()
	{
		abilities = new string[] { 
			"InputMovePad", "InputArrows", "InputContext", "InputItemButtons", 
			"ShootBanana", "ZTargeting", "Capture", "DisplayHealth"};
	}
}
