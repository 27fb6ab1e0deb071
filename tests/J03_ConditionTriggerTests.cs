/*
 * Each test builds a small scene, points condition triggers at the objects they watch, changes
 * those objects (dropping, destroying, moving, turning or pressing) and checks isActive or the
 * values the responses received after some steps. Values sent to DamageForPoints show up in
 * DamageCounter.score, which the tests reset between checks, while ArbitraryPercent firings show
 * in the saved percent for Game0. The last test builds its player, ground, camera and chimp with
 * helpers from other test classes and then drives states and item buttons through the game's own
 * calls.
 */
using UnityEngine;
using Xunit;

public class J03_ConditionTriggerTests {
	// A ball that falls past the low point fires its responses.
	[Fact]
	public void FallingBallTripsTooLow() {
		World.New();
		var ball = World.Make("Ball", new Vector3(0, 5, 0)); ball.AddComponent<SphereCollider>(); ball.AddComponent<Rigidbody>();
		var sign = World.Make("Sign", Vector3.zero); sign.SetActive(false);
		var show = World.Add<ActivateGameObject>("Show"); show.target = sign;
		var low = World.Add<ObjectTooLow>("Low"); low.target = ball.transform; low.lowPoint = World.Make("Floor", Vector3.zero).transform;
		low.responses = new Response[] { show };
		// Ten steps are not enough for the ball to fall 5 units below the low point, but sixty
		// are.
		World.Run(10);
		Assert.False(sign.activeSelf);
		World.Run(50);
		Assert.True(sign.activeSelf);
		// Putting the ball back above and freezing it clears the trigger; activateSide 1 then
		// makes it fire while the ball is above.
		ball.transform.position = new Vector3(0, 5, 0); ball.GetComponent<Rigidbody>().isKinematic = true; World.Run(1);
		Assert.False(low.isActive);
		low.activateSide = 1; World.Run(1);
		Assert.True(low.isActive);
	}

	[Fact]
	public void DestroyedDiedFinishedAndTooFar() {
		World.New();
		var rock = World.Make("Rock", Vector3.zero); var a = World.Make("A", Vector3.zero); var b = World.Make("B", Vector3.zero);
		var one = World.Add<ItemDestroyed>("One"); one.target = rock;
		// Self has no target; destroying this component itself is expected to fire it, which its
		// counter shows as percent 1 under Game0.
		var self = World.Add<ItemDestroyed>("Self");
		var c = World.Add<ArbitraryPercent>("C"); self.responses = new Response[] { c };
		var many = World.Add<MultipleDestroyed>("Many"); many.targets = new Object[] { a, b };
		var fx = World.Make("Fx", Vector3.zero).AddComponent<ParticleSystem>(); fx.loop = false; fx.duration = 0.5f;
		var died = World.Add<ParticleSystemDied>("Died"); died.target = fx;
		var anim = World.Make("M", Vector3.zero).AddComponent<Animation>(); anim.AddClip("Jump", 0.5f);
		var fin = World.Add<AnimationFinished>("Fin"); fin.target = anim; fin.animationName = "Jump";
		var far = World.Add<YouveGoneTooFar>("Far"); far.target = rock.transform; far.limit = 50;
		World.Run(1);
		fx.Play(); anim.Play("Jump"); World.Run(1);
		Assert.False(died.isActive); Assert.False(fin.isActive);
		Object.Destroy(rock); Object.Destroy(a); Object.Destroy(self); World.Run(2);
		// Many waits for both a and b, so destroying only a is not enough.
		Assert.True(one.isActive); Assert.False(many.isActive); Assert.Equal(1, GameSaver.GetPercentValue("Game0"));
		// The 30 steps are expected to outlast both the 0.5 duration of the non-looping particles
		// and the 0.5 Jump clip.
		Object.Destroy(b); World.Run(30);
		Assert.True(many.isActive); Assert.True(died.isActive); Assert.True(fin.isActive);
		// A point 60 below is past the limit of 50; moved back to the origin it is within it
		// again.
		var p = World.Make("P", new Vector3(0, -60, 0)); far.target = p.transform; World.Run(1);
		Assert.True(far.isActive);
		p.transform.position = Vector3.zero; World.Run(1);
		Assert.False(far.isActive);
	}

