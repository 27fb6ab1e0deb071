/*
 * Offers a Smash context option; pressing it spawns smashedVersion at this object's position and
 * rotation, then deactivates this response, which removes the context option, and destroys the
 * whole GameObject.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/Smashable")]
public class Smashable : ChangeContextButton {
	
	public GameObject smashedVersion;
	
	public override void ChangeContextOption() {
		InputContext.ChangeContextOption(ContextButtonType.Smash, this, id);
	}
	
	public void ContextButtonMessage(ContextButtonType contextType) {
		if (contextType == ContextButtonType.Smash) Smash();
	}
	
	public void Smash() {
		GameObject smashedInstance = (GameObject)Instantiate(smashedVersion);
		smashedInstance.transform.position = transform.position;
		smashedInstance.transform.rotation = transform.rotation;
		
		Deactivate();
		Destroy(this.gameObject);
	}
}
