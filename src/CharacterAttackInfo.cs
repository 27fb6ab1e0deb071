/*
 * Carries one attack's attacker type, damage and origin to whatever receives it; DoPoison marks it
 * poisonous and stores strength and length, which otherwise keep their zero defaults.
 */
using UnityEngine;

public class CharacterAttackInfo {
	#region properties
	public CharacterType characterType = CharacterType.Unknown;
	public int damage;
	public Vector3 position = Vector3.zero;
	
	public bool isPoisonous = false;
	public float poisonStrength;
	public float poisonLength;
	
	public CharacterAttackInfo(CharacterType ct, int d, Vector3 pos) {
		characterType = ct;
		damage = d;
		position = pos;
	}
	#endregion
	
	public void DoPoison(float strength, float length) {
		isPoisonous = true;
		poisonStrength = strength;
		poisonLength = length;
	}
}
