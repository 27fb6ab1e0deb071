/*
 * Activates, deactivates or flips a whole game object on trigger; in toggle mode stopping flips it
 * again, and nothing happens without a target.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/FullDeactivate")]
public class FullDeactivate : Response
{
	public GameObject target;
	
	public ToggleType toggleType;
	
	public override void DoThings()
	{
		if (target == null) return;
		
		switch (toggleType)
		{
		case ToggleType.TurnOn:
			SetActivation(target, true);
			break;
		case ToggleType.TurnOff:
			SetActivation(target, false);
			break;
		case ToggleType.Toggle:
			// Toggle reads activeSelf, the object's own flag, so a child of an inactive parent
			// still flips.
			SetActivation(target, !target.activeSelf);
			break;
		}
	}
	
	public override void StopThings()
	{
		if (target == null) return;
		
		if (toggleType == ToggleType.Toggle)
		{
			SetActivation(target, !target.activeSelf);
		}
	}
	
	private void SetActivation(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
