using UnityEngine;

/// <summary>
/// A place the player comes back to. The current point's pose is kept in statics, so it stays
/// readable (zero and identity until one is set) even after the marker is gone.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/RespawnMarker")]
public class RespawnMarker : MonoBehaviour
{
	public static RespawnMarker curMarker;
	
	private static Vector3 _curPosition = Vector3.zero;public static Vector3 curPosition { get { return _curPosition; } }
	private static Quaternion _curRotation = Quaternion.identity;public static Quaternion curRotation { get { return _curRotation; } }
	
	public void SetCurMarker()
	{
		curMarker = this;
		_curPosition = transform.position;
		_curRotation = transform.rotation;
	}
}
