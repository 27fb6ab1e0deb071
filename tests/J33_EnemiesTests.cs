/*
 * Exercises enemy behaviours using the character helpers shared with the shooting and knockout
 * tests. Each test makes a fresh World with ground, a main character whose knockout list names the
 * enemy types that can hurt it, and one enemy with its actions. It then runs frames and checks
 * states, positions and the player's health. Layer 9 is the blocking layer throughout: masks of 1
 * << 9 stop sight and charges, and the wander test's walls sit on it.
 */
using UnityEngine;
using Xunit;
using static J18_ShootingTests;
using static J19_HealthKnockOutTests;

public class J33_EnemiesTests {
	/// <summary>
	/// Builds the main character just above the ground, with one knockout entry per listed
	/// character type; with no types, as in the scare test, the list is empty.
	/// </summary>
	static KnockOut Player(params CharacterType[] hurtBy) {
		var bc = Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		var ko = KO(bc);
		ko.knockOutItems = System.Array.ConvertAll(hurtBy, t => new KnockOutItem { characterType = t });
		return ko;
	}

	[Fact]
	public void ChargerGetsAngryThenChargesAndHitsThePlayer() {
		World.New(); Ground();
		var player = Player(CharacterType.Gorilla);
		var bc = Char("Gorilla", new Vector3(0, 1.05f, 6), CharacterType.Gorilla);
		var charge = Act<Charge>(bc);
		charge.wander = Act<Wander>(bc);
		// Both masks name layer 9 only.
		charge.stopsLineOfSight = charge.stopsCharge = 1 << 9;
		// After 50 frames the gorilla, 6 units away, is angry and idling, with wander switched
		// off, but not yet charging. By 300 frames it charges. After 400, one hit has taken 10
		// health and left the gorilla between 0.5 and 2 units from the player along z.
		World.Run(50);
		Assert.True(charge.isAngry);
		Assert.False(charge.isCharging);
		Assert.Equal(CharacterState.AngryIdle, bc.state);
		Assert.False(charge.wander.isActive);
		World.Run(250);
		Assert.True(charge.isCharging);
		World.Run(100);
		Assert.Equal(90, player.health);
		Assert.InRange(bc.position.z, 0.5f, 2f);
	}

	[Fact]
	public void AChargeStoppedByABusyPlayerAfterItsHitStillHitsOnTheNextCharge() {
		World.New(); Ground();
		var player = Player(CharacterType.Gorilla);
		var charge = Act<Charge>(Char("Gorilla", new Vector3(0, 1.05f, 6), CharacterType.Gorilla));
		charge.wander = Act<Wander>(charge.behaviourControl);
		charge.stopsLineOfSight = charge.stopsCharge = 1 << 9;
		while(player.health == 100) World.Run(1);
		PlayerMarker.StartPlayerBusy();
		World.Run(1);
		PlayerMarker.StopPlayerBusy();
		while(!charge.isCharging) World.Run(1);
		while(charge.isCharging) World.Run(1);
		// The second full charge still costs 10, taking health from 90 to 80, so the busy frame
		// did not leave that charge unable to hit.
		Assert.Equal(80, player.health);
	}

	[Fact]
	public void ScareSendsOnlyThoseAfraidOfItRunningAwayForAWhile() {
		World.New(); Ground();
		var player = Player();
		// Gives the player a trigger sphere of radius 3 and a Scare action placed at the player.
		// The fearful chimp starts 2 units away, inside it.
		var trig = player.gameObject.GetComponent<SphereCollider>() ?? player.gameObject.AddComponent<SphereCollider>();
		trig.isTrigger = true;
		trig.radius = 3f;
		Act<Scare>(player.behaviourControl).positionTransform = player.transform;
		var fear = Act<Fear>(Char("Chimp", new Vector3(0, 1.05f, 2), CharacterType.Chimp));
		fear.wander = Act<Wander>(fear.behaviourControl);
		fear.fearLength = 1f;
		var brave = Act<Fear>(Char("Chimp", new Vector3(-2, 1.05f, 0), CharacterType.Chimp));
		// This chimp is also 2 units away, inside the sphere, but fears only the mandrill type, so
		// it has to stay at x −2.
		brave.afraidOf = new[] { SpriteType.CharacterMonkeyMandrill };
		// Within 40 frames the afraid chimp has run past z 5 with wander off. With fearLength 1,
		// wander is back on 20 frames later.
		World.Run(40);
		Assert.True(fear.transform.position.z > 5f, "runs away: " + fear.transform.position);
		Assert.False(fear.wander.isActive);
		Assert.Equal(-2f, brave.transform.position.x, 1);
		World.Run(20);
		Assert.True(fear.wander.isActive);
	}

