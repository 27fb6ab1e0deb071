/*
 * Exercises responses that move or turn things over frames and stop on arrival. The cases are a
 * lift carrying a grabbed crate, a gate swinging between two angles, and a character walking to a
 * marker or being looked at, thrown and stunned. They also cover the player-finding versions of
 * these, a patrolling platform and a claw. Monkey builds ground plus a character whose controllers
 * all share one BehaviourControl. Positions after a number of frames match speed times elapsed
 * time at 0.02 s per frame.
 */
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
		// GrabObject follows the button's trigger and holds the crate, which starts one unit above
		// the lift and sits under a shelf.
		var grab = lift.AddComponent<GrabObject>(); grab.target = crate.transform; grab.triggers = new[] { t };
		var arrived = World.Add<ActivateGameObject>("Arrived");
		var move = World.Add<MoveToPointOverTime>("Move"); move.target = lift.transform; move.point = top.transform; move.speed = 2f;
		move.activateAtPoint = new Response[] { arrived };
		t.responses = new Response[] { move };
		World.Run(1);
		// At speed 2 for 50 frames (1 s) the lift rises 2, so the crate, kept 1 above it, is at 3.
		t.Activate(); World.Run(50);
		Assert.Equal(3f, crate.transform.position.y, 2);
		// 60 more frames would carry the lift past the top. It is expected to stop at 4 with the
		// crate at 5, fire its arrival response and deactivate itself.
		World.Run(60);
		Assert.Equal(4f, lift.transform.position.y, 3); Assert.Equal(5f, crate.transform.position.y, 2);
		Assert.True(arrived.isActive); Assert.False(move.isActive);
		// Releasing puts the crate back under the shelf it came from. Once the parent is cleared
		// by hand, it must stay null.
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
		// At speed 1, 25 frames (0.5 s) give half the 90-degree span, 45 degrees. After 30 more
		// frames the gate rests at 90 and is inactive.
		gate.Activate(); World.Run(25);
		Assert.Equal(45f, gate.transform.eulerAngles.y, 0);
		World.Run(30);
		Assert.Equal(90f, gate.transform.eulerAngles.y, 1); Assert.False(gate.isActive);
		// Activating again starts over near the first angle, under 10 degrees after 5 frames. The
		// second arrival fires Done again, for a total of 2.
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
		// With timeout -1 the walk gets 300 frames and must end facing the marker's 180-degree
		// yaw, along -z, ignoring its 20-degree tilt. With 1.5 s, 78 frames is 1.56 s, so the
		// timeout ends the turn and facing is not checked; in both cases Done fires once.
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
		// The statue, added without a position, turns toward the monkey at x 4, so its forward
		// ends along +x.
		look.Activate(); World.Run(60);
		Assert.True(Vector3.Angle(look.transform.forward, Vector3.right) < 1f);
		// Within 10 frames, throwBack pushes the monkey away along +x past 4.5 and throwUp lifts
		// it above 0.5.
		thr.Activate(); World.Run(10);
		Assert.True(bc.position.x > 4.5f && bc.position.y > 0.5f);
		st.Activate();
		Assert.Equal(CharacterState.Stun, bc.state);
	}

	// The player responses find the player; the camera is carried, handed back and moved.
	[Fact]
	public void PlayerResponsesFindThePlayer() {
		World.New();
		var bc = Monkey(Vector3.zero); bc.gameObject.AddComponent<PlayerMarker>();
		var cam = J11_PlayerMovementTests.Cam(new Vector3(0, 3, -6), Vector3.zero);
		var rig = World.Make("Rig", Vector3.zero); cam.transform.parent = rig.transform;
		var car = World.Make("Car", new Vector3(10, 0, 0));
		var gc = car.AddComponent<GrabCamera>(); var gp = car.AddComponent<GrabPlayer>();
		var mc = World.Add<MoveCameraToPoint>("MC"); mc.point = World.Make("Up", new Vector3(4, 5, 0)).transform; mc.speed = 10;
		var mp = World.Add<MovePlayerToPoint>("MP"); mp.point = World.Make("Spot", new Vector3(3, 0, 0)).transform;
		var look = World.Add<LookAtPlayer>("Statue", new Vector3(3, 0, 10));
		var circ = World.Add<SetAtClosestOnCircleToPlayer>("Circ"); circ.center = World.Make("C", new Vector3(3, 0, 5)).transform; circ.radius = 2;
		World.Run(2);
		// Grabbing reparents the camera and player to the car. Releasing returns the camera to the
		// rig and leaves the player, which had no parent, unparented.
		gc.Activate(); gp.Activate();
		Assert.Same(car.transform, cam.transform.parent); Assert.Same(car.transform, bc.transform.parent);
		gc.Deactivate(); gp.Deactivate();
		Assert.Same(rig.transform, cam.transform.parent); Assert.Null(bc.transform.parent);
		// With the player moved to (3,0,0), the statue at (3,0,10) faces -z. The closest point on
		// the radius-2 circle round (3,0,5) lies 2 toward the player, at (3,0,3).
		foreach(Response r in new Response[] { mc, mp, look, circ }) r.Activate();
		World.Run(100);
		Assert.Equal(3f, bc.position.x, 1); Assert.True(Vector3.Distance(cam.transform.position, mc.point.position) < 0.25f);
		Assert.True(Vector3.Angle(look.transform.forward, Vector3.back) < 1f);
		Assert.True(Vector3.Distance(circ.transform.position, new Vector3(3, 0, 3)) < 0.05f);
		// The geyser at z -1 is behind the player at z 0, so the throw pushes toward +z.
		var thr = World.Add<ThrowPlayer>("Geyser", new Vector3(3, 0, -1)); thr.throwUp = 5f; thr.throwBack = 5f;
		thr.Activate(); World.Run(10);
		Assert.True(bc.position.z > 0.5f && bc.position.y > 0.5f);
		var st = World.Add<SetPlayerState>("Stun"); st.state = CharacterState.Stun; st.Activate();
		Assert.Equal(CharacterState.Stun, bc.state);
	}

	// A platform ping-pongs over its points or stops at the last; a claw grabs the body in front by its root.
	[Fact]
	public void PlatformPatrolsAndClawGrabsBodyRoot() {
		World.New();
		var pts = new[] { World.Make("A", new Vector3(0, 0, 10)).transform, World.Make("B", new Vector3(4, 0, 10)).transform, World.Make("C", new Vector3(4, 0, 14)).transform };
		var back = World.Add<MoveOverPointsOverTime>("Back"); back.points = pts; back.speed = 2f;
		var stop = World.Add<MoveOverPointsOverTime>("Stop"); stop.points = pts; stop.speed = 2f; stop.pingPong = false;
		var claw = World.Add<GrabObjectForward>("Claw", new Vector3(20, 1, 0));
		var crate = World.Make("Crate", new Vector3(20, 1, 1.5f)); crate.AddComponent<Rigidbody>().isKinematic = true;
		var lid = World.Make("Lid", crate.transform.position); lid.transform.parent = crate.transform; lid.AddComponent<BoxCollider>();
		World.Run(1);
		// Starting from A at speed 2, 75 frames (1.5 s) cover 3 of the 4 units to B, reaching
		// (3,0,10) facing +x.
		back.Activate(); stop.Activate(); World.Run(75);
		Assert.True(Vector3.Distance(back.transform.position, new Vector3(3, 0, 10)) < 0.05f && Vector3.Angle(back.transform.forward, Vector3.right) < 1f);
		// 250 frames in total cover 10 units: 4 to B, 4 to C, then 2 back toward B, reaching
		// (4,0,12) facing -z. The copy without ping-pong stops at C with reachedEnd set.
		World.Run(175);
		Assert.True(Vector3.Distance(back.transform.position, new Vector3(4, 0, 12)) < 0.05f && Vector3.Angle(back.transform.forward, Vector3.back) < 1f);
		Assert.Equal(pts[2].position, stop.transform.position); Assert.True(stop.reachedEnd);
		// Only the Lid has a collider, yet the crate root holding the Rigidbody is what ends up
		// under the claw.
		claw.Activate();
		Assert.Same(claw.transform, crate.transform.parent);
		// The instant move puts the claw at (0,0,10), and the crate keeps its 1.5 z offset,
		// landing at (0,0,11.5). The response is inactive at once.
		var mo = World.Add<MoveObjectToPoint>("Drop"); mo.target = claw.transform; mo.point = pts[0]; mo.instant = true; mo.Activate();
		Assert.True(Vector3.Distance(crate.transform.position, new Vector3(0, 0, 11.5f)) < 0.01f); Assert.False(mo.isActive);
		claw.Deactivate();
		Assert.Null(crate.transform.parent);
	}
}
