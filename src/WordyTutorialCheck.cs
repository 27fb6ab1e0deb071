/*
 * Activates once at start when the profile's wordyTutorial setting equals activateIfWordy;
 * otherwise it does nothing.
 */
using UnityEngine;

public class WordyTutorialCheck : Trigger {
    public bool activateIfWordy = true;

    public void Start() {
        if (ProfileSelect.wordyTutorial && activateIfWordy)
            Activate();
        else if (!ProfileSelect.wordyTutorial && !activateIfWordy)
            Activate();
    }
}
