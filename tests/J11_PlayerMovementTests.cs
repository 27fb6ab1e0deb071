/*
 * Integration tests that build a small scene with World, give the player its movement components,
 * drive input or MoveCharacter frame by frame, and then check the CharacterState, the position or
 * the physics flags that result. Player, Box, Cam, Hold and Drive are helpers that the other test
 * classes reach through the alias P. Every test starts with World.New, so no objects carry over
 * between tests. Touches and buttons set through Input stay in effect on every following frame
 * until the test sets them again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J11_PlayerMovementTests {
	// The player as wired in the editor: pad and context input on the player, before the mover, so a press moves it in the same frame.
	// hands (made before the player, so its actions read the pad before the pad clears itself) becomes a child one unit up.
	internal static BehaviourControl Player(Vector3 pos, GameObject hands = null) {
		var go = World.Make("Player", pos);
		go.tag = "Player";
		go.AddComponent<PlayerMarker>();
		var bc = go.AddComponent<BehaviourControl>();
		bc.controller = go.AddComponent<CharacterController>();
		// Lifting the centre one unit lets the capsule stand on the object's origin instead of
		// being centred on it, so a player made at y 0 rests on a floor whose top is at y 0.
		bc.controller.center = Vector3.up;
		go.AddComponent<InputMovePad>().behaviourControl = bc;
		go.AddComponent<InputContext>().behaviourControl = bc;
		bc.moveController = go.AddComponent<MoveController>();
		bc.moveController.behaviourControl = bc;
		go.AddComponent<MoveStateControl>().behaviourControl = bc;
		if(hands) { hands.transform.parent = go.transform; hands.transform.localPosition = Vector3.up; }
		return bc;
	}
	/// <summary>
	/// Boxes are centred on pos and turned yaw degrees about the vertical. Floors here are one unit
	/// thick and centred at y -0.5, which puts their top at y 0.
	/// </summary>
	internal static GameObject Box(Vector3 pos, Vector3 size, float yaw = 0) {
		var go = World.Make("Box", pos);
		go.transform.eulerAngles = new Vector3(0, yaw, 0);
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}
	internal static Camera Cam(Vector3 pos, Vector3 lookAt) {
		var go = World.Make("Camera", pos);
		// The MainCamera tag is what lets the camera be found as the main camera, which
		// camera-relative movement and the targeting tests rely on.
		go.tag = "MainCamera";
		go.transform.LookAt(lookAt);
		return go.AddComponent<Camera>();
	}
	// A held finger on the default pad (radius 110, offset 11), dx/dy from its centre in screen pixels (y up).
	internal static void Hold(float dx, float dy) { Input.SetTouches(new Touch(3, new Vector2(121 + dx, 121 + dy), TouchPhase.Stationary)); }
	/// <summary>
	/// Each frame calls MoveCharacter before stepping, because the move is taken per frame. A zero
	/// dir skips the call, so the character coasts or stops. A state is recorded only when it
	/// differs from the last entry, so a state held for many frames appears once. Passing in seen
	/// extends an earlier run's list.
	/// </summary>
	internal static List<CharacterState> Drive(BehaviourControl bc, Vector3 dir, int frames, List<CharacterState> seen = null) {
		seen = seen ?? new List<CharacterState>();
		for(int i = 0; i < frames; i++) {
			if(dir != Vector3.zero) bc.moveController.MoveCharacter(dir);
			World.Run(1);
			if(seen.Count == 0 || seen[seen.Count - 1] != bc.state) seen.Add(bc.state);
		}
		return seen;
	}

	[Fact]
	public void HeldPadTouchWalksThenRunsCameraRelative() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		// A camera at (10, 3, 0) looking at the origin faces -x. Its screen up therefore maps to
		// -x on the ground and its screen right maps to +z.
		Cam(new Vector3(10, 3, 0), Vector3.zero);
		var bc = Player(Vector3.zero);
		// Five frames let the controller settle on the floor before any input is given.
		World.Run(5);
		Assert.Equal(CharacterState.Idle, bc.state);
		Hold(0, 20);
		World.Run(20);
		Assert.Equal(CharacterState.Walk, bc.state);
		Assert.True(bc.position.x < -0.5f && Mathf.Abs(bc.position.z) < 0.1f, "walks away from the camera: " + bc.position);
		// A 90-pixel offset must reach Run where the 20-pixel offset only gave Walk.
		Hold(90, 0);
		World.Run(20);
		Assert.Equal(CharacterState.Run, bc.state);
		Assert.True(bc.position.z > 1f, "runs to the camera's right: " + bc.position);
		Input.SetTouches();
		World.Run(5);
		Assert.Equal(CharacterState.Idle, bc.state);
	}

	[Fact]
	public void WalkingOffALedgeJumpsFallsLandsAndSettles() {
		World.New();
		// The upper ledge spans x -2 to 2 with its top at 0, and the lower floor's top is at -3.
		// Walking right for 80 frames carries the player off the edge at x 2.
		Box(new Vector3(0, -0.5f, 0), new Vector3(4, 1, 4));
		Box(new Vector3(0, -3.5f, 0), new Vector3(40, 1, 40));
		var bc = Player(Vector3.zero);
		World.Run(3);
		var seen = Drive(bc, Vector3.right, 80);
		Drive(bc, Vector3.zero, 40, seen);
		Assert.Equal(new[] { CharacterState.Walk, CharacterState.Jump, CharacterState.Fall, CharacterState.Land, CharacterState.Idle }, seen.ToArray());
		Assert.InRange(bc.position.y, -3.1f, -2.9f);
	}

	[Fact]
	public void WalkingIntoATurnedLowWallClimbsOntoIt() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		// The wall is turned the same 30 degrees as dir, so its 2-unit thickness lies along the
		// walk and the player meets a face head on. At 2.4 high and centred at y 0, its top is at
		// 1.2, which the final range 1.1 to 1.4 brackets.
		var dir = Quaternion.Euler(0, 30, 0) * Vector3.right;
		Box(dir * 3, new Vector3(2, 2.4f, 6), 30);
		var bc = Player(Vector3.zero);
		World.Run(3);
		var seen = Drive(bc, dir, 60);
		Assert.Contains(CharacterState.ClimbShort, seen);
		Drive(bc, Vector3.zero, 120);
		Assert.InRange(bc.position.y, 1.1f, 1.4f);
	}

	[Fact]
	public void AHitDuringAClimbGivesTheCharacterItsCollisionsBack() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = Player(Vector3.zero);
		World.Run(3);
		// The climb is started directly. The Stun is then forced five frames into it, and two
		// frames later the controller must be detecting collisions again.
		bc.moveController.StartClimb(new Vector3(0, 1, 1));
		World.Run(5);
		bc.ChangeState(CharacterState.Stun, true);
		World.Run(2);
		Assert.True(bc.controller.detectCollisions);
	}

	[Fact]
	public void OnIceTheCharacterSkidsOnAfterTheInputStops() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		// The ice is a trigger covering y 0 to 1, so it overlaps the standing player rather than
		// holding it up. The floor below it carries the weight.
		var ice = Box(new Vector3(0, 0.5f, 0), new Vector3(40, 1, 40));
		ice.collider.isTrigger = true;
		ice.AddComponent<IceMarker>().friction = 2f;
		var bc = Player(Vector3.zero);
		World.Run(3);
		Drive(bc, Vector3.forward, 60);
		float z = bc.position.z;
		Drive(bc, Vector3.zero, 10);
		Assert.True(bc.position.z > z + 0.3f, "skids: " + (bc.position.z - z));
		z = bc.position.z;
		// Disabling the ice collider takes the character off the ice. With no input, the next 10
		// frames must move it less than 0.01.
		ice.collider.enabled = false;
		Drive(bc, Vector3.zero, 10);
		Assert.True(bc.position.z < z + 0.01f, "stops off the ice");
	}

	[Fact]
	public void AStickyPlatformCarriesAPlatformStickyRider() {
		World.New();
		var platform = Box(Vector3.zero, new Vector3(4, 1, 4));
		var zone = World.Make("StickyZone", Vector3.zero);
		zone.transform.parent = platform.transform;
		var box = zone.AddComponent<BoxCollider>();
		// The trigger zone is 4 by 2 by 4 and is raised one unit, so it covers the platform's top
		// where the rider stands at y 0.5.
		box.isTrigger = true; box.size = new Vector3(4, 2, 4); box.center = Vector3.up;
		zone.AddComponent<Sticky>();
		var rider = World.Make("Rider", new Vector3(0, 0.5f, 0));
		rider.AddComponent<CharacterController>().center = Vector3.up;
		rider.AddComponent<PlatformSticky>();
		World.Run(2);
		// Twenty steps of 0.05 move the platform 1 unit, so a carried rider should end near x 1.
		for(int i = 0; i < 20; i++) { platform.transform.position += Vector3.right * 0.05f; World.Run(1); }
		Assert.InRange(rider.transform.position.x, 0.9f, 1.01f);
	}

	[Fact]
	public void PauseFreezesBodiesAndResumeRestoresTheirMotion() {
		World.New();
		var ball = World.Make("Ball", new Vector3(0, 50, 0));
		ball.AddComponent<SphereCollider>();
		var rb = ball.AddComponent<Rigidbody>();
		ball.AddComponent<PauseRigidbody>();
		// Ten frames of falling from y 50 give the ball some velocity; v is kept so it can be
		// compared after Resume.
		World.Run(10);
		Vector3 v = rb.velocity;
		GamePauser.Pause();
		World.Run(10);
		Assert.True(rb.isKinematic);
		// A height between 49 and 49.99 shows that the ball fell a little before the pause and
		// then stopped.
		Assert.InRange(ball.transform.position.y, 49f, 49.99f);
		float y = ball.transform.position.y;
		World.Run(5);
		Assert.Equal(y, ball.transform.position.y);
		// Resume is checked without stepping a frame, so isKinematic and the velocity must be
		// restored by the call itself.
		GamePauser.Resume();
		Assert.False(rb.isKinematic);
		Assert.Equal(v, rb.velocity);
	}

	[Fact]
	public void PogoBouncesLowerEachTimeThenStops() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = Player(Vector3.zero);
		var pogo = bc.gameObject.AddComponent<PogoStick>();
		pogo.moveController = bc.moveController;
		pogo.maxBounces = 3;
		World.Run(3);
		pogo.StartPogo();
		var peaks = new List<float>();
		// A peak is recorded on the first frame y falls after rising, and the stored height is the
		// previous frame's y. For example, heights 0.2, 0.5, 0.4 record 0.5.
		float last = 0; bool up = false;
		for(int i = 0; i < 300 && pogo.isPogo; i++) {
			World.Run(1);
			float y = bc.position.y;
			if(up && y < last) peaks.Add(last);
			up = y > last; last = y;
		}
		Assert.False(pogo.isPogo);
		Assert.Equal(3, peaks.Count);
		Assert.True(peaks[0] > peaks[1] && peaks[1] > peaks[2] && peaks[2] > 0.05f, string.Join(",", peaks));
	}

	[Fact]
	public void WalkingIntoALightBodyPushesItAlong() {
		World.New();
		Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = Player(Vector3.zero);
		bc.gameObject.AddComponent<PushRigidbody>();
		// The crate is 1 by 5 by 1 and centred at 2.5, so its base rests on the floor at z 2. With
		// a mass of 0.1, 60 frames of walking forward should push it past z 2.5 with no sideways
		// drift.
		var crate = Box(new Vector3(0, 2.5f, 2), new Vector3(1, 5, 1));
		var rb = crate.AddComponent<Rigidbody>();
		rb.mass = 0.1f;
		World.Run(3);
		Drive(bc, Vector3.forward, 60);
		Assert.True(crate.transform.position.z > 2.5f && Mathf.Abs(crate.transform.position.x) < 0.01f);
	}
}
