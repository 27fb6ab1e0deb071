/*
 * Fires on each qualifying charge or bullet hit, by Activate or by passing the damage amount to
 * ActivateResponses. It then clears isActive so the next hit can fire again; with oneShot, hits
 * after the first firing are ignored.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/TakeDamageTrigger")]
public class TakeDamageTrigger : Trigger {
    public bool sendDamageAmount = false;
    public bool vulnerableToCharge = true, specificTypesDoDamage = true;
    public AmmoType[] specificAmmoTypes = new AmmoType[0];

    public void CharacterAttack(CharacterAttackInfo cai) {
        if (vulnerableToCharge == false) return;
        DoDamage(cai.damage);
    }

    public void DoDamage(int amount) {
        if (oneShot && didFire) return;

        if (sendDamageAmount) {
            ActivateResponses(amount);
        }
        else
            Activate();
        // Resetting isActive makes each hit a momentary pulse rather than a lasting state.
        isActive = false;
    }

    public void BulletCollision(Ammo bullet) {
        if (specificAmmoTypes.Length <= 0 || CheckSpecificTypes(bullet.ammoType))
            DoDamage(bullet.damage);
    }

    /// <summary>
    /// A listed type returns specificTypesDoDamage and an unlisted one its opposite; an empty list
    /// lets every bullet through.
    /// </summary>
    bool CheckSpecificTypes(AmmoType check) {
        for (int i = 0; i < specificAmmoTypes.Length; i++) {
            if (specificAmmoTypes[i] == check)
                return specificTypesDoDamage;
        }
        return !specificTypesDoDamage;
    }
}
