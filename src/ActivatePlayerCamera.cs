/*
 * Picks the main camera, falling back to a hierarchy path lookup, and sets every Behaviour on that
 * object to turnOn, ignoring the inherited toggle flag.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ActivatePlayerCamera")]
public class ActivatePlayerCamera : ActivateGameObject {
	public string cameraHierarchy = "CharacterAndCamera_Mk2/Camera";
	
	public override void DoThings() {
		if(Camera.main != null) {
			target = Camera.main.gameObject;
		}
		else {
			target = GameObject.Find(cameraHierarchy);
		}
		Behaviour[] allComps = target.GetComponents<Behaviour>();
		
		foreach(Behaviour comp in allComps) {
			comp.enabled = turnOn;
		}
	}	
}
