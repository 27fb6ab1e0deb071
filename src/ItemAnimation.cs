using UnityEngine;

[System.Serializable]
public class ItemAnimation {
	//#
	#region fields
	public ItemAttachPoint attachPoint = 0;
	public bool overrideNormalAnimations = false;
	//Any item may change from primary to secondary attachment positions
	public bool isSecondaryPosition = false;

	public SpriteType spriteType = SpriteType.Unknown;

	//Pickup Animations
	public string putOnAnimation = "Thriller";
	public float  putOnLength = 1.0f;
	public string takeOffAnimation = "Thriller";
	public float  takeOffLength = 1.0f;
	
	//Animations while active
	public string moveAnimation = "ElectricSlide";
	public string idleAnimation = "BunnyHop";
	#endregion
	
	//#
	#region monkey
	public string name {
		// The name comes from the sprite type.
		get { return spriteType.ToString(); }
	}
	#endregion
}
