using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Equipment/Crowbar")]
public class Crowbar : MonoBehaviour
{
	public PlayerBehaviour playerBehaviour;
	
	public void Smash(MonoBehaviour target)
	{
		// A non-Smashable target casts to null, which the check below turns away.
		Smashable smashable = target as Smashable;
		if (smashable == null) return;
		
		smashable.Smash();
	}
}
