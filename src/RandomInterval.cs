/*
 * Flips between active and inactive after random waits of minSeconds to maxSeconds in GamePauser
 * time. Without toggle it activates once and then stays active.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/RandomInterval")]
public class RandomInterval : Trigger {
    public float minSeconds = 1.0f;
    public float maxSeconds = 2.0f;
    private float randTime = -1;

    public void Awake() {
        // Raising maxSeconds keeps Random.Range from getting an inverted range.
        if (maxSeconds < minSeconds) maxSeconds = minSeconds;
        SetInterval();
    }

    public void Update() {
        if (!GamePauser.isPlaying) return;

        if (isActive && !toggle) return;
        if (randTime < GamePauser.time) {
            SetInterval();
            if (isActive)
                Deactivate();
            else
                Activate();
        }
    }

    public void SetInterval() {
        randTime = GamePauser.time + Random.Range(minSeconds, maxSeconds);
    }
}
