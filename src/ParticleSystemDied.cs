/*
 * Activates once the particle system is no longer alive, and with toggle set deactivates when it
 * comes alive again. IsAlive() with no argument also counts child systems.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/ParticleSystemDied")]
public class ParticleSystemDied : Trigger {
    public ParticleSystem target;

    public void Update() {
        if (!GamePauser.isPlaying) return;

        if (target == null) return;
        if (oneShot && didFire) return;
        if (isActive && !toggle) return;

        bool alive = target.IsAlive();
        if (isActive && alive)
            Deactivate();
        else if (!isActive && alive == false)
            Activate();
    }
}
