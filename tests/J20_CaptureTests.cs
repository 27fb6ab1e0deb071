/*
 * Checks capturing knocked-out characters into cages: the player's Interact capture, a character
 * caging itself, an AutoCatch follower fetching downed targets, and CaptureList's per-type counts.
 * Catcher gives the player a trigger sphere of radius 2 that sets who is in reach, a Capture
 * action allowed to take chimps, a cage template and an empty inventory. Chimp makes a chimp that
 * only Main hits can knock out. Interact goes through the J18 Press helper.
 */
using UnityEngine;
using Xunit;
using static J18_ShootingTests;
using static J19_HealthKnockOutTests;

public class J20_CaptureTests {
	/// <summary>
	/// The cage is an inactive template from Prefab.
	/// </summary>
	static GameObject Cage() { return Prefab("Cage").AddComponent<CaptureCage>().gameObject; }
	static Capture Catcher() {
		var bc = Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		var trig = bc.gameObject.AddComponent<SphereCollider>();
		trig.isTrigger = true;
		trig.radius = 2f;
		var cap = Act<Capture>(bc);
		cap.canCapture = new[] { CharacterType.Chimp };
		cap.cage = Cage();
		cap.audioSource = bc.gameObject.AddComponent<AudioSource>();
		Act<InputContext>(bc);
		// An empty inventory, so the Monkey count starts at 0.
		World.Add<Inventory>("Inventory").startingItems = new StoreObject[0];
		return cap;
	}
	static KnockOut Chimp(Vector3 pos) { return KO(Char("Chimp", pos, CharacterType.Chimp), new KnockOutItem { characterType = CharacterType.Main }); }

	[Fact]
	public void InteractOnAKnockedOutChimpCagesItAndCountsIt() {
		World.New(); Ground();
		var cap = Catcher();
		var ko = Chimp(new Vector3(0, 1.05f, 2f));
		World.Run(2);
		// The chimp is still standing, so Interact does not start a capture.
		Press("Interact");
		Assert.Equal(CharacterState.Idle, cap.behaviourControl.state);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		World.Run(5);
		Press("Interact");
		Assert.Equal(CharacterState.Capture, cap.behaviourControl.state);
		// 100 frames later the chimp is gone, the player is idle, and one Monkey item and one cage
		// entry are recorded; the cage itself is gone 60 frames after that.
		World.Run(100);
		Assert.True(ko == null);
		Assert.Equal(CharacterState.Idle, cap.behaviourControl.state);
		Assert.Equal(1, Inventory.GetAmount(ItemType.Monkey));
		Assert.Equal(1, Capture.playerCapture.captureList.cages[0].count);
		Assert.NotNull(Object.FindObjectOfType(typeof(CaptureCage)));
		World.Run(60);
		Assert.Null(Object.FindObjectOfType(typeof(CaptureCage)));
	}

	[Fact]
	public void AChimpWalkingInAsTheCaptureEndsIsNotCountedUncaged() {
		World.New(); Ground();
		var cap = Catcher();
		var ko = Chimp(new Vector3(0, 1.05f, 2f));
		var other = Chimp(new Vector3(20, 1.05f, 0));
		World.Run(2);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		World.Run(2);
		// The press is done by hand so the capture-start frame can be timed.
		Input.SetButton("Interact", true);
		World.Run(1);
		Input.SetButton("Interact", false);
		// The loop stops at the last frame before the next 0.02 step would pass the end of the
		// capture animation.
		float end = GamePauser.time + cap.captureAnimLength;
		while(GamePauser.time + 0.02f <= end) World.Run(1);
		// A standing chimp moves into reach, 1.5 units to the side, right as the capture finishes;
		// it must not be caged or counted, leaving a single cage entry.
		other.transform.position = new Vector3(-1.5f, 1.05f, 0);
		World.Run(1);
		Assert.NotEqual(CharacterState.Capture, cap.behaviourControl.state);
		Assert.True(ko == null);
		Assert.Equal(1, Inventory.GetAmount(ItemType.Monkey));
		Assert.Single(cap.captureList.cages);
	}

