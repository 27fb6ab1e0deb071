/*
 * Each physics step asks QuestLog whether the quest is active and, when an objective code is set,
 * whether that objective is active too. It activates when the result matches fireIfQuestAvailable
 * and deactivates otherwise.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Triggers/QuestAvailable")]
public class QuestAvailable : Trigger {
    public string questCode = "0000";
    public string objectiveCode = "0000";
    public bool fireIfQuestAvailable = true;

    public void FixedUpdate() {
        if (!GamePauser.isPlaying) return;

        CheckTheQuest();
    }

    public void CheckTheQuest() {
        if (oneShot && didFire) return;

        bool active = (QuestLog.CheckActiveQuests(questCode) &&
            (
                objectiveCode.Length == 0
                || objectiveCode == "0000"
                || QuestLog.CheckActiveObjectives(questCode, objectiveCode)
            )
        );

        if (active && fireIfQuestAvailable)
            Activate();
        else if (!active && !fireIfQuestAvailable)
            Activate();
        else
            Deactivate();
    }
}
