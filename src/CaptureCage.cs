using UnityEngine;

/// <summary>
/// The cage spawned over a captured character. Capturing takes the character out of play; the
/// cage itself goes after cageTime seconds (never, when zero or less).
/// </summary>
[AddComponentMenu("Elsatia/Interaction/CaptureCage")]
public class CaptureCage : MonoBehaviour
{
	public float cageTime = 2f;
	
	public void CaptureIt(BehaviourControl target)
	{
		if (target != null) Destroy(target.gameObject);
		if (cageTime > 0) Destroy(gameObject, cageTime);
	}
}
