/*
 * Compares the target's height with lowPoint each physics step. By default it activates below the
 * point; a positive activateSide makes it activate above instead.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/ObjectTooLow")]
public class ObjectTooLow : Trigger {
    public Transform target;
    public Transform lowPoint;
    /// <summary>
    /// Any value of zero or less selects the below side.
    /// </summary>
    public int activateSide = -1;

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;

        if (target == null || lowPoint == null) return;
        if (oneShot && didFire) return;
        if (isActive && !toggle) return;
        // Strictly above, so equal height counts as below.
        bool aboveLowPoint = target.position.y > lowPoint.position.y;
        bool activateAbove = activateSide > 0;
        if (activateAbove) {
            if (isActive && (!aboveLowPoint))
                Deactivate();
            else if (isActive == false && aboveLowPoint)
                Activate();
        }
        else {
            if (isActive && aboveLowPoint)
                Deactivate();
            else if (isActive == false && !aboveLowPoint)
                Activate();
        }
    }
}
