using UnityEngine;

[System.Serializable]
public class KnockOutItem {
	#region fields
	public CharacterType characterType;
	public AmmoType ammoType;
	//Amount of stun seconds
	public float time = 0.0f;
	public float damageScale = 1.0f;
	public float throwUp = 0.0f;
	public float throwBack = 0.0f;
	//Don't check the damage, just always knock out
	public bool alwaysKnockOut = false;
	public bool causeStun = false;
	public float stunLength = 3.0f;
	public bool stopsCharge = true;
	
	public GameObject toggleItem;
	public float toggleLength = 1.0f;
	#endregion
}
