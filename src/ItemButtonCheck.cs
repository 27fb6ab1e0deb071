/// <summary>
/// Tracks whether the item is assigned to one given button (checkSpecific with buttonDex) or to any
/// button. It activates when the item appears and deactivates when it goes; once active it stops
/// checking unless toggle is set.
/// </summary>
public class ItemButtonCheck : Trigger {
    public ItemType item;
    public bool checkSpecific;
    public int buttonDex;

    public void LateUpdate() {
        if (!GamePauser.isPlaying) return;
        
        if (isActive && !toggle) return;

        bool check = false;
        if (checkSpecific) {
            check = InputItemButtons.GetButtonItem(buttonDex) == item;
        }
        else {
            for (int count=InputItemButtons.buttonCount, i=0; i<count; i++) {
                check = InputItemButtons.GetButtonItem(i) == item;
                if (check) break;
            }
        }

        if (isActive && check == false)
            Deactivate();
        else if (!isActive && check)
            Activate();
    }
}
