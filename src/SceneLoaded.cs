/*
 * Activates once in Start, the first frame the component runs.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/SceneLoaded")]
public class SceneLoaded : Trigger {

    public void Start() {
        Activate();
    }
}
