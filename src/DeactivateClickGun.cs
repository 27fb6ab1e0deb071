using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DeactivateClickGun")]
public class DeactivateClickGun : Response {

	//= Null.
	public ClickGun target;
	
	//if we should toggle the activeSelf of the gameobject instead of enabling/disabling
	public bool toggle = false;
	
	//This will activate gameobject
	public bool turnOn = false;
	
	/// <summary>
	/// When no target is assigned, the player's ClickGun is found and cached.
	/// </summary>
	public override void DoThings() {
		if(target == null) {
			if(PlayerMarker.player != null) {
				target = PlayerMarker.player.GetComponent<ClickGun>();
			}
		
			if(target == null)
				return;
		}
		
		ActivateObject(target);
	}
	
	//You know what it does
	private void ActivateObject(ClickGun gun) {
		gun.isActive = toggle ? !gun.isActive : turnOn;
	}	
}
