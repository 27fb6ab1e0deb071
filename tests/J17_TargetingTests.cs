using UnityEngine;
using Xunit;
using static J19_HealthKnockOutTests;

public class J17_TargetingTests {
	/// <summary>
	/// Targeter places the camera behind the player and gives the pad a player to drive. It then
	/// sets up the shared ZTargeting with a reticle, an indicator and blocksTarget on layer 9.
	/// </summary>
	static ZTargeting Targeter() {
		var cam = World.Make("Camera", new Vector3(0, 3, -6));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		World.Add<InputMovePad>("Pad").behaviourControl = Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		var z = ZTargeting.use;
		z.reticle = new Texture2D(8, 8);
		z.blocksTarget = 1 << 9;
		z.indicator = World.Make("Indicator", Vector3.zero).transform;
		return z;
	}
	static TargetMarker Chimp(Vector3 pos) { return Char("Chimp", pos, CharacterType.Chimp).gameObject.AddComponent<TargetMarker>(); }

	[Fact]
	public void TargetButtonLocksTheBestCyclesAndShowsANewTypesInfoOnce() {
		World.New(); Ground();
		var z = Targeter();
		// Near is 3 units ahead of the player and far is at (2, 1.05, 4), so near is chosen first.
		var near = Chimp(new Vector3(0, 1.05f, 3));
		var far = Chimp(new Vector3(2, 1.05f, 4));
		var mc = World.Add<MenuControl>("Menus");
		mc.menuAudio = mc.gameObject.AddComponent<AudioSource>();
		var menu = World.Add<TargetMenu>("TargetMenu");
		menu.zTargeting = z;
		menu.questDisplay = World.Add<QuestDisplay>("Quests");
		menu.targetInfo = new TargetInfo[8];
		menu.targetInfo[(int)CharacterType.Chimp] = new TargetInfo { pages = new[] { "Chimps throw.", "They steal." } };
		mc.menus = new Menu[] { menu };
		World.Run(3);
		Assert.True(z.indicator.gameObject.activeSelf);
		Assert.Equal(near.GetIndicatorPosition(), z.indicator.position);
		// The first lock on a Chimp opens TargetMenu with its info and pauses the game, and the
		// indicator is hidden while locked.
		J18_ShootingTests.Press("Target");
		Assert.Same(near, z.curTarget);
		Assert.False(z.indicator.gameObject.activeSelf);
		Assert.Same(menu, mc.curMenu);
		Assert.False(GamePauser.isPlaying);
		World.Run(30);
		Assert.NotNull(GUI.Find("Chimps throw."));
		// Each screen click turns a page; a click on the last page closes the menu and resumes
		// play.
		World.Click(GUIBits.screenRect);
		World.Run(30);
		Assert.NotNull(GUI.Find("They steal."));
		World.Click(GUIBits.screenRect);
		Assert.Null(mc.curMenu);
		Assert.True(GamePauser.isPlaying);
		World.Run(2);
		Assert.Contains(GUI.drawn, d => d.image == z.reticle);
		// Later presses cycle to the next target without reopening the menu for a type already
		// shown.
		J18_ShootingTests.Press("Target");
		Assert.Same(far, z.curTarget);
		Assert.Null(mc.curMenu);
		J18_ShootingTests.Press("Target");
		Assert.Same(near, z.curTarget);
		Object.Destroy(far.gameObject);
		World.Run(2);
		// With far destroyed, this press ends targeting instead of cycling.
		J18_ShootingTests.Press("Target");
		Assert.False(z.isTargeting);
	}

	[Fact]
	public void AHeldLockThatFindsNothingForAStepDoesNotJumpToAnotherMarker() {
		World.New(); Ground();
		var z = Targeter();
		z.targetLayers = 1 << 8;
		var near = Chimp(new Vector3(0, 1.05f, 3));
		var far = Chimp(new Vector3(2, 1.05f, 4));
		near.gameObject.layer = far.gameObject.layer = 8;
		World.Run(3);
		J18_ShootingTests.Press("Target");
		// Holding the button for a frame after the press moves the lock to far.
		Input.SetButton("Target", true);
		World.Run(1);
		Assert.Same(far, z.curTarget);
		// For one frame both markers are out of reach at z 50. They then swap places, and the lock
		// must not land on near even though it now stands where far was.
		near.transform.position = far.transform.position = new Vector3(0, 1.05f, 50);
		World.Run(1);
		near.transform.position = new Vector3(2, 1.05f, 4);
		far.transform.position = new Vector3(0, 1.05f, 3);
		World.Run(1);
		Assert.NotSame(near, z.curTarget);
	}

