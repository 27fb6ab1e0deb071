/*
 * Activates when the quest, or one objective in it, is complete, or when it is not if
 * fireIfComplete is off. It never deactivates itself and stops checking once active.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/QuestComplete")]
public class QuestComplete : Trigger {
    public string questCode = "0000";
    public string objectiveCode = "0000";
    public bool fireIfComplete = true;

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;

        if (isActive) return;

        CheckQuest();
    }

    public void CheckQuest() {
        // An empty or "0000" objective code checks the whole quest instead of one objective.
        if (objectiveCode.Length == 0 || objectiveCode == "0000") {
            if (QuestLog.CheckCompleteQuests(questCode)) {
                Fire(true);
            }
            else
                Fire(false);
        }
        else if (QuestLog.CheckCompleteObjectives(questCode, objectiveCode))
            Fire(true);
        else
            Fire(false);
    }

    /// <summary>
    /// A mismatch does nothing rather than deactivating.
    /// </summary>
    void Fire(bool isComp) {
        if (fireIfComplete && isComp)
            Activate();
        else if (!fireIfComplete && !isComp)
            Activate();
    }
}
