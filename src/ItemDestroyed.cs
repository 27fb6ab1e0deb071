/*
 * Activates when the target object is destroyed. With no target set it watches itself and fires
 * from OnDestroy instead of polling.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/ItemDestroyed")]
public class ItemDestroyed : Trigger {
    public Object target;

    public void Awake() {
        if (target == null) {
            target = this;
        }
    }

    public void Update() {
        if (!GamePauser.isPlaying) return;

        // Unity's overloaded null check is also true for a destroyed object.
        if (!isActive) if (target != this) if (target == null) Activate();
    }

    public void OnDestroy() {
        if (target == this) {
            Activate();
        }
    }
}
