using UnityEngine;

public class MarkPlayerBusy : Response {
	/// This marks player state as busy.
	public bool markAsBusy = true;

	/// This function will execute the logic.
	public override void DoThings () {
		// Chooses between starting and stopping the player's busy state. Both calls go to
		// PlayerMarker, so this component needs no reference of its own.
		if (markAsBusy) {
			PlayerMarker.StartPlayerBusy();
		}
		else {
			PlayerMarker.StopPlayerBusy();
		}
	}
}
