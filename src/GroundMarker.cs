using UnityEngine;

/// <summary>
/// Tags a surface with its ground type, so footsteps on it play the matching sound.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/GroundMarker")]
public class GroundMarker : MonoBehaviour
{
	public GroundType groundType = GroundType.Unknown;
}
