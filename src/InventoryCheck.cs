/*
 * Polls the inventory each physics step. The trigger stays active only while every listed item
 * meets its quantity rule, and deactivates at the first item that fails. With no items the loop is
 * skipped and it activates.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/InventoryCheck")]
public class InventoryCheck : Trigger {
    public ItemType[] items = new ItemType[0];
    public int[] quantities = new int[0];

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;
        if (oneShot && didFire) return;
        CheckForItems();
    }

    public void CheckForItems() {
        for (int xx = 0; xx < items.Length; xx++) {
            int amount = Inventory.GetAmount(items[xx]);
            // A negative amount is treated as unlimited, so it passes every minimum and fails
            // every below-limit test.
            if (amount < 0) amount = int.MaxValue;
            // The sign of the quantity picks the rule: 3 needs at least 3, and -3 needs fewer than
            // 3. Zero or a missing entry needs at least 1.
            if (xx < quantities.Length && quantities[xx] != 0) {
                int limit = Mathf.Abs(quantities[xx]);
                bool result = quantities[xx] < 0 ? amount < limit : amount >= limit;
                if (result == false) {
                    Deactivate();
                    return;
                }
            }
            else if (amount < 1) {
                Deactivate();
                return;
            }
        }
        Activate();
    }
}
