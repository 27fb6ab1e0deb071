/*
 * Each test starts with World.New, builds objects with World.Make and World.Add, wires triggers to
 * responses by assigning their arrays, and advances with World.Run before checking isActive or a
 * visible effect. Firings are counted through ArbitraryPercent counters, whose values are expected
 * to add up in the saved percent for the current profile. Some checks come straight after Activate
 * or Deactivate with no Run, so those calls are expected to take effect at once, while responses
 * that poll their triggers only react on a later step.
 */
using UnityEngine;
using Xunit;

public class J01_TriggerResponseTests {
	/// <summary>
	/// The tests count firings through this value: two counters of 1 and 10 fired once each should
	/// give 11.
	/// </summary>
	static int Percent { get { return GameSaver.GetPercentValue(GameSaver.profileName); } }
	/// <summary>
	/// Each call adds another counter named Count; the default of 1 makes one firing raise Percent
	/// by one.
	/// </summary>
	static ArbitraryPercent Counter(int value = 1) { var c = World.Add<ArbitraryPercent>("Count"); c.value = value; return c; }
	static Trigger Trig(string name = "T") { return World.Add<Trigger>(name); }

	[Fact]
	public void TriggerActivatesItsResponses() {
		World.New();
		// The door starts inactive, so activeSelf turning true can only come from the response.
		var door = World.Make("Door", Vector3.zero);
		door.SetActive(false);
		var response = World.Add<ActivateGameObject>("OpenDoor");
		response.target = door;
		var trigger = World.Add<Trigger>("Switch");
		trigger.responses = new Response[] { response };
		World.Run(1);
		trigger.Activate();
		World.Run(1);
		Assert.True(door.activeSelf);
		Assert.True(response.isActive);
	}

	// A polled response runs StopThings once per falling edge, not on every tick while the trigger is off.
	[Fact]
	public void PolledResponseTogglesOncePerEdge() {
		World.New();
		var rend = World.Make("Lamp", Vector3.zero).AddComponent<MeshRenderer>();
		var t = Trig();
		var en = World.Add<EnableObject>("En");
		en.rend = rend; en.toggleType = ToggleType.Toggle; en.triggers = new[] { t };
		World.Run(3);
		// No edge has happened yet, so three steps with the trigger off must leave the renderer as
		// it started.
		Assert.True(rend.enabled);
		t.Activate(); World.Run(3);
		Assert.False(rend.enabled);
		t.Deactivate(); World.Run(3);
		Assert.True(rend.enabled);
		// While paused, the rising edge must change nothing; it is taken on the first step after
		// Resume.
		GamePauser.Pause(); t.Activate(); World.Run(3);
		Assert.True(rend.enabled);
		GamePauser.Resume(); World.Run(1);
		Assert.False(rend.enabled);
	}

	// oneShot fires once; toggle off keeps the trigger and its responses on.
	[Fact]
	public void TriggerOneShotAndToggleRules() {
		World.New();
		var c = Counter();
		var t = Trig(); t.responses = new Response[] { c }; t.oneShot = true;
		World.Run(1);
		// Of these four calls on a oneShot trigger, only one firing may reach the counter, so
		// Percent stays at 1.
		t.Activate(); t.Activate(); t.Deactivate(); t.Activate();
		Assert.Equal(1, Percent);
		var rend = World.Make("R", Vector3.zero).AddComponent<MeshRenderer>();
		var en = World.Add<EnableObject>("En"); en.rend = rend; en.toggleType = ToggleType.Toggle;
		var t2 = Trig(); t2.toggle = false; t2.responses = new Response[] { en };
		// With toggle false the Deactivate is ignored, so t2 stays active, and the Toggle
		// response, run once by the Activate, has turned the renderer off.
		t2.Activate(); t2.Deactivate();
		Assert.True(t2.isActive);
		Assert.False(rend.enabled);
	}

	[Fact]
	public void ConditionTriggersCombineOthers() {
		World.New();
		var a = Trig("A"); var b = Trig("B");
		var all = World.Add<TriggersAreActive>("All"); all.triggers = new[] { a, b };
		var none = World.Add<TriggersAreActive>("None"); none.triggers = new[] { a, b }; none.fireIfActive = false;
		var any = World.Add<AnyTriggerActive>("Any"); any.triggers = new[] { a, null, b };
		var opp = World.Add<OppositeTrigger>("Opp"); opp.target = a;
		World.Run(1);
		// Before any activation, All needs both and fails, None is its negation and holds, Any
		// sees no active entry (the null is skipped), and Opp is the inverse of A.
		Assert.False(all.isActive); Assert.True(none.isActive); Assert.False(any.isActive); Assert.True(opp.isActive);
		a.Activate(); World.Run(1);
		// With A alone, None stays active because not every trigger is on yet; it only drops once
		// B joins.
		Assert.False(all.isActive); Assert.True(none.isActive); Assert.True(any.isActive); Assert.False(opp.isActive);
		b.Activate(); World.Run(1);
		Assert.True(all.isActive); Assert.False(none.isActive); Assert.True(any.isActive);
	}

