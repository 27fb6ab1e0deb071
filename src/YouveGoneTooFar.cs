/*
 * Activates while the target, by default the player, is more than limit units from the origin on
 * any single axis, and deactivates when it is back inside.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/YouveGoneTooFar")]
public class YouveGoneTooFar : Trigger {
    public Transform target;
    public float limit = 100000;

    public void Awake() {
        if (target == null) {
            // If no player exists at Awake, the trigger stays without a target and never checks.
            if (PlayerMarker.player == null) return;
            target = PlayerMarker.player.transform;
        }
    }

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;
        if (target == null) return;

        bool tooFar = false;
        // Each axis is tested alone, making this a box test: a point at (90000, 90000, 0) is not
        // too far under the default limit.
        if (target.position.x > limit || target.position.x < -limit) tooFar = true;
        if (target.position.y > limit || target.position.y < -limit) tooFar = true;
        if (target.position.z > limit || target.position.z < -limit) tooFar = true;

        if (tooFar && !isActive) Activate();
        if (!tooFar && isActive) Deactivate();
    }
}
