using UnityEngine;
using Xunit;

public class J06_CarryMotionTests {
	static BehaviourControl Monkey(Vector3 pos) {
		World.Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(80, 1, 80);
		var go = World.Make("Monkey", pos);
		var bc = go.AddComponent<BehaviourControl>();
		bc.controller = go.AddComponent<CharacterController>(); bc.controller.center = Vector3.up;
		bc.moveController = go.AddComponent<MoveController>(); bc.moveController.behaviourControl = bc;
		go.AddComponent<MoveStateControl>().behaviourControl = bc;
		return bc;
	}

	// A lift carries a crate to the top, then lets it go once when switched off.
	[Fact]
	public void LiftCarriesCrateToPoint() {
		World.New();
		var lift = World.Make("Lift", Vector3.zero); var top = World.Make("Top", new Vector3(0, 4, 0));
		var shelf = World.Make("Shelf", new Vector3(9, 9, 9));
		var crate = World.Make("Crate", new Vector3(0, 1, 0)); crate.transform.parent = shelf.transform;
		var t = World.Add<Trigger>("Button");
		var grab = lift.AddComponent<GrabObject>(); grab.target = crate.transform; grab.triggers = new[] { t };
		var arrived = World.Add<ActivateGameObject>("Arrived");
		var move = World.Add<MoveToPointOverTime>("Move"); move.target = lift.transform; move.point = top.transform; move.speed = 2f;
		move.activateAtPoint = new Response[] { arrived };
		t.responses = new Response[] { move };
		World.Run(1);
		t.Activate(); World.Run(50);
		Assert.Equal(3f, crate.transform.position.y, 2);
		World.Run(60);
		Assert.Equal(4f, lift.transform.position.y, 3); Assert.Equal(5f, crate.transform.position.y, 2);
		Assert.True(arrived.isActive); Assert.False(move.isActive);
		t.Deactivate(); World.Run(1);
		Assert.Same(shelf.transform, crate.transform.parent);
		crate.transform.parent = null; World.Run(3);
		Assert.Null(crate.transform.parent);
	}

	// A one-way swing plays again from its first angle on the next activation.
	[Fact]
	public void OneWaySwingRestartsEachTime() {
		World.New();
		var gate = World.Add<RotateBetweenOverTime>("Gate");
		gate.firstAngle = World.Make("A", Vector3.zero).transform;
		gate.secondAngle = World.Make("B", Vector3.zero).transform; gate.secondAngle.rotation = Quaternion.Euler(0, 90, 0);
		gate.pingPong = false; gate.speed = 1f;
		var done = World.Add<ArbitraryPercent>("Done"); gate.activateAtPoint = new Response[] { done };
		World.Run(1);
		gate.Activate(); World.Run(25);
		Assert.Equal(45f, gate.transform.eulerAngles.y, 0);
		World.Run(30);
		Assert.Equal(90f, gate.transform.eulerAngles.y, 1); Assert.False(gate.isActive);
		gate.Activate(); World.Run(5);
		Assert.True(gate.transform.eulerAngles.y < 10f);
		World.Run(60);
		Assert.Equal(2, GameSaver.GetPercentValue(GameSaver.profileName));
	}

	// Walking to a point facing a tilted marker still ends, and the timeout also ends the turn.
	[Theory]
	[InlineData(-1f, 300)]
	[InlineData(1.5f, 78)]
	public void CharacterWalksToPointAndFinishes(float timeout, int frames) {
		World.New();
		var bc = Monkey(Vector3.zero);
		var pt = World.Make("Spot", new Vector3(3, 0, 0)); pt.transform.rotation = Quaternion.Euler(20, 180, 0);
		var m = World.Add<MoveCharacterToPoint>("Walk"); m.behaviourControl = bc; m.point = pt.transform; m.applyRotation = true;
		m.timeout = timeout;
		var done = World.Add<ArbitraryPercent>("Done"); m.activateAtPoint = new Response[] { done };
		World.Run(2);
		m.Activate(); World.Run(frames);
		Assert.Equal(1, GameSaver.GetPercentValue(GameSaver.profileName));
		Assert.Equal(3f, bc.position.x, 1);
		Assert.True(timeout > 0 || Vector3.Angle(bc.forward, Vector3.back) < 1f);
	}

	[Fact]
	public void LookThrowAndStateChange() {
		World.New();
		var bc = Monkey(new Vector3(4, 0, 0));
		var player = World.Make("Player", new Vector3(0, 0, 5)).AddComponent<PlayerMarker>();
		var look = World.Add<LookAtObject>("Statue"); look.target = bc.transform;
		var thr = World.Add<ThrowCharacter>("Geyser"); thr.target = bc; thr.throwUp = 5f; thr.throwBack = 5f;
		var st = World.Add<SetCharacterState>("Stun"); st.target = bc; st.state = CharacterState.Stun;
		World.Run(2);
		look.Activate(); World.Run(60);
		Assert.True(Vector3.Angle(look.transform.forward, Vector3.right) < 1f);
		thr.Activate(); World.Run(10);
		Assert.True(bc.position.x > 4.5f && bc.position.y > 0.5f);
		st.Activate();
		Assert.Equal(CharacterState.Stun, bc.state);
	}
}
