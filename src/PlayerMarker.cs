using UnityEngine;

/// <summary>
/// Sits on the player's root object, the one with its BehaviourControl, so anything can find the
/// player through PlayerMarker.player.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/PlayerMarker")]
public class PlayerMarker : MonoBehaviour
{
	public static PlayerMarker player;
	
	// A plain switch rather than a count, since start and stop calls are not always paired.
	private static bool _isBusy = false;
	public static bool isBusy { get { return _isBusy; } }
	
	public void Awake()
	{
		player = this;
	}
	
	public void OnDestroy()
	{
		if (player == this) player = null;
	}
	
	/// <summary>
	/// A busy player is ignored by enemies.
	/// </summary>
	public static void StartPlayerBusy()
	{
		_isBusy = true;
	}
	
	public static void StopPlayerBusy()
	{
		_isBusy = false;
	}
}
