using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/RewindAnimation")]
public class RewindAnimation : Response {
	public Animation target;
	public string anim = string.Empty;
	
	/// This function will execute the logic.
	public override void DoThings () {
		if (target == null) {
			return;
		}
		
		// An empty name rewinds every clip on the target.
		if (anim.Length <= 0) {
			target.Rewind();
		}
		else {
			target.Rewind(anim);
		}
	}
}
