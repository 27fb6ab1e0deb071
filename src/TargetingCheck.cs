/*
 * Mirrors ZTargeting state into active or inactive each frame, with two flags choosing one of
 * three conditions. fireIfHasTarget wins when both flags are set.
 */
using UnityEngine;

public class TargetingCheck : Trigger {
    public bool fireIfIsTargeting = false;
    public bool fireIfHasTarget = true;

    public void LateUpdate() {
        if (!GamePauser.isPlaying) return;

        // Without toggle it stays active once on.
        if (isActive && !toggle) return;

        if (ZTargeting.use == null) return;

        if (fireIfHasTarget)
            SetActive(ZTargeting.targetListCount > 0 && !ZTargeting.use.isTargeting);
        else if (fireIfIsTargeting)
            SetActive(ZTargeting.use.isTargeting);
        else
            SetActive(!ZTargeting.use.hasTarget && !ZTargeting.use.isTargeting);
    }

    void SetActive(bool doOn) {
        if (isActive && doOn == false)
            Deactivate();
        else if (isActive == false && doOn == true)
            Activate();
    }
}
