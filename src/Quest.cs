/*
 * Holds one quest's objectives, the subset active now, and whether the quest is complete.
 * Completed objectives add their point values, and those points gate which objectives count as
 * active. QuestMarker calls reach an objective by its code; the quest then rechecks completion and
 * rebuilds its active list. Completion also needs QuestLog.questPoints inside this quest's range,
 * and it reports questPointValue to QuestLog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System;

[Serializable]
public class Quest {
    public string name = "Blank Quest";
    public bool isComplete {
        get { return _isComplete; }
    }
    /// <summary>
    /// Set only by CheckComplete or OverrideComplete and never cleared here.
    /// </summary>
    private bool _isComplete = false;
    public string questCode = "0000";
    public string description = string.Empty;
    public int maxQuestPoints = 10;
    public int minQuestPoints = 0;
    /// <summary>
    /// Recomputed on every read by walking all objectives.
    /// </summary>
    public int curObjectivePoints {
        get { return CheckCurObjectivePoints(); }
    }
    public int questPointValue = 10;
    public QuestObjective[] objectives = new QuestObjective[0];
    public int objectivePointsToComplete = 100;
    /// <summary>
    /// Filled only by SetActiveObjectives, so it stays empty until a marker event or an explicit
    /// call.
    /// </summary>
    QuestObjective[] _activeObjectives = new QuestObjective[0];
    public QuestObjective[] activeObjectives {
        get { return _activeObjectives; }
    }

    public string GetQuestInfo() {
        string info = name + " : " + description + "\n";
        if (isComplete)
            info += "Complete!";
        else {
            for (int i = 0; i < _activeObjectives.Length; i++) {
                info += _activeObjectives[i].GetInfo() + "\n";
            }
        }

        return info;
    }

    public QuestObjective[] GetActiveObjectives() {
        return activeObjectives;
    }
    public void SetActiveObjectives() {
        int objPoints = curObjectivePoints;
        List<QuestObjective> active = new List<QuestObjective>();
        for (int i = 0; i < objectives.Length; i++) {
            if (objectives[i].CheckIsActive(objPoints) && !objectives[i].isComplete) {
                active.Add(objectives[i]);
            }
        }
        _activeObjectives = active.ToArray();
    }

    /// <summary>
    /// Each objective's CheckIsActive gets the running total so far, not the final one, so whether
    /// a completed objective counts can depend on the objectives listed before it.
    /// </summary>
    public int CheckCurObjectivePoints() {
        int ret = 0;
        for (int i = 0; i < objectives.Length; i++) {
            if (objectives[i].CheckIsActive(ret) && objectives[i].isComplete)
                ret += objectives[i].objectivePointValue;
        }
        return ret;
    }

    public bool CheckIsActive(int checkPoints) {
        if (isComplete) return false;
        // A maxQuestPoints of -1 means no upper bound; with min 0 and max -1, any non-negative
        // points pass.
        if (checkPoints >= minQuestPoints)
            if (checkPoints <= maxQuestPoints || maxQuestPoints == -1)
                return true;
        return false;
    }

    public int FindObjective(string code) {
        for (int i = 0; i < objectives.Length; i++) {
            if (objectives[i].objectiveCode == code)
                return i;
        }
        // -1 means no objective has that code; callers return early on it.
        return -1;
    }

    public void QuestMarkerAvailable(QuestMarker mark) {
        int dex = FindObjective(mark.objectiveCode);
        if (dex < 0) return;

        objectives[dex].SetMarker(mark);
    }

    public void QuestMarkerActivate(QuestMarker mark) {
        int dex = FindObjective(mark.objectiveCode);
        if (dex < 0) return;

        // Completion is checked before the active list is rebuilt, and the rebuild is skipped once
        // the quest is complete.
        objectives[dex].Activate(mark);
        CheckComplete();
        if (!isComplete)
            SetActiveObjectives();
    }

    public void QuestMarkerDeactivate(QuestMarker mark) {
        if (isComplete) return;

        int dex = FindObjective(mark.objectiveCode);
        if (dex < 0) return;
        objectives[dex].Deactivate(mark);
        SetActiveObjectives();
    }

    public void CheckComplete() {
        if (isComplete) return;
        if (QuestLog.questPoints < minQuestPoints) return;
        // Any negative maximum skips the upper bound here, while CheckIsActive treats only -1 that
        // way.
        if (maxQuestPoints >= 0)
            if (QuestLog.questPoints > maxQuestPoints)
                return;
        if (curObjectivePoints >= objectivePointsToComplete) {
            _isComplete = true;
            QuestLog.QuestCompleted(questPointValue);
        }
    }

    public bool CheckActiveObjectives(string code) {
        if (isComplete) return false;

        int currentPoints = curObjectivePoints;
        for (int i = 0; i < objectives.Length; i++) {
            if (objectives[i].objectiveCode == code) {
                // Returns at the first objective with the code, judged with the points earned so
                // far.
                return objectives[i].CheckIsActive(currentPoints) && !objectives[i].isComplete;
            }
        }
        return false;
    }

    /// <summary>
    /// Activates every objective with its own marker, then completes the quest without the range or
    /// point checks.
    /// </summary>
    public void OverrideComplete() {
        for (int i = 0; i < objectives.Length; i++)
            objectives[i].Activate(objectives[i].marker);
        _isComplete = true;
        QuestLog.QuestCompleted(questPointValue);
    }

    /// <summary>
    /// Activates only the first objective with the code; unlike QuestMarkerActivate it neither
    /// checks completion nor rebuilds the active list.
    /// </summary>
    public void OverrideObjective(string oc) {
        for (int i = 0; i < objectives.Length; i++) {
            if (objectives[i].objectiveCode == oc) {
                objectives[i].Activate(objectives[i].marker);
                return;
            }
        }
    }
}
