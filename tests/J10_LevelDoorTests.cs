/*
 * Exercises level loading and door codes. Application.levelBuilder is called with a level's name
 * when it loads and creates that level's objects. SetDoorCode before LoadLevel records the door,
 * and on arrival SceneLoaded fires the CheckDoor responses; the one whose code matches sets and
 * applies the respawn point. Also covers the game-over buttons and per-profile saves of percent
 * and door level.
 */
using UnityEngine;
using Xunit;

public class J10_LevelDoorTests {
	static T Add<T>(string name, Vector3 pos = default) where T : Component { return World.Add<T>(name, pos); }

	// Leaving A through the east door lands the kept player at B's east respawn point.
	[Fact]
	public void DoorCodeCarriesPlayerToNextLevelsDoor() {
		World.New();
		Application.levelBuilder = level => {
			// Only level B gets objects: a spawn turned 90 degrees, a west check with a different
			// code, and an east check whose marker code matches.
			if(level != "B") return;
			var east = Add<RespawnMarker>("EastSpawn", new Vector3(5, 0, 5));
			east.transform.rotation = Quaternion.Euler(0, 90, 0);
			var set = Add<SetRespawnPoint>("Set"); set.respawnPoint = east;
			var rp = Add<RespawnPlayer>("Rp"); rp.setRotation = true;
			var west = Add<CheckDoor>("West"); west.doorCode = "west"; west.responses = new Response[] { Add<SetRespawnPoint>("SW") };
			var check = Add<CheckDoor>("East"); check.doorMarker = Add<DoorMarker>("EastDoor"); check.doorMarker.doorCode = "east";
			check.responses = new Response[] { set, rp };
			var sl = Add<SceneLoaded>("Loaded"); sl.responses = new Response[] { west, check };
		};
		var player = Add<PlayerMarker>("Player"); player.gameObject.AddComponent<DontDestroy>();
		var scenery = World.Make("Tree", Vector3.zero);
		var door = Add<DoorMarker>("Door"); door.doorCode = "east";
		var t = Add<Trigger>("Exit");
		var code = Add<SetDoorCode>("Code"); code.doorMarker = door;
		var load = Add<LoadLevel>("Load"); load.levelName = "B";
		t.responses = new Response[] { code, load };
		World.Run(1);
		t.Activate();
		// Loading is in progress right after Activate and done after one frame. The scenery is
		// gone and the player with DontDestroy is kept.
		Assert.True(LoadingScreen.isLoading);
		World.Run(1);
		Assert.Equal("B", Application.loadedLevelName);
		Assert.True(scenery == null); Assert.True(player != null);
		Assert.False(LoadingScreen.isLoading);
		// Two more frames place the player at the east spawn with its yaw. The door code is saved
		// under the profile name plus DoorCode.
		World.Run(2);
		Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
		Assert.Equal(90f, player.transform.eulerAngles.y, 2);
		Assert.Same(GameObject.Find("EastSpawn").GetComponent<RespawnMarker>(), RespawnMarker.curMarker);
		Assert.Equal("east", PlayerPrefs.GetString(GameSaver.profileName + "DoorCode"));
	}

	[Fact]
	public void LoadRulesAndDoorMismatch() {
		World.New();
		int builds = 0;
		Application.levelBuilder = level => builds++;
		var load = Add<LoadLevel>("Load"); load.levelName = "A";
		load.Activate(); World.Run(1);
		Assert.Equal(1, builds);
		// Loading A while A is loaded does not build it again. The additive load builds Extra,
		// keeps A as the loaded level and leaves Keep alone.
		load.Activate(); World.Run(1);
		Assert.Equal(1, builds);
		var keep = World.Make("Keep", Vector3.zero);
		var add = Add<LoadLevel>("Add"); add.levelName = "Extra"; add.loadType = LoadType.Additive;
		add.Activate(); World.Run(1);
		Assert.Equal(2, builds); Assert.Equal("A", Application.loadedLevelName); Assert.True(keep != null);
		DoorMarker.currentDoorCode = "north";
		// The codes differ: with activateIfIsDoor false the mismatch activates the response, and
		// with it true it does not.
		var wrong = Add<CheckDoor>("Wrong"); wrong.doorCode = "south"; wrong.activateIfIsDoor = false;
		var a = Add<ActivateGameObject>("A"); wrong.responses = new Response[] { a };
		wrong.Activate();
		Assert.True(a.isActive);
		a.Deactivate(); wrong.activateIfIsDoor = true; wrong.Deactivate(); wrong.Activate();
		Assert.False(a.isActive);
	}

	// The async load types load their level as the plain ones do.
	[Fact]
	public void AsyncLoadTypesLoadTheirLevel() {
		World.New();
		int builds = 0;
		Application.levelBuilder = level => builds++;
		var load = Add<LoadLevel>("Load"); load.levelName = "A"; load.loadType = LoadType.Async;
		load.Activate(); World.Run(1);
		Assert.Equal("A", Application.loadedLevelName);
		var add = Add<LoadLevel>("Add"); add.levelName = "Extra"; add.loadType = LoadType.AdditiveAsync;
		add.Activate(); World.Run(1);
		Assert.Equal(2, builds); Assert.Equal("A", Application.loadedLevelName);
	}

	[Fact]
	public void GameOverButtonsLoadMenuAndOpenLinks() {
		World.New();
		var go = Add<GameOver>("GameOver");
		// Only the first link has a rect and a destination, and clicking it opens that
		// destination. The main menu button loads ProfileSelect and removes the GameOver object.
		go.mainMenuButton.rect = new Rect(100, 100, 80, 40);
		go.linkButtonRects = new[] { new FloatingRect { rect = new Rect(300, 100, 80, 40) }, new FloatingRect() };
		go.linkDestinations = new[] { "http://example.org/more", "" };
		go.textParts = new[] { "Game Over" }; go.textRects = new[] { new FloatingRect() };
		World.Run(1);
		Assert.NotNull(GUI.Find("Game Over"));
		World.Click(go.linkButtonRects[0].GetRect());
		Assert.Equal("http://example.org/more", Application.lastOpenedURL);
		World.Click(go.mainMenuButton.GetRect());
		Assert.Equal("ProfileSelect", Application.loadedLevelName);
		Assert.True(go == null);
	}

	// Percent adds up per profile; a special door save is where that profile resumes.
	[Fact]
	public void PercentAndDoorSavesPerProfile() {
		World.New();
		var p = Add<ArbitraryPercent>("P"); p.value = 5;
		var ds = Add<SetDoorLevelSave>("DS"); ds.doorCode = "cave"; ds.levelIndex = -3;
		World.Run(1);
		// Two activations of value 5 give 10 for Game0, even with a Deactivate between them; the
		// -3 level index is stored as 0.
		p.Activate(); p.Deactivate(); p.Activate(); ds.Activate();
		Assert.Equal(10, GameSaver.GetPercentValue("Game0"));
		Assert.Equal(0, PlayerPrefs.GetInt("Game0DoorLevel", -1));
		Assert.True(GameSaver.HasSaveGame("Game0")); Assert.False(GameSaver.HasSaveGame("Game1"));
		// Setting profileName loads that profile's door code: blank for Game1, which has no save,
		// and cave again for Game0.
		DoorMarker.currentDoorCode = "";
		GameSaver.profileName = "Game1";
		Assert.Equal("", DoorMarker.currentDoorCode);
		GameSaver.profileName = "Game0";
		Assert.Equal("cave", DoorMarker.currentDoorCode);
	}
}
