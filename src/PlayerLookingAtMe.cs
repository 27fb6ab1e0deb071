/*
 * Activates while the player's forward direction points within limitAngle degrees of this object,
 * and deactivates otherwise, checked each physics step.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/PlayerLookingAtMe")]
public class PlayerLookingAtMe : Trigger {
    public float limitAngle = 45.0f;
    public bool flattenHeight = true;

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;

        if (oneShot && didFire) return;
        if (PlayerMarker.player == null) return;

        if (PlayerIsLooking())
            Activate();
        else
            Deactivate();
    }

    bool PlayerIsLooking() {
        Vector3 toMe = transform.position - PlayerMarker.player.transform.position;
        Vector3 forward = PlayerMarker.player.transform.forward;
        // Zeroing both heights compares only horizontal bearing, so looking up or down does not
        // matter.
        if (flattenHeight) toMe.y = forward.y = 0.0f;
        float ang = Vector3.Angle(toMe, forward);
        // The comparison is strict, so exactly limitAngle counts as not looking.
        if (ang < limitAngle) return true;
        return false;
    }
}
