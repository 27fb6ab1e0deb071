/*
 * Builds shooting scenes from hand-made prefabs and checks that an item or attack button spends
 * inventory, spawns the matching ammo and hurts only the characters that ammo is listed against.
 * Prefab parks a template under an inactive holder. AmmoPrefab fills in the ammo's fields. Shooter
 * gives the player a ShootBanana action whose ammo array is indexed by ammo type. Items sets the
 * starting inventory. The J20 and J21 tests reuse these helpers, and every test here starts with
 * World.New and Ground and runs two frames before any input.
 */
using UnityEngine;
using Xunit;
using static J19_HealthKnockOutTests;

public class J18_ShootingTests {
	/// <summary>
	/// A new "Prefabs" holder is made on each call and switched off, so the returned object keeps
	/// its own active flag but is inactive in the hierarchy.
	/// </summary>
	internal static GameObject Prefab(string name) {
		var holder = World.Make("Prefabs", Vector3.zero);
		holder.SetActive(false);
		var go = World.Make(name, Vector3.zero);
		go.transform.parent = holder.transform;
		return go;
	}
	/// <summary>
	/// With blast left at 0 the ammo has no explosion radius; the ammo object doubles as its own
	/// rotater and renderer, and the splat particles live on a child with looping off.
	/// </summary>
	internal static T AmmoPrefab<T>(AmmoType type, FireType fire, float blast = 0f) where T : Ammo {
		var a = Prefab(type.ToString()).AddComponent<T>();
		a.ammoType = type; a.fireType = fire; a.explosionRadius = blast;
		a.audioSource = a.gameObject.AddComponent<AudioSource>();
		a.audioSource.clip = new AudioClip();
		var splat = World.Make("Splat", Vector3.zero);
		splat.transform.parent = a.transform;
		a.splatParticles = splat.AddComponent<ParticleSystem>();
		a.splatParticles.loop = false;
		a.bananaRotater = a.transform;
		a.bananaRenderer = a.gameObject.AddComponent<MeshRenderer>();
		return a;
	}
	/// <summary>
	/// The local offset is turned into a world position before parenting, and Unity keeps world
	/// position on reparenting, so the point ends up at that offset from the parent.
	/// </summary>
	internal static Transform Point(Transform parent, Vector3 local) {
		var t = World.Make("Point", parent.TransformPoint(local)).transform;
		t.parent = parent;
		return t;
	}
	// The player with a fruit cannon, item buttons and an inventory holding the given items.
	internal static InputItemButtons Shooter(params Ammo[] ammo) {
		// The ground's top is at y 0, so the player starts standing at y 1.05.
		var bc = Char("Player", new Vector3(0, 1.05f, 0), CharacterType.Main, true);
		var sb = Act<ShootBanana>(bc);
		// Firing and throwing share one point, 0.6 ahead of and 0.5 above the player's centre.
		sb.firePoint = sb.throwPoint = Point(bc.transform, new Vector3(0, 0.5f, 0.6f));
		sb.shootAudioSource = sb.throwAudioSource = bc.gameObject.AddComponent<AudioSource>();
		// Nine slots indexed by (int)ammoType; types not passed in stay null, which the empty-slot
		// test relies on.
		sb.ammo = new GameObject[9];
		foreach(Ammo a in ammo) sb.ammo[(int)a.ammoType] = a.gameObject;
		// The object is kept inactive until behaviourControl and both buttons are assigned, so its
		// Awake and OnEnable see them filled in.
		var go = World.Make("ItemButtons", Vector3.zero);
		go.SetActive(false);
		var ib = go.AddComponent<InputItemButtons>();
		ib.behaviourControl = bc;
		ib.itemButtons = new[] { new FloatingRect(), new FloatingRect() };
		ib.itemButtons[0].rect.x = 200; ib.itemButtons[1].rect.x = 300;
		go.SetActive(true);
		return ib;
	}
	internal static Inventory Items(params StoreObject[] items) {
		var inv = World.Add<Inventory>("Inventory");
		inv.startingItems = items;
		return inv;
	}
	/// <summary>
	/// One call is a full press and release, two frames long.
	/// </summary>
	internal static void Press(string button) {
		Input.SetButton(button, true); World.Run(1);
		Input.SetButton(button, false); World.Run(1);
	}
	static KnockOut Target(Vector3 pos, AmmoType hurtBy) {
		// The chimp can only be hurt by the given ammo type.
		return KO(Char("Chimp", pos, CharacterType.Chimp), new KnockOutItem { ammoType = hurtBy });
	}

