using UnityEngine;

public class SetMaterials : Response {
	public Renderer target;
	public Material[] materials = new Material[0];

	/// This function will execute the logic.
	public override void DoThings () {
		if (target == null) {
			return;
		}
		
		// Sets the shared materials, so every renderer using them is affected.
		target.sharedMaterials = materials;
	}
}