	// ActivateResponses keeps order; ActivateRandom stops the same response it started.
	[Fact]
	public void ForwardingAndRandomPickStopTheSameResponse() {
		World.New();
		var outs = new ActivateGameObject[4];
		for(int i = 0; i < outs.Length; i++) outs[i] = World.Add<ActivateGameObject>("O" + i);
		var rnd = World.Add<ActivateRandom>("Rnd"); rnd.responses = outs;
		World.Run(1);
		// Twenty rounds: each Activate must leave exactly one of the four on, and the matching
		// Deactivate must stop that same one, or a leftover would show as active.
		for(int k = 0; k < 20; k++) {
			rnd.Activate();
			Assert.Equal(1, System.Array.FindAll(outs, o => o.isActive).Length);
			rnd.Deactivate();
			Assert.DoesNotContain(outs, o => o.isActive);
		}
		// Both counters fire once around the null entry: 1 + 10 = 11.
		var fw = World.Add<ActivateResponses>("Fw"); fw.responses = new Response[] { Counter(1), null, Counter(10) };
		fw.Activate();
		Assert.Equal(11, Percent);
	}

	[Fact]
	public void IntervalsFireAtStartThenEachInterval() {
		World.New();
		var c = Counter();
		var iv = World.Add<ActivateAtIntervals>("Iv"); iv.target = c; iv.interval = 0.5f;
		World.Run(1);
		// The first firing happens on activation, so one step is enough for Percent 1.
		iv.Activate(); World.Run(1);
		Assert.Equal(1, Percent);
		// 25 steps after activation there is no second firing, but by step 27 there is, so the 0.5
		// interval is expected to end on step 26 or 27.
		World.Run(24);
		Assert.Equal(1, Percent);
		World.Run(2);
		Assert.Equal(2, Percent);
		// After Deactivate no further firing comes, even after 60 steps.
		iv.Deactivate(); World.Run(60);
		Assert.Equal(2, Percent);
	}

	[Fact]
	public void DelayActivatesChildrenAfterTheDelayOnly() {
		World.New();
		var child = World.Add<ActivateGameObject>("Child");
		var d = World.Add<DelayActivate>("D"); d.delayTime = 0.5f; d.responses = new Response[] { child };
		World.Run(1);
		// A second Activate mid-delay must not restart the count: the child is still off 20 steps
		// after the first call and on by step 26.
		d.Activate(); World.Run(10); d.Activate(); World.Run(10);
		Assert.False(child.isActive);
		World.Run(6);
		Assert.True(child.isActive);
		// With deactivateSelf left unset, the delay is expected to turn itself off once it has
		// fired.
		Assert.False(d.isActive);
		child.Deactivate();
		// Stopping the delay 5 steps in cancels it, so 40 more steps never start the child.
		d.Activate(); World.Run(5); d.Deactivate(); World.Run(40);
		Assert.False(child.isActive);
	}

	// Kept active after firing, stopping the delay stops the children it started.
	[Fact]
	public void DelayWithoutSelfDeactivateStopsChildrenWhenStopped() {
		World.New();
		var child = World.Add<ActivateGameObject>("Child");
		var t = Trig();
		var d = World.Add<DelayActivate>("D"); d.delayTime = 0.2f; d.deactivateSelf = false;
		d.responses = new Response[] { child }; d.triggers = new[] { t };
		World.Run(1);
		// 15 steps are expected to cover the 0.2 delay, so the child is on before the trigger is
		// turned off.
		t.Activate(); World.Run(15);
		Assert.True(child.isActive);
		t.Deactivate(); World.Run(1);
		Assert.False(child.isActive);
	}

	[Fact]
	public void SimpleTriggersAndResponses() {
		World.New();
		var c = Counter();
		var sl = World.Add<SceneLoaded>("SL"); sl.responses = new Response[] { c };
		var ri = World.Add<RandomInterval>("RI"); ri.minSeconds = 1f; ri.maxSeconds = 2f;
		var a = World.Add<ActivateGameObject>("A"); var b = World.Add<ActivateGameObject>("B");
		var tg = World.Add<ToggleActivation>("Tg"); tg.response1 = a; tg.response2 = b;
		var sd = World.Add<SendDeactivate>("SD"); sd.target = a;
		var db = World.Add<DebugBreak>("DB"); db.stopDeactivate = false;
		World.Run(1);
		// SceneLoaded fires in the first step, and its counter raises Percent to 1.
		Assert.Equal(1, Percent);
		Assert.False(ri.isActive);
		World.Run(101);
		// RandomInterval set to 1 to 2 is off after one step and expected to have fired within 101
		// more.
		Assert.True(ri.isActive);
		// Successive DoThings calls alternate: the first starts response1, the second response2.
		tg.DoThings();
		Assert.True(a.isActive); Assert.False(b.isActive);
		tg.DoThings();
		Assert.True(b.isActive);
		sd.Activate();
		Assert.False(a.isActive);
		// Only the difference in breakCount is checked; Activate plus Deactivate with
		// stopDeactivate false must add exactly one break.
		int breaks = Debug.breakCount;
		db.Activate(); db.Deactivate();
		Assert.Equal(breaks + 1, Debug.breakCount);
	}
}
