using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Fear")]
public class Fear : Action
{
	
	public Wander wander;
	public ItemInteract itemInteract;
	/// <summary>
	/// Defaults to fearing only Unknown; an empty array makes the creature fear nothing.
	/// </summary>
	public SpriteType[] afraidOf = new SpriteType[]{ SpriteType.Unknown};
	public float fearLength = 5.0f;
	
	public void CharacterApproach(BehaviourControl so)
	{	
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
	
	/// <summary>
	/// Keeps only yaw so the body stands upright after pitch or roll, e.g. (20, 90, 5) becomes (0,
	/// 90, 0).
	/// </summary>
	public void FlattenRotation()
	{
		Vector3 eul = behaviourControl.transform.eulerAngles;
		eul.x = 0;
		eul.z = 0;
		behaviourControl.transform.eulerAngles = eul;
	}
}
