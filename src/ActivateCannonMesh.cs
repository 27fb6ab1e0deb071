/*
 * When activated, finds the player's cannon child by a fixed hierarchy path and shows, hides or
 * flips its skinned mesh renderer according to toggleType; a missing player, child or renderer
 * makes it do nothing.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ActivateCannonMesh")]
public class ActivateCannonMesh : Response {
	public ToggleType toggleType;
		
	//breaks encapsulation!
	public override void DoThings() {
		if(PlayerMarker.player == null)
			return;
		
		Transform root = PlayerMarker.player.transform.Find("NPC_NewMCF/B_Cannon");
		
		if(root == null)
			return;
		
		SkinnedMeshRenderer skin = root.gameObject.GetComponent<SkinnedMeshRenderer>();
		
		if(skin == null)
			return;
		
		switch(toggleType) {
			case ToggleType.TurnOn:
				skin.enabled = true;
				break;
			case ToggleType.TurnOff:
				skin.enabled = false;
				break;
			case ToggleType.Toggle:
				skin.enabled = !skin.enabled;
				break;
		}
	}
}
