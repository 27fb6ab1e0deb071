/*
 * Activates while this object's position and rotation are within tolerance of the target, and
 * deactivates when either drifts. A check that is switched off always counts as matched.
 */
using UnityEngine;

public class MatchPositionRotation : Trigger {
    public Transform target;
    public bool matchPosition = true;
    public float distanceError = 0.1f;
    public bool matchRotation = true;
    /// <summary>
    /// Degrees, compared with Quaternion.Angle.
    /// </summary>
    public float rotationError = 5.0f;

    public void FixedUpdate() {
        // Without toggle, an active trigger stops checking and stays active.
        if (isActive && !toggle) return;
        if (target == null) return;

        bool posMatch = PositionMatch();
        bool rotMatch = RotationMatch();

        if (isActive == false && posMatch && rotMatch)
            Activate();
        else if (isActive)
            if (posMatch == false || rotMatch == false)
                Deactivate();
    }

    bool PositionMatch() {
        if (matchPosition == false)
            return true;
        return Vector3.Distance(target.position, transform.position) <= distanceError;
    }

    bool RotationMatch() {
        if (matchRotation == false)
            return true;
        return Quaternion.Angle(target.rotation, transform.rotation) <= rotationError;
    }
}
