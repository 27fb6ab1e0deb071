/*
 * Draws a button near the top right of the screen. Pressing it fetches QuestLog's info for the
 * first active quest and shows it for showTime seconds of GamePauser time.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Quests/QuestInfoButton")]
public class QuestInfoButton : MonoBehaviour {
    bool canShow = false;
    public Rect rect = new Rect(100, 0, 50, 50);
    public float showTime = 5.0f;
    float shutTime = -1;

    string message = string.Empty;

    public void OnGUI() {
        if (!GamePauser.isPlaying) return;

        // rect.x is the gap from the right edge, so an 800 pixel wide screen with the default rect
        // puts the button at 650; the message box fills the 650 pixels to its left.
        if (GUIBits.Button(new Rect(Screen.width - rect.x - rect.width, rect.y, rect.width, rect.height), string.Empty, -1, GUISkinSetter.GetStyle("WalkieTalkie"))) {
            GetMessage();
            ShowInfo();
        }
        if (canShow) {
            // The box is still drawn on the frame the time runs out.
            if (GamePauser.time > shutTime) canShow = false;
            GUI.Box(new Rect(0, 0, (Screen.width - rect.x - rect.width), rect.height), message, GUISkinSetter.GetStyle("SpeechBubble"));
        }
    }

    public void ShowInfo() {
        canShow = true;
        shutTime = GamePauser.time + showTime;
    }

    public void GetMessage() {
        Quest[] actives = QuestLog.GetActiveQuests();
        message = QuestLog.GetQuestInfo(actives.Length > 0 ? actives[0].questCode : string.Empty);
    }
}
