using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/ChangeContextButton")]
public class ChangeContextButton : Response {
	//Let's you split 'chore' and 'interact' context button types
	public ContextButtonType changeTo = ContextButtonType.Nothing;
	//private value that allows you to create multiple of the same component with different
	//context buttons, obtained in behaviour Awake()
	protected int id = -1;
	
	//Obtains a unique id for this context button change
	public virtual void Awake() {
		// Each instance gets its own id, so removing one context option does not remove another
		// component's option.
		id = InputContext.GetChangeId();
	}
	
	public override void DoThings() {
		ChangeContextOption();
	}
	
	public override void StopThings() {
		RemoveContextOption();
	}
	
	public virtual void ChangeContextOption() {
		// Targets itself, so the press reaches a ContextActivate on this object.
		InputContext.ChangeContextOption(changeTo, this, id);
	}
	
	public virtual void RemoveContextOption() {
		InputContext.RemoveContextOption(id);
	}
	
	/// <summary>
	/// Removes the context option when the component is destroyed, so the input system keeps no
	/// option for a destroyed component.
	/// </summary>
	public virtual void OnDestroy() {
		StopThings();
	}
}
