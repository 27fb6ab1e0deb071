/*
 * Each physics step tests the listed triggers, activating when the test matches fireIfActive and
 * deactivating otherwise. Subclasses change only the test by overriding CheckTriggers.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/TriggersAreActive")]
public class TriggersAreActive : Trigger {
    public bool fireIfActive = true;
    public Trigger[] triggers = new Trigger[0];

    public virtual void FixedUpdate() {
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
    /// Null entries are ignored, so an empty or all-null list counts as all active and returns
    /// true.
    /// </summary>
    public virtual bool CheckTriggers() {
        for (int i = 0; i < triggers.Length; i++) {
            if (triggers[i] != null)
                if (triggers[i].isActive == false) {
                    return false;
                }
        }
        return true;
    }
}
