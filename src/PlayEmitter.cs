using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/PlayEmitter")]
public class PlayEmitter : Response {

	public ParticleSystem target;
	/// Whether to toggle on, off, or just by setting to true handle.
	public ToggleType toggleType;

	/// This function will execute the logic.
	public override void DoThings () {
		if (target == null) {
			return;
		}

		switch (toggleType) {
		case ToggleType.TurnOn:
			target.Play ();
			break;
		case ToggleType.TurnOff:
			target.Stop ();
			break;
		case ToggleType.Toggle:
			ToggleEmitter ();
			break;
		}
	}

	public override void StopThings ()
	{
		if (target == null) {
			return;
		}

		// Only toggle mode undoes itself on stop. The on and off modes are left as they are.
		if (toggleType == ToggleType.Toggle) {
			ToggleEmitter ();
		}
	}

	private void ToggleEmitter() {
		 
		if (target.isPlaying) {
			target.Stop();
		}
		else {
			target.Play();
		}
	}

}
