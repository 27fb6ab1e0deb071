using UnityEngine;

/// <summary>
/// Activates the child responses depending on whether the door code matches.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/CheckDoor")]
public class CheckDoor : ActivateResponses {

	//The door we should check against when we're told to check the door
	public DoorMarker doorMarker;

	//Door code to check against. works exactly the same as setting the door marker to door code,
	//which is very inefficient.
	public string doorCode = string.Empty;

	//should this response traverse its adjacent responses if the door marker it has is right?
	//if this is true, it won't call other responses I don't think.
	public bool activateIfIsDoor = true;

	public override void DoThings() {
		// When both are set, the marker's code takes precedence over the string. When neither is
		// set, nothing happens.
		if(doorCode.Length > 0 || doorMarker != null) {
			bool isRight = DoorMarker.CheckDoorCode(doorMarker != null ? doorMarker.doorCode : doorCode);
			// With activateIfIsDoor on, a match fires the responses and marks the spawn as coming
			// from a door. With it off, only a mismatch fires them.
			if(isRight && activateIfIsDoor) {
				ActivateOthers();

				GameSaver.SpawningFromDoor();
			}
			else if(!isRight && !activateIfIsDoor) {
				ActivateOthers();
			}
		}
	}
}