	[Fact]
	public void HowlerSummonsAtMostThreeDragonfliesThatPoisonThePlayer() {
		World.New(); Ground();
		var player = Player(CharacterType.Dragonfly);
		var fly = Char("Dragonfly", Vector3.zero, CharacterType.Dragonfly);
		// The dragonfly template swaps its move controller for a FlyController and is parented
		// under a Holder prefab before the howler uses it.
		Object.DestroyImmediate(fly.moveController);
		fly.moveController = Act<FlyController>(fly);
		Act<Dragonfly>(fly);
		fly.transform.parent = Prefab("Holder").transform;
		var howler = Act<HowlerSummon>(Char("Howler", new Vector3(0, 1.05f, 5), CharacterType.Howler));
		// There are four summon groups, offset along x from −2 to 1, yet after 110 frames only
		// three dragonflies exist.
		howler.summons = new SummonGroup[4];
		for(int i = 0; i < 4; i++) howler.summons[i] = new SummonGroup { summon = fly.gameObject, offset = new Vector3(i - 2, 0, 1) };
		World.Run(110);
		Assert.Equal(3, Dragonfly.flyCount);
		World.Run(100);
		// Their poison has taken somewhere between 6 and 99 points of health.
		Assert.InRange(player.health, 1, 94);
		var bullet = Prefab("Bullet").AddComponent<Ammo>();
		bullet.damage = 30;
		((Dragonfly)Object.FindObjectOfType(typeof(Dragonfly))).gameObject.BroadcastMessage("BulletCollision", bullet);
		World.Run(100);
		Assert.Equal(2, Dragonfly.flyCount);
	}

	[Fact]
	public void MandrosCirclesChargesInAndHitsInSteps() {
		World.New(); Ground();
		var player = Player(CharacterType.Mandros);
		var m = Act<Mandros>(Char("Mandros", new Vector3(0, 1.05f, 4), CharacterType.Mandros));
		Object.DestroyImmediate(m.GetComponent<MoveStateControl>());
		// The three attack steps deal 10, 10 and 0, so after 405 frames the player is at
		// 100−20=80.
		m.attackDelays = new[] { 0.3f, 0.3f, 0.5f };
		m.attackDamages = new[] { 10, 10, 0 };
		World.Run(5);
		Assert.Equal(CharacterState.PrepareAttack, m.behaviourControl.state);
		World.Run(400);
		Assert.Equal(80, player.health);
	}

	[Fact]
	public void MandrosRunningWhenThePlayerIsRemovedGoesIdle() {
		World.New(); Ground();
		var player = Player(CharacterType.Mandros);
		var m = Act<Mandros>(Char("Mandros", new Vector3(0, 1.05f, 4), CharacterType.Mandros));
		Object.DestroyImmediate(m.GetComponent<MoveStateControl>());
		while(m.behaviourControl.state != CharacterState.Run) World.Run(1);
		// Destroying the player while Mandros is in Run has to return it to Idle within two
		// frames.
		Object.Destroy(player.gameObject);
		World.Run(2);
		Assert.Equal(CharacterState.Idle, m.behaviourControl.state);
	}

	[Fact]
	public void MandrosBlockingAShotThatNeverLandsStopsBlocking() {
		World.New(); Ground();
		Player(CharacterType.Mandros);
		var m = Act<Mandros>(Char("Mandros", new Vector3(0, 1.05f, 20), CharacterType.Mandros));
		Object.DestroyImmediate(m.GetComponent<MoveStateControl>());
		World.Run(2);
		// The bullet prefab is never fired, so the approach message alone starts a block that has
		// to end on its own; 60 frames later Mandros is Idle.
		m.gameObject.BroadcastMessage("BulletApproach", Prefab("Bullet").AddComponent<Ammo>());
		Assert.Equal(CharacterState.BlockAttack, m.behaviourControl.state);
		World.Run(60);
		Assert.Equal(CharacterState.Idle, m.behaviourControl.state);
	}

