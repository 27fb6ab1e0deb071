/*
 * Inverts the target trigger: it deactivates while the target is active and activates while the
 * target is inactive.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/OppositeTrigger")]
public class OppositeTrigger : Trigger {
    public Trigger target;

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;
        if (target == null) return;

        if (target.isActive && isActive)
            Deactivate();
        else if (!target.isActive && !isActive)
            Activate();
    }
}
