using UnityEngine;

/// <summary>
/// Mirrors whether the named menu is open.
/// </summary>
public class MenuIsActive : Trigger {
    public string menuName = string.Empty;

    public void LateUpdate() {
        // An empty name disables the check.
        if ((menuName.Length <= 0)) return;
        // A one-shot trigger stays on after the menu first opens.
        if (isActive && oneShot) return;

        bool menu = MenuControl.MenuIsActive(menuName);
        if (menu && isActive == false) {
            Activate();
        }
        else if (menu == false && isActive) {
            Deactivate();
        }
    }
}
