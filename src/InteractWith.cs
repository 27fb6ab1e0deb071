/*
 * Context-button response whose GUI is drawn only while the shared static interactId equals its
 * own id. A matching context press flips interactId between its id and -1 and runs
 * DoContextThings; deactivating clears interactId if it still holds this id. Subclasses override
 * DrawGUI and DoContextThings.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/InteractWith")]
public class InteractWith : ChangeContextButton {
	//id of the object that receives from the context button world.
	public static int interactId = -1;
	
	public override void ChangeContextOption() {
		InputContext.ChangeContextOption(changeTo, this, id);
	}
	
	public override void StopThings() {
		base.StopThings();
		if(interactId == id)
			interactId = -1;
	}
	
	public void OnGUI() {
		if(!GamePauser.isPlaying)
			return;
		
		if(interactId == id) {
			DrawGUI();
		}
	}
	
	public virtual void ContextButtonMessage(ContextButtonType contextType) {
		if(contextType == changeTo) {
			interactId = id == interactId ? -1 : id;
			DoContextThings();
		}
	}
	
	public virtual void DrawGUI() { }
	
	public virtual void DoContextThings() { }
}
