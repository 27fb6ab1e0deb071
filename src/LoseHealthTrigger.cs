/*
 * Accumulates damage from charges and bullets against a fixed health pool. It activates once
 * damage reaches health; with sendHealthAmount it instead passes the remaining health, floored at
 * zero, to ActivateResponses on every hit.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/LoseHealthTrigger")]
public class LoseHealthTrigger : Trigger {
    /// <summary>
    /// Running damage total, lowered or reset by RemoveDamage.
    /// </summary>
    int damage = 0;
    public int health = 100;
    public bool vulnerableToCharge = true, specificTypesDoDamage = true;
    public bool sendHealthAmount = false;
    public AmmoType[] specificAmmoTypes = new AmmoType[0];

    public void CharacterAttack(CharacterAttackInfo cai) {
        if (vulnerableToCharge == false) return;
        DoDamage(cai.damage);
    }

    public void DoDamage(int amount) {
        damage += amount;
        if (sendHealthAmount) {
            ActivateResponses((health > damage) ? health - damage : 0);
        }
        else if (health <= damage)
            Activate();
    }

    public void RemoveDamage(int amount) {
        // Overkill is clamped first, so healing 20 after 150 damage on 100 health leaves 80, not
        // 130.
        if (damage > health) damage = health;
        // A negative heal or one larger than the damage taken resets all damage.
        if (amount < 0 || amount > damage)
            damage = 0;
        else
            damage -= amount;
        if (isActive) Deactivate();
    }

    public void BulletCollision(Ammo bullet) {
        if (specificAmmoTypes.Length <= 0 || CheckSpecificTypes(bullet.ammoType))
            DoDamage(bullet.damage);
    }

    /// <summary>
    /// A listed type returns specificTypesDoDamage and an unlisted one its opposite, so the array
    /// works as either an allow list or a block list.
    /// </summary>
    bool CheckSpecificTypes(AmmoType check) {
        for (int i = 0; i < specificAmmoTypes.Length; i++) {
            if (specificAmmoTypes[i] == check)
                return specificTypesDoDamage;
        }
        return !specificTypesDoDamage;
    }
}
