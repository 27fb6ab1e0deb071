/*
 * Drives quests: QuestMarker responses complete objectives in the static QuestLog, which unlocks
 * later objectives by points, completes quests, awards quest points and saves. QuestAvailable and
 * QuestComplete watch that state and switch on or off, and ObjectivePointer turns toward the next
 * open objective. QuestTracker is checked on its own, with its own static point total.
 */
using UnityEngine;
using Xunit;

public class J27_QuestTests {
	class Counter : Response { public int n; public override void DoThings() { n++; } }
	static QuestObjective Obj(string code, int min = 0) { return new QuestObjective { objectiveCode = code, minObjectivePoints = min }; }
	/// <summary>
	/// Returns the trigger, not the marker, so tests switch the marker on and off through the
	/// trigger's responses.
	/// </summary>
	internal static Trigger Marker(string q, string o, Vector3 pos) {
		var m = World.Add<QuestMarker>("Marker" + o, pos);
		m.questCode = q; m.objectiveCode = o;
		var t = World.Add<Trigger>("Trigger" + o);
		t.responses = new Response[] { m };
		return t;
	}
	// Quest Q1 (O1, then O2 once O1 is done) worth 10 points; Q2 opens at 10 points.
	internal static void Log() {
		var go = World.Make("QuestLog", Vector3.zero);
		// The object stays inactive while the quests are assigned, so the QuestLog's Awake, which
		// Unity defers until activation, already sees the quest list.
		go.SetActive(false);
		go.AddComponent<QuestLog>().quests = new[] {
			new Quest { questCode = "Q1", objectives = new[] { Obj("O1"), Obj("O2", 10) }, objectivePointsToComplete = 20 },
			new Quest { questCode = "Q2", minQuestPoints = 10, maxQuestPoints = -1, objectives = new[] { Obj("A") } } };
		go.SetActive(true);
	}

	[Fact]
	public void MarkersCompleteObjectivesThenQuestOnceWithPointsSaveAndPointer() {
		World.New();
		Log();
		var t1 = Marker("Q1", "O1", new Vector3(10, 0, 0));
		var t2 = Marker("Q1", "O2", new Vector3(0, 0, 10));
		var done = World.Add<QuestComplete>("Done");
		done.questCode = "Q1";
		done.responses = new Response[] { World.Add<Counter>("Reward") };
		var next = World.Add<QuestAvailable>("Next");
		next.questCode = "Q2";
		var pointer = World.Add<ObjectivePointer>("Pointer");
		pointer.playerTarget = World.Make("Player", new Vector3(0, 0, 0)).transform;
		World.Run(2);
		// The pointer at the origin first faces O1's marker at (10, 0, 0), along +x; once O1 is
		// done it faces O2's marker at (0, 0, 10).
		Assert.True(Vector3.Angle(pointer.transform.forward, Vector3.right) < 1f);
		Assert.False(QuestLog.CheckActiveObjectives("Q1", "O2"));
		t1.Activate();
		World.Run(2);
		Assert.True(QuestLog.CheckCompleteObjectives("Q1", "O1") && GameSaver.HasSaveGame());
		Assert.True(Vector3.Angle(pointer.transform.forward, Vector3.forward) < 1f);
		Assert.False(done.isActive || next.isActive);
		t2.Activate();
		// Switching O2's marker off and on again must not complete Q1 twice: the reward runs once
		// and the points stay at 10.
		t2.Deactivate();
		t2.Activate();
		World.Run(2);
		Assert.Equal(10, QuestLog.questPoints);
		Assert.True(QuestLog.CheckCompleteQuests("Q1"));
		Assert.Equal(1, ((Counter)done.responses[0]).n);
		// Q1's 10 points meet Q2's minQuestPoints of 10, so Q2 opens.
		Assert.True(next.isActive);
		Assert.Equal("Q2", QuestLog.GetActiveQuests()[0].questCode);
	}

	// A marker turning off reopens its objective while the quest is unfinished.
	[Fact]
	public void MarkerOffReopensObjective() {
		World.New();
		Log();
		var t1 = Marker("Q1", "O1", Vector3.zero);
		World.Run(1);
		t1.Activate();
		Assert.True(QuestLog.CheckActiveObjectives("Q1", "O2"));
		// Turning O1's marker off also takes back O2's unlock.
		t1.Deactivate();
		Assert.False(QuestLog.CheckCompleteObjectives("Q1", "O1"));
		Assert.True(QuestLog.CheckActiveObjectives("Q1", "O1"));
		Assert.False(QuestLog.CheckActiveObjectives("Q1", "O2"));
	}

	// Targets complete in order; a tracker with no targets completes once its required ones are done.
	[Fact]
	public void TrackerCompletesInOrderAndEmptyTrackerFollowsRequired() {
		World.New();
		var t = World.Add<Trigger>("Goal");
		var a = World.Add<QuestTracker>("A");
		a.questTargets = new[] { new QuestTarget { targetTrigger = t } };
		var b = World.Add<QuestTracker>("B");
		b.requiredQuests = new[] { a };
		// b has no targets of its own, so only a's completion can complete it; neither is done
		// before the goal trigger fires.
		World.Run(3);
		Assert.False(a.isComplete || b.isComplete);
		t.Activate();
		World.Run(3);
		Assert.True(a.isComplete && b.isComplete);
		Assert.Equal(2, QuestTracker.questPointTotal);
	}

	// Objective-level availability follows the objective; inverted triggers fire while not yet true; a fired QuestComplete stays on.
	[Fact]
	public void AvailableAndCompleteWatchObjectivesAndInvert() {
		World.New();
		Log();
		var t1 = Marker("Q1", "O1", Vector3.zero);
		var t2 = Marker("Q1", "O2", Vector3.zero);
		var o2 = World.Add<QuestAvailable>("O2Open");
		o2.questCode = "Q1"; o2.objectiveCode = "O2";
		var notQ2 = World.Add<QuestAvailable>("Q2Closed");
		notQ2.questCode = "Q2"; notQ2.fireIfQuestAvailable = false;
		var o1 = World.Add<QuestComplete>("O1Done");
		o1.questCode = "Q1"; o1.objectiveCode = "O1";
		var open = World.Add<QuestComplete>("Q1Open");
		open.questCode = "Q1"; open.fireIfComplete = false;
		World.Run(2);
		// At the start O2 is locked, Q2 is closed and Q1 is unfinished, so only the two inverted
		// watchers are on.
		Assert.True(!o2.isActive && notQ2.isActive && !o1.isActive && open.isActive);
		t1.Activate();
		World.Run(2);
		Assert.True(o2.isActive && o1.isActive && notQ2.isActive);
		t2.Activate();
		World.Run(2);
		// Finishing O2 completes Q1: O2 is no longer available, Q2 opens so the inverted Q2
		// watcher goes off, and open stays on.
		Assert.True(!o2.isActive && !notQ2.isActive && o1.isActive && open.isActive);
	}
}
