using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Equipment/Crowbar")]
public class Crowbar : MonoBehaviour
{
	public PlayerBehaviour playerBehaviour;
	
	public void Smash(MonoBehaviour target)
	{
		// A direct cast throws on a non-Smashable target, so the null check only catches a null
		// target.
		Smashable st = (Smashable)target;
		if (st == null) return;
		
		st.Smash();
	}
}
