/*
 * Activates once every listed object is null or destroyed; an empty array never fires.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/MultipleDestroyed")]
public class MultipleDestroyed : Trigger {
    public Object[] targets = new Object[0];

    public void Update() {
        if (!GamePauser.isPlaying) return;

        if (!isActive && targets.Length > 0) {
            for (int i = 0; i < targets.Length; i++) {
                if (targets[i] != null) return;
            }
            // Emptying the array stops later frames from rechecking and firing again.
            targets = new Object[0];
            Activate();
        }
    }
}