	[Fact]
	public void SpiderDropsOnItsWebAndBitesWithPoison() {
		World.New(); Ground();
		var player = Player(CharacterType.Spider);
		// The spider is a child of a nest 1.5 units from the player at the player's height, and
		// has no move controller. After 100 frames its height is 1.05, its bite has cost at least
		// 11 health, and the web renderer's first point is the web end piece.
		var nest = World.Make("Nest", new Vector3(0, 1.05f, 1.5f));
		var bc = Char("Spider", nest.transform.position, CharacterType.Spider);
		bc.transform.parent = nest.transform;
		Object.DestroyImmediate(bc.GetComponent<MoveStateControl>());
		Object.DestroyImmediate(bc.moveController);
		var s = Act<Spider>(bc);
		s.webEndPiece = World.Make("WebEnd", Vector3.zero).transform;
		s.webRenderer = bc.gameObject.AddComponent<LineRenderer>();
		s.tooCloseRange = 2f;
		s.blocksSight = 1 << 9;
		World.Run(100);
		Assert.Equal(1.05f, bc.position.y, 1);
		Assert.InRange(player.health, 1, 89);
		Assert.Equal(s.webEndPiece.position, s.webRenderer.positions[0]);
	}

	[Fact]
	public void ASpiderWebWithOnePointEndsAtThatPoint() {
		World.New(); Ground();
		var bc = Char("Spider", new Vector3(0, 1.05f, 1.5f), CharacterType.Spider);
		var s = Act<Spider>(bc);
		s.webEndPiece = World.Make("WebEnd", Vector3.zero).transform;
		s.webRenderer = bc.gameObject.AddComponent<LineRenderer>();
		// With webPoints holding only the spider's own transform, the line has exactly two points:
		// the end piece, then the spider.
		s.webPoints = new[] { bc.transform };
		World.Run(1);
		Assert.Equal(new[] { s.webEndPiece.position, bc.position }, s.webRenderer.positions);
	}

	[Fact]
	public void DodgerStepsAcrossAnIncomingShotThenStands() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		var bc = Char("Chimp", new Vector3(0, 1.05f, 0), CharacterType.Chimp);
		// The chimp can be knocked out by bananas, so its unchanged health of 100 shows that the
		// cannon shot, spawned 8 units away along negative z, did not hit it.
		var ko = KO(bc, new KnockOutItem { ammoType = AmmoType.Banana });
		Act<Dodge>(bc).dodgeLength = 0.5f;
		var ammo = AmmoPrefab<Ammo>(AmmoType.Banana, FireType.CannonRanged);
		World.Run(2);
		Object.Instantiate(ammo.gameObject, new Vector3(0, 1.05f, -8), Quaternion.identity);
		World.Run(30);
		// The position after 30 frames has to be at least 2 units off on x and within 0.1 of z 0.
		// It must not change over the next 30 frames, by which time the chimp is Idle.
		Vector3 at = bc.position;
		World.Run(30);
		Assert.Equal(100, ko.health);
		Assert.True(Mathf.Abs(at.x) > 2f && Mathf.Abs(at.z) < 0.1f, "sideways: " + at);
		Assert.Equal(at, bc.position);
		Assert.Equal(CharacterState.Idle, bc.state);
	}

	[Fact]
	public void WandererWalksAboutButTurnsAwayFromItsAvoidLayers() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		// Four trigger walls on layer 9 are placed 4 units from the origin, one per 90 degree
		// turn, around the chimp.
		for(int k = 0; k < 4; k++) {
			var r = Quaternion.Euler(0, 90 * k, 0);
			var wall = J11_PlayerMovementTests.Box(r * Vector3.forward * 4, r * new Vector3(8, 4, 0.5f));
			wall.layer = 9; wall.collider.isTrigger = true;
		}
		var bc = Char("Chimp", new Vector3(0, 1.05f, 0), CharacterType.Chimp);
		Act<Wander>(bc).avoidLayers = 1 << 9;
		float far = 0, moved = 0;
		// Over 3000 frames the loop sums each frame's step and tracks the largest x or z distance
		// from the origin. The chimp has to reach at least 1 unit out but stay within 3.7, inside
		// the walls, and walk more than 10 units in all.
		for(int i = 0; i < 3000; i++) {
			Vector3 p = bc.position;
			World.Run(1);
			moved += (bc.position - p).magnitude;
			far = Mathf.Max(far, Mathf.Abs(bc.position.x), Mathf.Abs(bc.position.z));
		}
		Assert.InRange(far, 1f, 3.7f);
		Assert.True(moved > 10f, "walked " + moved);
	}
}
