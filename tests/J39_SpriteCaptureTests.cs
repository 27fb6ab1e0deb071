/*
 * Tests a sprite-based capture game: sprite templates, an avatar moved by a touch pad and throwing
 * items, monkeys that are spawned, captured and released, frame-by-frame sprite animation, and tap
 * targeting. The templates sit under shelf, which stays inactive, so they never run themselves.
 * SpriteManager receives them in a 20-slot array and creates live copies from them, as
 * CreateSprite does. Scene must follow World.New, because shelf is static and is rebuilt on each
 * call.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J39_SpriteCaptureTests {
	/// <summary>
	/// Static so that Prefab can parent to it; each Scene call replaces it.
	/// </summary>
	static GameObject shelf;
	static readonly string[] Facings = { "Up", "Down", "Left", "Right" };

	static SpriteObject Prefab(SpriteType type, Vector3 at, int frames = 4) {
		var go = World.Make(type.ToString(), at);
		go.transform.parent = shelf.transform;
		var so = go.AddComponent<SpriteObject>();
		so.spriteType = type;
		so.filter = go.AddComponent<MeshFilter>();
		// A quad of four vertices and two triangles; the tests read uv[3] to see which frame is
		// shown.
		so.filter.sharedMesh = new Mesh { vertices = new Vector3[4], uv = new Vector2[4], triangles = new[] { 0, 1, 2, 2, 1, 3 } };
		so.rend = go.AddComponent<MeshRenderer>();
		so.facingTransform = go.transform;
		var mat = new Material(Shader.Find("Sprite")) { mainTexture = new Texture2D(256, 256) };
		// Eight animations, Idle and Walk for each facing, all sharing one 256 × 256 material,
		// each 4 frames long at rate 10.
		so.animations = Facings.SelectMany(f => new[] { "Idle", "Walk" }.Select(a => new SpriteAnimation { name = a + f, material = mat, frameLength = frames, frameRate = 10 })).ToArray();
		go.AddComponent<CharacterController>();
		var bc = go.AddComponent<BehaviourControl>();
		var ko = go.AddComponent<KnockOut>();
		ko.behaviourControl = bc;
		so.actions = new Action[] { ko };
		return so;
	}
	static SpriteObject Item(SpriteType type) {
		var so = Prefab(type, new Vector3(0f, 0f, 50f));
		so.gameObject.AddComponent<Rigidbody>();
		var thrown = so.gameObject.AddComponent<ThrownItem>();
		thrown.behaviourControl = so.GetComponent<BehaviourControl>();
		// The thrown item becomes the only action on both the sprite and its behaviour control,
		// replacing the KnockOut that Prefab set.
		so.actions = thrown.behaviourControl.actions = new Action[] { thrown };
		return so;
	}
	static InteractControl Scene(params SpriteStack[] chuckables) {
		shelf = World.Make("Prefabs", Vector3.zero);
		shelf.SetActive(false);
		var cam = World.Add<Camera>("Main Camera", new Vector3(0f, 10f, -10f));
		cam.gameObject.tag = "MainCamera";
		cam.transform.LookAt(new Vector3(20f, 0f, 0f));
		// Templates go in at fixed slots 1, 2, 18 and 19; every other slot stays null.
		var sprites = new SpriteObject[20];
		sprites[1] = Prefab(SpriteType.CharacterMainFemale, new Vector3(20f, 0f, 0f));
		sprites[2] = Prefab(SpriteType.CharacterMonkeyChimp, Vector3.zero);
		sprites[18] = Item(SpriteType.ItemBanana);
		sprites[19] = Item(SpriteType.ItemRedBanana);
		var go = World.Make("Game", Vector3.zero);
		go.SetActive(false);
		go.AddComponent<SpriteManager>().spriteObjects = sprites;
		// Two chimps are spawned when the game starts, which every test relies on.
		go.AddComponent<MonkeySpawner>().awakeSpawns = new[] { new SpriteStack(SpriteType.CharacterMonkeyChimp, 2) };
		var ic = go.AddComponent<InteractControl>();
		ic.chuckables = chuckables;
		go.SetActive(true);
		World.Run(1);
		return ic;
	}
	static SpriteObject[] Sprites(SpriteType t) { return Object.FindObjectsOfType(typeof(SpriteObject)).Cast<SpriteObject>().Where(s => s.spriteType == t).ToArray(); }
	/// <summary>
	/// The counter is the Box on the top edge, 75 pixels in from the right; its text is the number
	/// of captured monkeys.
	/// </summary>
	static string Counter() { return GUI.drawn.Single(d => d.kind == "Box" && d.rect.x == Screen.width - 75 && d.rect.y == 0).text; }
	static void Hold(Vector2 gui, int frames) {
		// GUI y grows downward while mouse y grows upward, so y is flipped against Screen.height.
		Input.mousePosition = new Vector3(gui.x, Screen.height - gui.y, 0f);
		Input.SetMouseButton(0, true);
		World.Run(frames);
		Input.SetMouseButton(0, false);
		World.Run(1);
	}

	/// <summary>
	/// A touch at (90, 50) held for 10 frames walks the avatar right, past x 20.3, and turns it to
	/// face +x. Holding the throw point throws a flying banana. Another press straight away throws
	/// nothing because of the cooldown, while one after 50 frames adds a second banana.
	/// </summary>
	[Fact]
	public void AvatarFacesCameraWalksByPadAndThrowsBananasOnCooldown() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		var avatar = Sprites(SpriteType.CharacterMainFemale).Single();
		Assert.Equal(2, Sprites(SpriteType.CharacterMonkeyChimp).Length);
		Assert.Equal("IdleLeft", avatar.currentAnimationName);
		Input.SetTouches(new Touch(1, new Vector2(90f, 50f), TouchPhase.Began));
		World.Run(10);
		Input.SetTouches();
		World.Run(1);
		Assert.True(avatar.transform.position.x > 20.3f);
		Assert.Equal(1f, avatar.transform.forward.x, 3);
		Assert.Equal("IdleDown", avatar.currentAnimationName);
		Hold(new Vector2(1000f, 740f), 10);
		var banana = Sprites(SpriteType.ItemBanana).Single();
		Assert.True(banana.GetComponent<Rigidbody>().velocity.x > 1f);
		Assert.True(banana.GetComponent<ThrownItem>().isFlying);
		Hold(new Vector2(1000f, 740f), 1);
		Assert.Single(Sprites(SpriteType.ItemBanana));
		World.Run(50);
		Hold(new Vector2(1000f, 740f), 1);
		Assert.Equal(2, Sprites(SpriteType.ItemBanana).Length);
	}

	/// <summary>
	/// Pressing the point 50 pixels above the throw point swaps the item, so the next throw spawns
	/// only a red banana.
	/// </summary>
	[Fact]
	public void SwapChangesTheThrownItem() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5), new SpriteStack(SpriteType.ItemRedBanana, 5));
		Assert.NotNull(GUI.Find("ItemBanana"));
		Hold(new Vector2(1000f, 690f), 1);
		Assert.NotNull(GUI.Find("ItemRedBanana"));
		Hold(new Vector2(1000f, 740f), 1);
		Assert.Single(Sprites(SpriteType.ItemRedBanana));
		Assert.Empty(Sprites(SpriteType.ItemBanana));
	}

	[Fact]
	public void CapturedMonkeysAreCountedAndReleased() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		// Capture removes the monkeys from the scene; clicking the box just under the counter
		// releases all of them and resets the count to 0.
		foreach(var m in Sprites(SpriteType.CharacterMonkeyChimp)) InteractControl.Capture(m);
		World.Run(1);
		Assert.Empty(Sprites(SpriteType.CharacterMonkeyChimp));
		Assert.Equal("2", Counter());
		World.Click(new Rect(Screen.width - 75, 50, 75, 50));
		Assert.Equal(2, Sprites(SpriteType.CharacterMonkeyChimp).Length);
		Assert.Equal("0", Counter());
	}

	[Fact]
	public void LoopingSpriteAnimationShowsEveryFrameEachCycle() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		var avatar = Sprites(SpriteType.CharacterMainFemale).Single();
		avatar.Play("WalkUp");
		var shown = new System.Collections.Generic.List<int>();
		// uv[3].x times 4, rounded, gives the frame column; 0.5 maps to frame 2 of 4.
		for(int i = 0; i < 50; i++) { World.Run(1); shown.Add((int)System.Math.Round(avatar.filter.mesh.uv[3].x * 4f)); }
		Assert.Equal(new[] { 0, 1, 2, 3 }, shown.Distinct().OrderBy(f => f));
		// Frame 0 must be shown about as often as frame 1, within one sample, so wrapping from the
		// last frame back to the first takes no extra or missing time.
		Assert.InRange(shown.Count(f => f == 0), shown.Count(f => f == 1) - 1, shown.Count(f => f == 1) + 1);
		// Played again with false, the animation must have stopped within 30 frames.
		avatar.Play("WalkUp", false);
		World.Run(30);
		Assert.False(avatar.isPlaying);
	}

	[Fact]
	public void SlowingAnimationBelowZeroHoldsItsFrame() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		var avatar = Sprites(SpriteType.CharacterMainFemale).Single();
		avatar.Play("WalkUp");
		// Rate 10 minus 20 leaves a negative rate, and the shown frame must then hold.
		avatar.DecreaseFrameRate(20);
		Vector2 shown = avatar.filter.mesh.uv[3];
		// The run is wrapped in a task with a 5-second wait, so an animation loop that never ends
		// fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => World.Run(5)).Wait(5000));
		Assert.Equal(shown, avatar.filter.mesh.uv[3]);
	}

	[Fact]
	public void TapSelectsOnlyTargetableSpritesAndThrowAimsAtTarget() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		var chimp = Sprites(SpriteType.CharacterMonkeyChimp)[0];
		chimp.transform.position = new Vector3(4f, 0f, 2f);
		var avatar = Sprites(SpriteType.CharacterMainFemale).Single();
		var marker = World.Make("Marker", Vector3.zero);
		marker.transform.parent = shelf.transform;
		var thrower = World.Make("Thrower", Vector3.zero);
		var select = thrower.AddComponent<TargetSelect>();
		select.canTarget = new[] { SpriteType.CharacterMonkeyChimp };
		// -1 sets every bit of the mask, so every layer is tested and only canTarget decides what
		// can be selected.
		select.targetLayerMask = -1;
		select.castRadius = 0.1f;
		select.targetIndicator = marker;
		var cam = Camera.main;
		Input.SetTouches(new Touch(0, cam.WorldToScreenPoint(avatar.transform.position), TouchPhase.Ended));
		World.Run(1);
		// The tap hits the avatar, but it is not a chimp, so no target is chosen.
		Assert.False(select.hasTarget);
		Input.SetTouches(new Touch(0, cam.WorldToScreenPoint(chimp.transform.position), TouchPhase.Ended));
		World.Run(1);
		Assert.True(select.hasTarget);
		// Selecting places a "(Clone)" copy of the marker template exactly on the chimp.
		Assert.Equal(chimp.transform.position, Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Single(t => t.name == "Marker(Clone)").position);
		var throw_ = thrower.AddComponent<ThrowBanana>();
		throw_.behaviourControl = thrower.AddComponent<BehaviourControl>();
		throw_.targetSelect = select;
		var banana = SpriteManager.CreateSprite(SpriteType.ItemBanana);
		throw_.ThrowIt(banana.GetComponent<BehaviourControl>());
		Vector3 v = banana.GetComponent<Rigidbody>().velocity;
		// The thrower stands at the origin and the chimp at (4, 0, 2), so the banana's velocity
		// must point within 1° of that offset.
		Assert.True(Vector3.Angle(v, new Vector3(4f, 0f, 2f)) < 1f, v.ToString());
		Input.SetTouches(new Touch(0, new Vector2(1f, 1f), TouchPhase.Ended));
		World.Run(2);
		// A tap on empty screen at (1, 1) clears the target and removes the marker copy.
		Assert.False(select.hasTarget);
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>(), t => t.name == "Marker(Clone)");
	}

	// Spawned monkeys land at separate random spots on the ground inside the spawner's bounds.
	[Fact]
	public void SpawnerScattersMonkeysInsideItsBounds() {
		World.New();
		Scene(new SpriteStack(SpriteType.ItemBanana, 5));
		var at = Sprites(SpriteType.CharacterMonkeyChimp).Select(s => s.transform.position).ToArray();
		// The bounds checked are 4 units either side of the origin on x and z, with both chimps at
		// y 0.
		Assert.All(at, p => Assert.True(p.y == 0f && System.Math.Abs(p.x) <= 4f && System.Math.Abs(p.z) <= 4f, p.ToString()));
		Assert.NotEqual(at[0], at[1]);
	}
}
