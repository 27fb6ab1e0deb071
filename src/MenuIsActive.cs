/*
 * Follows whether the named menu is active, activating and deactivating with it. An empty name
 * disables it, and oneShot freezes it once active.
 */
using UnityEngine;

public class MenuIsActive : Trigger {
    public string menuName = string.Empty;

    public void LateUpdate() {
        if ((menuName.Length <= 0)) return;
        if (isActive && oneShot) return;

        bool menuActive = MenuControl.MenuIsActive(menuName);
        if (menuActive && isActive == false) {
            Activate();
        }
        else if (menuActive == false && isActive) {
            Deactivate();
        }
    }
}
