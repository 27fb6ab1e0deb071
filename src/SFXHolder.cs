using UnityEngine;

/// <summary>
/// Holds the shared sound effects, found by clip name.
/// </summary>
[AddComponentMenu("Elsatia/Extra/SFXHolder")]
public class SFXHolder : MonoBehaviour
{
	public static SFXHolder use;
	
	public AudioClip[] sfx = new AudioClip[0];
	
	public void Awake()
	{
		use = this;
	}
	
	/// <summary>
	/// Null when there is no holder or no clip of that name.
	/// </summary>
	public static AudioClip GetSFX(string sfxName)
	{
		if (use == null) return null;
		for (int i = 0; i < use.sfx.Length; i++)
		{
			if (use.sfx[i] != null && use.sfx[i].name == sfxName) return use.sfx[i];
		}
		return null;
	}
}
