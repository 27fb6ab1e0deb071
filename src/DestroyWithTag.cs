using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DestroyWithTag")]
public class DestroyWithTag : Response {
	
	public string destroyTag = string.Empty;
	
	//While loop searches for all instance of the destroy tag,
	//and destroys them.
	public override void DoThings() {
		// An empty tag does nothing. The tag must exist in the tag manager.
		if(destroyTag.Length <= 0)
			return;
		
		GameObject[] toDestroy = GameObject.FindGameObjectsWithTag(destroyTag);
		
		if((toDestroy == null) || (toDestroy.Length <= 0))
			return;
		
		for(int i = 0; i < toDestroy.Length; i++) {
			Destroy(toDestroy[i]);
		}
	}
}
