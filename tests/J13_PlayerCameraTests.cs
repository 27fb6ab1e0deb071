/*
 * Camera tests for two rigs. CameraAgent follows a BehaviourControl and can be turned by
 * DragCamera or swung round by a ladder climb. FollowCamera follows a bare transform, with
 * CameraLookAt, LookButNotAngle, CameraReset and DodgeCamera added to it. Angles round the target
 * are compared with Bearing and Mathf.DeltaAngle so that the wrap at ±180 does not matter.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J13_PlayerCameraTests {
	/// <summary>
	/// Bearing is the compass angle of the horizontal part of v, clockwise from +z. For example,
	/// (1, 0, 0) gives 90 and (0, 0, -1) gives 180.
	/// </summary>
	static float Bearing(Vector3 v) { return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg; }
	static CameraAgent Agent(BehaviourControl bc, Vector3 pos) {
		var cam = P.Cam(pos, bc.position + Vector3.up);
		var agent = cam.gameObject.AddComponent<CameraAgent>();
		agent.target = bc;
		return agent;
	}

	[Fact]
	public void AgentFollowsIntoTheBandAtFarHeightAndLooksAtTheTarget() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		var bc = P.Player(Vector3.zero);
		var agent = Agent(bc, new Vector3(0, 1, -12));
		World.Run(150);
		Vector3 d = agent.transform.position - agent.targetPos;
		// From 12 units behind, 150 frames must bring the agent to 6 units horizontally and 4
		// units up from targetPos.
		Assert.Equal(6f, new Vector2(d.x, d.z).magnitude, 2);
		Assert.Equal(4f, d.y, 2);
		Assert.True(Vector3.Angle(agent.transform.forward, -d) < 1f);
		P.Drive(bc, Vector3.forward, 50);
		World.Run(100);
		d = agent.transform.position - agent.targetPos;
		Assert.Equal(6f, new Vector2(d.x, d.z).magnitude, 1);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DragOrbitsTheCameraAroundTheTargetAndItStays(bool touch) {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		var bc = P.Player(Vector3.zero);
		var agent = Agent(bc, new Vector3(0, 5, -6));
		agent.gameObject.AddComponent<DragCamera>();
		World.Run(5);
		float before = Bearing(agent.transform.position - agent.targetPos);
		// Either a touch moving -20 pixels in x, placed at (700, 400) and well away from the pad
		// centre at (121, 121), or a held mouse button with Mouse X at -20. Either one must turn
		// the bearing by +20 degrees.
		if(touch) Input.SetTouches(new Touch(1, new Vector2(700, 400), TouchPhase.Moved, new Vector2(-20, 0)));
		else { Input.SetMouseButton(0, true); Input.SetAxis("Mouse X", -20); }
		World.Run(1);
		Input.SetTouches(); Input.SetMouseButton(0, false); Input.SetAxis("Mouse X", 0);
		World.Run(20);
		Assert.Equal(20f, Mathf.DeltaAngle(before, Bearing(agent.transform.position - agent.targetPos)), 1);
		Assert.True(DragCamera.isInControl);
	}

	[Fact]
	public void OnALadderTheCameraSwingsBehindTheShortWayRound() {
		World.New();
		LayerMask.SetLayerName(13, "Ladder");
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		P.Box(new Vector3(0, 1.5f, 4), new Vector3(4, 3, 4));
		// The ladder is a thin board on layer 13, turned 180 degrees, in front of a 3-unit wall.
		// Climbing it faces the player +z, so "behind" has a bearing of 180.
		P.Box(new Vector3(0, 1.5f, 1.9f), new Vector3(1, 3, 0.2f), 180).layer = 13;
		var hands = new GameObject("Hands");
		var bc = P.Player(Vector3.zero, hands);
		hands.AddComponent<LadderClimb>().behaviourControl = bc;
		var agent = Agent(bc, new Vector3(6, 4, 0));
		World.Run(2);
		for(int i = 0; i < 60 && bc.state != CharacterState.ClimbLadder; i++) P.Drive(bc, Vector3.forward, 1);
		Assert.Equal(CharacterState.ClimbLadder, bc.state);
		// The camera starts at bearing 90, so the short way to 180 is +90. Summing per-frame
		// DeltaAngle makes a swing the long way round add up to -270, which would fail the
		// assertion.
		float start = Bearing(agent.transform.position - agent.targetPos), turned = 0, last = start;
		for(int i = 0; i < 100; i++) {
			World.Run(1);
			float now = Bearing(agent.transform.position - agent.targetPos);
			turned += Mathf.DeltaAngle(last, now); last = now;
		}
		Assert.Equal(Mathf.DeltaAngle(start, 180f), turned, 1);
		Assert.Equal(0f, Mathf.DeltaAngle(180f, last), 1);
	}

	static FollowCamera Rig(Transform target, Vector3 pos) {
		var cam = P.Cam(pos, target.position);
		var fc = cam.gameObject.AddComponent<FollowCamera>();
		fc.target = target;
		return fc;
	}

	[Fact]
	public void FollowRigTrailsTheTargetAtItsDistanceLevelAndLooking() {
		World.New();
		var target = World.Make("Target", Vector3.zero).transform;
		var fc = Rig(target, new Vector3(0, 3, -4));
		fc.gameObject.AddComponent<CameraLookAt>().followCamera = fc;
		var level = World.Make("Level", Vector3.zero);
		level.transform.parent = fc.transform;
		level.AddComponent<LookButNotAngle>();
		// Moving 100 steps of 0.05 carries the target 5 units along z. The 100 frames after it let
		// the rig settle at 8 units and level the child's pitch to 0.
		for(int i = 0; i < 100; i++) { target.position += Vector3.forward * 0.05f; World.Run(1); }
		World.Run(100);
		Assert.Equal(8f, Vector3.Distance(fc.transform.position, target.position), 1);
		Assert.True(Vector3.Angle(fc.transform.forward, target.position - fc.transform.position) < 1f);
		Assert.Equal(0f, level.transform.eulerAngles.x);
	}

	[Fact]
	public void ResetSwingsBehindOnlyOnceTheTargetStopsMoving() {
		World.New();
		var target = World.Make("Target", Vector3.zero).transform;
		var fc = Rig(target, new Vector3(8, 2, 0));
		var reset = fc.gameObject.AddComponent<CameraReset>();
		reset.followCamera = fc;
		// 250 steps of 0.02 move the target 5 units along +x, away from a camera that starts on
		// the +x side. While the target moves, the reset must hold off.
		for(int i = 0; i < 250; i++) { target.position += Vector3.right * 0.02f; World.Run(1); }
		Assert.True(reset.AngleFromGoal() > 60f, "no reset while moving: " + reset.AngleFromGoal());
		World.Run(250);
		Assert.True(reset.AngleFromGoal() < 10f, "" + reset.AngleFromGoal());
	}

	[Fact]
	public void DodgeSidestepsAnObstacleNearTheTargetWithinTheFollowDistance() {
		World.New();
		var target = World.Make("Target", Vector3.zero).transform;
		var fc = Rig(target, new Vector3(0, 0, -8));
		var dodge = fc.gameObject.AddComponent<DodgeCamera>();
		// A dodgeLayer of 1 is bit 0, the layer boxes are made on.
		dodge.followCamera = fc; dodge.dodgeLayer = 1;
		// The obstacle stands just behind the target, between it and a camera 8 units back, and
		// sits offset toward +x. The camera must step aside to x below -0.3.
		P.Box(new Vector3(0.3f, 0, -0.2f), new Vector3(1, 1, 0.2f));
		fc.Deactivate();
		World.Run(10);
		Assert.True(fc.transform.position.x < -0.3f, "" + fc.transform.position);
	}
}
