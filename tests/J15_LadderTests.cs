/*
 * Ladder tests. In Scene, the player walks into a ladder board with pad input and must reach
 * ClimbLadder within 60 frames. Ladder is a scripted response that carries the player along set
 * points. LadderClimb sits on a hands child one unit up, made before the player, so it can read
 * the pad.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J15_LadderTests {
	static LadderClimb Scene(out BehaviourControl bc) {
		World.New();
		LayerMask.SetLayerName(13, "Ladder");
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		P.Box(new Vector3(0, 1.5f, 4), new Vector3(4, 3, 4));
		// The board spans z 1.8 to 2.0 in front of a wall whose top is at y 3. Naming layer 13
		// "Ladder" is what marks the board as climbable.
		P.Box(new Vector3(0, 1.5f, 1.9f), new Vector3(1, 3, 0.2f), 180).layer = 13;
		var hands = new GameObject("Hands");
		bc = P.Player(Vector3.zero, hands);
		var lc = hands.AddComponent<LadderClimb>();
		lc.behaviourControl = bc; lc.climbPosOffset = 0.6f;
		World.Run(2);
		P.Hold(0, 30);
		for(int i = 0; i < 60 && bc.state != CharacterState.ClimbLadder; i++) World.Run(1);
		Assert.Equal(CharacterState.ClimbLadder, bc.state);
		return lc;
	}

	[Fact]
	public void WalkingIntoALadderClimbsItAndStepsOffOnTop() {
		Scene(out var bc);
		World.Run(60);
		Assert.True(bc.position.y > 1.1f && bc.state == CharacterState.ClimbLadder, "" + bc.position);
		World.Run(150);
		Input.SetTouches();
		World.Run(20);
		Assert.Equal(CharacterState.Idle, bc.state);
		// Stepping off on top leaves the player on the wall's top at y 3, behind the board at z
		// greater than 2.
		Assert.InRange(bc.position.y, 3f, 3.1f);
		Assert.True(bc.position.z > 2f);
	}

	[Fact]
	public void ClimbingDownStepsOffAtTheGroundAndDropLetsGo() {
		var lc = Scene(out var bc);
		World.Run(30);
		P.Hold(0, -30);
		for(int i = 0; i < 100 && bc.state == CharacterState.ClimbLadder; i++) World.Run(1);
		// Holding down while climbing must reach the floor and return to Idle before 100 frames.
		Assert.Equal(CharacterState.Idle, bc.state);
		Assert.InRange(bc.position.y, 0f, 0.1f);
		P.Hold(0, 30);
		World.Run(80);
		Input.SetTouches();
		Assert.Equal(CharacterState.ClimbLadder, bc.state);
		Input.SetButton("Interact", true);
		// Interact while on the ladder lets go, giving Fall; the player then lands back on the
		// floor.
		World.Run(2);
		Assert.Equal(CharacterState.Fall, bc.state);
		Input.SetButton("Interact", false);
		World.Run(60);
		Assert.Equal(CharacterState.Idle, bc.state);
		Assert.InRange(bc.position.y, 0f, 0.1f);
	}

	[Fact]
	public void PullingBackAtTheLaddersFootStepsOffOntoTheFloor() {
		Scene(out var bc);
		P.Hold(0, -30);
		World.Run(40);
		Assert.InRange(bc.position.y, 0f, 0.1f);
	}

	[Fact]
	public void LadderResponseCarriesThePlayerUpItsPointsAndLetsGoEvenIfPressedTwice() {
		World.New();
		var bc = P.Player(new Vector3(0, 0, 0));
		// This box's top is at y 4, where the Off point stands, so the player ends on it.
		P.Box(new Vector3(0, 3.5f, 3), new Vector3(4, 1, 3));
		var points = new[] { World.Make("Bottom", new Vector3(0, 0, 1)).transform, World.Make("Top", new Vector3(0, 4, 1)).transform, World.Make("Off", new Vector3(0, 4, 2)).transform };
		var go = World.Make("Ladder", Vector3.zero);
		// The ladder object stays inactive until its hook, points and time are set, and is then
		// switched on.
		go.SetActive(false);
		var ladder = go.AddComponent<Ladder>();
		ladder.climberHook = World.Make("Hook", Vector3.zero).transform;
		ladder.climbPoints = points; ladder.climbTime = 1f;
		go.SetActive(true);
		World.Run(1);
		ladder.Activate();
		Input.SetButton("Interact", true); World.Run(1); Input.SetButton("Interact", false);
		World.Run(20);
		// While carried, the move controller is off and the height is somewhere between the
		// points.
		Assert.False(bc.moveController.isActive);
		Assert.InRange(bc.position.y, 0.5f, 3.5f);
		// A second press mid-climb must not stop the carry: after 70 more frames, about 1 s of
		// climbTime later, the player is unparented at Off.
		Input.SetButton("Interact", true); World.Run(1); Input.SetButton("Interact", false);
		World.Run(70);
		Assert.Null(bc.transform.parent);
		Assert.True(bc.moveController.isActive);
		Assert.Equal(new Vector3(0, 4, 2), points[2].position);
		Assert.True(Vector3.Distance(bc.position, new Vector3(0, 4, 2)) < 0.1f);
	}
}
