using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/LockScript")]
public class LockScript : Response {
	public MonoBehaviour script;
	public ToggleType toggleType;
	
	/// This function will execute the logic.
	public override void DoThings () {
		ToggleScript(script);
	}
	
	/// Executed by the response. Toggles script state to what you want.
	/// @param script The script you want to alter.
	public void ToggleScript(Behaviour script) {
		if (script == null) {
			return;
		}

		switch (toggleType) {
		case ToggleType.TurnOn:
			if (!script.enabled) {
				script.enabled = true;
			}
			break;
		case ToggleType.TurnOff:
			if (script.enabled) {
				script.enabled = false;
			}
			break;
		case ToggleType.Toggle:
			if (script.enabled) {
				script.enabled = false;
			}
			else {
				script.enabled = true;
			}
			break;
		}
	}
}
