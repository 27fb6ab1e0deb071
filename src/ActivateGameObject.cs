using UnityEngine;

/// <summary>
/// Sets the target's active state on each activation. Deactivation leaves the target as it is.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/ActivateGameObject")]
public class ActivateGameObject : Response {
	
	//Target to activate when this object is
	public GameObject target;
	
	//if we should toggle the activeSelf of the gameobject instead of enabling/disabling
	public bool toggle = false;
	
	//This will activate gameobject
	public bool turnOn = true;
	
	public override void DoThings() {
		if(target == null)
			return;
		
		ActivateObject(target);
	}	
	
	//You know what it does
	private void ActivateObject(GameObject go) {
		// When toggle is on, turnOn is ignored.
		go.SetActive(toggle ? !go.activeSelf : turnOn);
	}
}
