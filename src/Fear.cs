/*
 * Makes a character flee from approaching characters whose sprite type is in afraidOf, using a
 * flat flee direction and a deadline on the GamePauser clock. Until the deadline, Update sends
 * that fixed direction to the move controller as a run each frame. Afterwards it clears the
 * deadline, levels the character's tilt and reactivates Wander and ItemInteract, which
 * CharacterApproach had switched off.
 */
using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Fear")]
public class Fear : Action
{
	
	public Wander wander;
	public ItemInteract itemInteract;
	public SpriteType[] afraidOf = new SpriteType[]{ SpriteType.Unknown};
	public float fearLength = 5.0f;
	/// <summary>
	/// A value of -1 means not afraid, and Update does nothing while it is negative.
	/// </summary>
	private float fearTime = -1;
	private Vector3 fleeDirc = Vector3.forward;
	
	// A character without a SpriteObject counts as Unknown. The frightened one runs straight away
	// from it for fearLength, then wanders again.
	public void CharacterApproach(BehaviourControl character)
	{	
		if(!isActive || character == null) return;
		SpriteObject sprite = character.GetComponent<SpriteObject>();
		if(!IsAfraidOf(sprite != null ? sprite.spriteType : SpriteType.Unknown)) return;
		// A new approach during fear replaces both the direction and the deadline, so each scare
		// restarts the full fearLength.
		fleeDirc = behaviourControl.position - character.position;
		// Zeroing y keeps the flight on the ground plane when the two characters stand at
		// different heights.
		fleeDirc.y = 0;
		fearTime = GamePauser.time + fearLength;
		if(itemInteract != null) itemInteract.BeAfraid();
		if(wander != null) wander.Deactivate();
	}
	
	public void Update()
	{
		if(fearTime < 0 || !CanDoAction()) return;
		if(fearTime < GamePauser.time)
		{
			fearTime = -1;
			FlattenRotation();
			if(wander != null) wander.Activate();
			if(itemInteract != null) itemInteract.Activate();
			return;
		}
		behaviourControl.moveController.MoveCharacter(fleeDirc, true, true, false);
	}
	
	public bool IsAfraidOf(SpriteType spriteType)
	{
		for(int i=0;i<afraidOf.Length;i++)
		{
			if(afraidOf[i] == spriteType)
			{
				return true;
			}
		}	
		return false;
	}
	
	public void FlattenRotation()
	{
		Vector3 eul = behaviourControl.transform.eulerAngles;
		eul.x = 0;
		eul.z = 0;
		behaviourControl.transform.eulerAngles = eul;
	}
}
