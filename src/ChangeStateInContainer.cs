/*
 * On activation asks each target's BehaviourControl to switch to the configured state, passing
 * shouldOverride along; null targets and ones without that component are skipped.
 */
using UnityEngine;

public class ChangeStateInContainer : InContainer {
	public CharacterState state = CharacterState.Idle;
	public bool shouldOverride = true;
	
	public override void DoThings() {
		foreach(GameObject t in targets) {
			ChangeState(t);
		}
	}
	
	private void ChangeState(GameObject t) {
		if(t == null)
			return;
	
		BehaviourControl control = t.GetComponent<BehaviourControl>();
		if(control == null)
			return;
		
		control.ChangeState(state, shouldOverride);
	}
}