	[Fact]
	public void ASecondDownedChimpWalkingInDuringTheCaptureLeavesTheTargetToBeCaged() {
		World.New(); Ground();
		var cap = Catcher();
		var ko = Chimp(new Vector3(0, 1.05f, 2f));
		var other = Chimp(new Vector3(20, 1.05f, 0));
		World.Run(2);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		Hit(other.behaviourControl, CharacterType.Main, 200);
		World.Run(2);
		Press("Interact");
		// A second downed chimp enters reach after the press; the original target is still the one
		// caged.
		other.transform.position = new Vector3(-1.5f, 1.05f, 0);
		World.Run(60);
		Assert.True(ko == null);
		Assert.False(other == null);
	}

	[Fact]
	public void ACharacterKnockedOutCagesItselfOnceAndDropsLoot() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		World.Add<Inventory>("Inventory").startingItems = new StoreObject[0];
		var loot = Prefab("Loot");
		// Drop class "Monkey" drops the loot prefab with a 100 percent chance.
		World.Add<DropClassHolder>("Drops").dropClasses = new[] { new DropClassHolder.DropClass { name = "Monkey", drops = new[] { new RandomDrop { prctChance = 100, items = new[] { loot } } } } };
		var ko = Chimp(new Vector3(0, 1.05f, 0));
		var self = Act<CaptureSelf>(ko.behaviourControl);
		self.knockOut = ko;
		self.cage = Cage();
		self.dropItem = Act<DropItem>(ko.behaviourControl);
		self.dropItem.dropClass = "Monkey";
		World.Run(2);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		World.Run(3);
		Assert.True(ko == null);
		Assert.Equal(1, Inventory.GetAmount(ItemType.Monkey));
		Assert.Single(GameObject.FindObjectsOfType(typeof(CaptureCage)));
		// Unity names instantiated copies with "(Clone)", so this finds the dropped loot.
		Assert.Contains(Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Loot(Clone)");
	}

	[Fact]
	public void AutoCatcherChasesOnlyADownedTargetTakesItThenReturnsToRest() {
		World.New(); Ground();
		Char("Player", new Vector3(50, 1.05f, 50), CharacterType.Main, true);
		var ko = Chimp(new Vector3(0, 1.05f, 6));
		var ac = Act<AutoCatch>(Char("Catcher", Vector3.up, CharacterType.Main));
		ac.restPoint = World.Make("Rest", new Vector3(-3, 1, 0)).transform;
		// The null entry in targets sits before the chimp; the chimp is still caught.
		ac.targets = new[] { null, ko };
		// While its target stands, the catcher only goes to rest within 0.1.
		World.Run(100);
		Assert.True(Vector3.Distance(ac.restPoint.position, ac.transform.position) < 0.1f);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		// The loop ends early once the chimp is destroyed, since a destroyed Unity object converts
		// to false.
		for(int i = 0; i < 150 && ko; i++) World.Run(1);
		Assert.True(ko == null);
		Vector3 at = ac.transform.position;
		World.Run(45);
		// After taking the chimp the catcher stays still for 45 frames, then is back at rest
		// within 150 more.
		Assert.Equal(at, ac.transform.position);
		World.Run(150);
		Assert.True(Vector3.Distance(ac.restPoint.position, ac.transform.position) < 0.1f);
	}

	// With no ZTargeting in the scene a knock-out still goes through: the chimp is thrown, then caught.
	[Fact]
	public void AKnockOutWithoutTargetingThrowsTheChimpForTheAutoCatcher() {
		World.New(); Ground();
		var ko = KO(Char("Chimp", new Vector3(0, 1.05f, 6), CharacterType.Chimp), new KnockOutItem { characterType = CharacterType.Main, throwUp = 5 });
		Act<AutoCatch>(Char("Catcher", Vector3.up, CharacterType.Main)).targets = new[] { ko };
		World.Run(2);
		Hit(ko.behaviourControl, CharacterType.Main, 200);
		// The state changes to falling at once, on the same frame as the hit.
		Assert.Equal(CharacterState.KnockOutFall, ko.behaviourControl.state);
		for(int i = 0; i < 150 && ko; i++) World.Run(1);
		Assert.True(ko == null);
	}

	[Fact]
	public void CapturesAreCountedPerCharacterType() {
		var list = new CaptureList();
		// Chimp, Gorilla, Chimp give two entries in first-seen order with counts 2 and 1.
		foreach(var t in new[] { CharacterType.Chimp, CharacterType.Gorilla, CharacterType.Chimp }) list.TrackCapture(t);
		Assert.Equal(new[] { 2, 1 }, System.Array.ConvertAll(list.cages, m => m.count));
		Assert.Equal(CharacterType.Gorilla, list.cages[1].characterType);
	}
}
