using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SetRespawnPoint")]
public class SetRespawnPoint : Response {
	public RespawnMarker respawnPoint;

	/// This function will execute the logic.
	public override void DoThings () {
		if (respawnPoint == null) {
			return;
		}
		
		respawnPoint.SetCurMarker();
	}

}