	// Distance and turned angle reach the responses as values.
	[Fact]
	public void DistanceAndAngleSentToResponses() {
		World.New();
		var pts = World.Add<DamageForPoints>("Pts");
		// From (3, 0, 0) to the goal at (3, 7, 4) the score is expected to be 4, the z offset
		// alone, not the full distance of about 8.06.
		var dist = World.Add<DistanceFromPoint>("Crank", new Vector3(3, 0, 0)); dist.targetPosition = World.Make("Goal", new Vector3(3, 7, 4)).transform;
		dist.responses = new Response[] { pts };
		World.Run(1);
		Assert.Equal(4, DamageCounter.score);
		// Disabled so the crank's value stops adding to the score while the wheel is checked.
		dist.enabled = false;
		var wheel = World.Add<DistanceAround>("Wheel"); wheel.responses = new Response[] { pts };
		wheel.transform.localEulerAngles = new Vector3(0, 350, 0);
		DamageCounter.score = 0;
		World.Run(1);
		// A yaw of 350 must be sent as -10, wrapped to the short way round, while 20 is sent as
		// 20.
		Assert.Equal(-10, DamageCounter.score);
		wheel.transform.localEulerAngles = new Vector3(0, 20, 0); DamageCounter.score = 0; World.Run(1);
		Assert.Equal(20, DamageCounter.score);
	}

	// The player's state, pose, ground, facing, targeting and item buttons drive their triggers.
	[Fact]
	public void PlayerConditionsFollowThePlayer() {
		World.New(); J19_HealthKnockOutTests.Ground();
		var ib = J18_ShootingTests.Shooter(); J18_ShootingTests.Items().itemImages = new Texture2D[64];
		var bc = ib.behaviourControl;
		var chimp = J19_HealthKnockOutTests.Char("Chimp", new Vector3(0, 1.05f, 3), CharacterType.Chimp);
		chimp.gameObject.AddComponent<TargetMarker>();
		J11_PlayerMovementTests.Cam(new Vector3(0, 3, -6), Vector3.zero);
		// Layer mask with only bit 9 set (value 512).
		ZTargeting.use.blocksTarget = 1 << 9;
		var st = World.Add<PlayerInState>("St"); st.state = CharacterState.Stun;
		var pg = World.Add<PlayerIsGrounded>("PG");
		var cg = World.Add<CharacterIsGrounded>("CG"); cg.target = chimp; cg.toggle = false;
		var look = World.Add<PlayerLookingAtMe>("Look", new Vector3(0, 5, 5));
		var mp = World.Add<MatchPlayerPosRot>("MP", new Vector3(2, 1.05f, 0)); mp.transform.rotation = Quaternion.Euler(0, 90, 0);
		var has = World.Add<TargetingCheck>("Has");
		var lk = World.Add<TargetingCheck>("Lk"); lk.fireIfHasTarget = false; lk.fireIfIsTargeting = true;
		var any = World.Add<ItemButtonCheck>("Any"); any.item = ItemType.Burger;
		var one = World.Add<ItemButtonCheck>("One"); one.item = ItemType.Burger; one.checkSpecific = true;
		World.Run(3);
		Assert.True(pg.isActive && cg.isActive && look.isActive && has.isActive);
		Assert.False(st.isActive || mp.isActive || lk.isActive || any.isActive);
		// Stun fires St, and copying MP's position and 90 degree rotation fires MatchPlayerPosRot;
		// turning away also ends PlayerLookingAtMe.
		bc.ChangeState(CharacterState.Stun); bc.transform.position = new Vector3(2, 1.05f, 0); bc.transform.rotation = mp.transform.rotation;
		World.Run(2);
		Assert.True(st.isActive && mp.isActive); Assert.False(look.isActive);
		// Burger is put on button 1 only: Any fires, but One, which checks a specific button,
		// waits until button 0 holds Burger below.
		bc.ChangeState(CharacterState.Idle, true); bc.transform.rotation = Quaternion.identity; InputItemButtons.SetButtonItem(1, ItemType.Burger);
		J18_ShootingTests.Press("Target");
		Assert.True(lk.isActive && any.isActive); Assert.False(has.isActive || one.isActive || st.isActive);
		InputItemButtons.SetButtonItem(0, ItemType.Burger);
		// Throwing both upward ends PlayerIsGrounded and the pose match, while CG stays on because
		// its toggle is false.
		bc.moveController.Throw(new Vector3(0, 8, 0)); chimp.moveController.Throw(new Vector3(0, 8, 0)); World.Run(5);
		Assert.False(pg.isActive || mp.isActive); Assert.True(cg.isActive && one.isActive);
	}
}