	[Fact]
	public void ItemButtonFiresABananaThatWarnsHitsAndSplats() {
		World.New(); Ground();
		var ammo = AmmoPrefab<Ammo>(AmmoType.Banana, FireType.CannonRanged);
		var ib = Shooter(ammo);
		Items(new StoreObject(ItemType.Banana, 10));
		// The target stands 6 units straight ahead of the fire point's direction.
		var ko = Target(new Vector3(0, 1.05f, 6), AmmoType.Banana);
		var warn = ko.gameObject.AddComponent<BulletApproachTrigger>();
		World.Run(2);
		InputItemButtons.SetButtonItem(0, ItemType.Banana);
		Press("Item Button 1");
		// One banana spent: 10 becomes 9.
		Assert.Equal(9, Inventory.GetAmount(ItemType.Banana));
		Assert.True(warn.isActive);
		World.Run(25);
		// One banana hit costs 10 health, 100 to 90.
		Assert.Equal(90, ko.health);
		var shot = (Ammo)Object.FindObjectOfType(typeof(Ammo));
		Assert.False(shot.bananaRenderer.enabled);
		// The shot stops between z 5 and 5.6, just short of the target at 6.
		Assert.InRange(shot.transform.position.z, 5f, 5.6f);
		World.Run(5);
		Assert.True(shot.splatParticles.isPlaying);
		Assert.Equal(1, shot.audioSource.oneShotCount);
		World.Run(60);
		// Unity's overloaded == makes a destroyed object equal null, so this checks that the shot
		// was destroyed.
		Assert.True(shot == null);
		Assert.False(warn.isActive);
	}

	[Fact]
	public void CloseAttackButtonBlastsOnlyWhatIsNearAndWaitsItsRate() {
		World.New(); Ground();
		var ib = Shooter(AmmoPrefab<Ammo>(AmmoType.CloseBanana, FireType.CannonClose, 1f));
		// The near target is 1.6 ahead; the far one is 4 units off to the side. The shooter also
		// gets a KnockOut hurt by close bananas.
		var near = Target(new Vector3(0, 1.05f, 1.6f), AmmoType.CloseBanana);
		var far = Target(new Vector3(4, 1.05f, 1.6f), AmmoType.CloseBanana);
		var self = KO(ib.behaviourControl, new KnockOutItem { ammoType = AmmoType.CloseBanana });
		// The inventory is empty, so the close attack needs no items.
		Items();
		World.Run(2);
		Press("Close Attack");
		Press("Close Attack");
		// Two back-to-back presses give a single hit of 10, so the second press fell inside the
		// rate wait; after 25 more frames a third press lands and takes 90 to 80, while the
		// shooter stays at 100.
		Assert.Equal(90, near.health);
		Assert.Equal(100, far.health);
		Assert.Equal(100, self.health);
		World.Run(25);
		Press("Close Attack");
		Assert.Equal(80, near.health);
	}

	[Fact]
	public void ThrownFlashBombDropsFlashesAndBlastsOnItsFuse() {
		World.New(); Ground();
		var bomb = AmmoPrefab<AmmoFlashBomb>(AmmoType.Bomb, FireType.Throw, 2f);
		// Blast radius 2 with a 1.5 fuse; the far target 5 units to the side is outside the blast.
		bomb.fuseLength = 1.5f;
		var ib = Shooter(bomb);
		Items(new StoreObject(ItemType.Bomb, 3));
		var near = Target(new Vector3(0, 1.05f, 6), AmmoType.Bomb);
		var far = Target(new Vector3(5, 1.05f, 6), AmmoType.Bomb);
		World.Run(2);
		InputItemButtons.SetButtonItem(1, ItemType.Bomb);
		Press("Item Button 2");
		World.Run(40);
		var thrown = (AmmoFlashBomb)Object.FindObjectOfType(typeof(AmmoFlashBomb));
		// After 40 frames the bomb lies on the ground at y 0.05 and has not yet hurt anyone, and
		// it shows the flashing material.
		Assert.Equal(0.05f, thrown.transform.position.y, 2);
		Assert.Equal(100, near.health);
		Assert.Contains(thrown.bananaRenderer.sharedMaterials, m => m.name == "Custom/AditiveTint");
		World.Run(40);
		Assert.Equal(90, near.health);
		Assert.Equal(100, far.health);
		// Only one bomb was spent: 3 becomes 2.
		Assert.Equal(2, Inventory.GetAmount(ItemType.Bomb));
	}

	[Fact]
	public void ItemButtonWithEmptyAmmoSlotRefusesTheUse() {
		World.New(); Ground();
		// No ammo at all, so every slot is null and the watermelon use must be refused, leaving 5
		// and spawning nothing.
		Shooter();
		Items(new StoreObject(ItemType.Watermelon, 5));
		World.Run(2);
		InputItemButtons.SetButtonItem(0, ItemType.Watermelon);
		Press("Item Button 1");
		Assert.Equal(5, Inventory.GetAmount(ItemType.Watermelon));
		Assert.Null(Object.FindObjectOfType(typeof(Ammo)));
	}
}