	[Fact]
	public void ATargetMenuWithNoTargetingAssignedStaysClosed() {
		World.New();
		var mc = World.Add<MenuControl>("Menus");
		var menu = World.Add<TargetMenu>("TargetMenu");
		menu.questDisplay = World.Add<QuestDisplay>("Quests");
		mc.menus = new Menu[] { menu };
		World.Run(2);
		Assert.Null(mc.curMenu);
	}

	[Fact]
	public void SetupTotemMakesOneTargetAimedAtItsTopStandingPart() {
		World.New(); Ground();
		var z = Targeter();
		var totem = World.Add<TargetMarkerMultiPart>("Totem", new Vector3(0, 0, 5));
		var parts = new TargetMarker[3];
		var blocks = new ItemDestroyed[3];
		for(int i = 0; i < 3; i++) {
			// The parts stand at y 3, 2 and 1, top first. Each one holds a head marker with a
			// collider and an inactive block that has its own marker.
			var part = World.Make("Part", new Vector3(0, 3 - i, 5));
			part.transform.parent = totem.transform;
			parts[i] = World.Add<TargetMarker>("Head", part.transform.position);
			parts[i].transform.parent = part.transform;
			parts[i].gameObject.AddComponent<BoxCollider>();
			var block = World.Make("Block", part.transform.position);
			block.transform.parent = part.transform;
			block.SetActive(false);
			block.AddComponent<TargetMarker>();
			blocks[i] = block.AddComponent<ItemDestroyed>();
		}
		var setup = World.Add<SetupTotem>("Setup");
		setup.marker = totem;
		setup.DoThings();
		World.Run(3);
		Assert.Equal(1, z.targetCount);
		// There is one target, one unit above the top part at y 3. Setup destroys the top block,
		// turns off the lower heads' colliders and shows the lower blocks.
		Assert.Equal(new Vector3(0, 4, 5), totem.GetTargetPosition());
		Assert.True(blocks[0] == null);
		Assert.False(parts[1].collider.enabled);
		Assert.True(blocks[1].gameObject.activeSelf);
		Object.Destroy(parts[0].gameObject);
		World.Run(2);
		// Destroying the top head moves the target to above the next part and makes that part's
		// block active.
		Assert.Equal(new Vector3(0, 3, 5), totem.GetTargetPosition());
		Assert.True(blocks[1].isActive);
		Assert.False(blocks[2].isActive);
	}

	[Fact]
	public void IndicatorBonesSitOnTheGroundBelowOrAtItsHeightAndHoldWhilePaused() {
		World.New(); Ground();
		J11_PlayerMovementTests.Box(new Vector3(3, 0.5f, 0), new Vector3(2, 1, 2));
		var ti = World.Add<TargetIndicator>("Indicator", Vector3.up);
		// The null entry in bones is skipped.
		Transform a = World.Make("A", new Vector3(0, 3, 0)).transform, b = World.Make("B", new Vector3(3, 3, 0)).transform, c = World.Make("C", new Vector3(0, 3, 500)).transform;
		ti.bones = new[] { a, null, b, c };
		World.Run(1);
		// A sits 0.2 above the floor at y 0, b sits 0.2 above the box top at y 1, and c, far out
		// at z 500, takes the indicator's own height of 1.
		Assert.Equal(new[] { 0.2f, 1.2f, 1f }, new[] { a.position.y, b.position.y, c.position.y });
		GamePauser.Pause();
		a.position = Vector3.up * 3;
		World.Run(1);
		// While the game is paused, a moved bone is left where it was put.
		Assert.Equal(3f, a.position.y);
	}

	[Fact]
	public void TrackerKnowsTheNearestMarkerInItsTriggerAndForgetsLeftOrDestroyedOnes() {
		World.New(); Ground();
		var t = World.Add<TargetTracker>("Tracker", Vector3.up);
		var s = t.gameObject.AddComponent<SphereCollider>();
		s.isTrigger = true; s.radius = 3;
		// The kinematic body gives the trigger sphere, radius 3 at y 1, its trigger contacts.
		t.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var body = World.Add<TargetMarker>("Body", new Vector3(0, 1, 2));
		body.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var part = World.Make("Part", body.transform.position);
		part.transform.parent = body.transform;
		part.AddComponent<BoxCollider>();
		// Near is 1 unit from the tracker and body is 2 units away. Body's collider is on a child
		// part, so the marker must be found from that part.
		var near = World.Add<TargetMarker>("Near", new Vector3(1, 1, 0));
		near.gameObject.AddComponent<BoxCollider>();
		World.Run(2);
		Assert.Same(near, t.nearest);
		Object.Destroy(near.gameObject);
		World.Run(1);
		Assert.Same(body, t.nearest);
		body.transform.position = new Vector3(0, 1, 20);
		World.Run(2);
		// Moving body to z 20 takes it out of the 3-unit sphere, and no target is left.
		Assert.False(t.hasTarget);
	}
}
