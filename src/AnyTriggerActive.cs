/*
 * Fires when at least one listed trigger is active. It reuses the polling from TriggersAreActive
 * but swaps in an any-of test.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/AnyTriggerActive")]
public class AnyTriggerActive : TriggersAreActive {

    public override void FixedUpdate() {
        if (!GamePauser.isPlaying) return;

        if (oneShot && didFire) return;
        if (CheckTriggers()) {
            if (fireIfActive) {
                Activate();
            }
            else {
                Deactivate(); 
            }
        }
        else if (fireIfActive) { 
			Deactivate(); 
		}
        else {
			Activate(); 
		}
    }

    /// <summary>
    /// Null entries are skipped. An empty or all-null array returns false, where the base all-of
    /// check returns true.
    /// </summary>
    public override bool CheckTriggers() {
        for (int i = 0; i < triggers.Length; i++) {
            if (triggers[i] != null && triggers[i].isActive)
                return true;
        }
        return false;
    }
}
