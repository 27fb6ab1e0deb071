using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SendDeactivate")]
public class SendDeactivate : Response {
	public Response target;

	/// This function will execute the logic.
	public override void DoThings () {
		if (target != null) {
			target.Deactivate();
		}
	}
}
