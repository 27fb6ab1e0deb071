/*
 * Each frame places this object at playerTarget and aims it at the marker of the first active
 * objective of the first active quest, so it points toward that goal.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Quests/ObjectivePointer")]
public class ObjectivePointer : MonoBehaviour {
    public Transform playerTarget;

    public void LateUpdate() {
        if (!GamePauser.isPlaying) return;

        Quest[] actives = QuestLog.GetActiveQuests();
        if (actives.Length > 0) {
            QuestObjective[] objs = actives[0].GetActiveObjectives();
            if (objs.Length > 0) {
                LookAtObjective(objs[0]);
            }
        }
    }

    public void LookAtObjective(QuestObjective target) {
        if (target == null) return;
        // An objective without a marker leaves the pointer where it was.
        if (target.marker == null) return;

        transform.position = playerTarget.position;
        transform.LookAt(target.marker.transform.position);
    }
}
