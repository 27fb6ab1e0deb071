using UnityEngine;

/// <summary>
/// A door the player can arrive through. The current door code is static, so it is set before a
/// level change and checked by the next level's CheckDoor responses.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/DoorMarker")]
public class DoorMarker : MonoBehaviour
{
	public string doorCode = string.Empty;
	
	public static string currentDoorCode = string.Empty;
	
	public static bool CheckDoorCode(string code)
	{
		return code == currentDoorCode;
	}
	
	public void SetCurrentDoor()
	{
		currentDoorCode = doorCode;
	}
}
