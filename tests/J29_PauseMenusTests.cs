/*
 * Drives the pause menus through MenuControl. An input button opens the options menu, which pauses
 * the game, plays menu audio and draws tabs for its option screens plus a button that switches to
 * the GUI scaler. The menu closes on the same button or on Exit. Invert toggles write to
 * DragCamera and to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class J29_PauseMenusTests {
	static MenuControl control;
	static OptionsMenu options;
	static GUIScaler scaler;

	// Pause menus on a 960x640 screen: the "Options" input button opens the options menu.
	static void Scene() {
		Screen.width = 960; Screen.height = 640;
		var skin = new GUISkin();
		foreach(string n in new[] { "On", "Off", "Tab", "Hilite", "Bkg", "Exit" }) skin.AddStyle(n);
		World.Add<GUISkinSetter>("GUI").skin = skin;
		var menus = World.Make("Menus", Vector3.zero);
		control = menus.AddComponent<MenuControl>();
		control.menuAudio = menus.AddComponent<AudioSource>();
		// A 60-second clip, so the menu audio is still playing when the tests check it.
		control.menuAudio.clip = new AudioClip { length = 60f };
		options = World.Add<OptionsMenu>("Options");
		scaler = World.Add<GUIScaler>("Scaler");
		scaler.optionsMenu = options;
		options.exitStyleName = "Exit"; options.bkgStyleName = "Bkg"; options.highlightStyleName = "Hilite";
		options.invertOnStyleName = "On"; options.invertOffStyleName = "Off";
		options.invertYRect = new Rect(200, 150, 40, 40);
		options.invertXRect = new Rect(300, 150, 40, 40);
		// The invert toggles live on this Controls screen, which is open first and drawn
		// highlighted.
		options.invertScreen = new OptionScreen { button = new Rect(100, 250, 80, 30), buttonTitle = "Controls", buttonStyleName = "Tab" };
		options.optionScreens = new[] { new OptionScreen { button = new Rect(10, 250, 80, 30), buttonTitle = "Help", buttonStyleName = "Tab",
			textBoxes = new[] { new LabelBox { text = "How to play", rect = new Rect(20, 120, 300, 100) } },
			linkButtons = new[] { new LinkButton { buttonTitle = "Site", webAddress = "http://example.invalid/help", button = new Rect(350, 120, 100, 40) } } } };
		// A menu button that switches MenuControl to another menu while staying paused.
		options.menuButtons = new[] { new MenuButton { menu = scaler, buttonTitle = "Scale", button = new Rect(380, 250, 80, 30) } };
		control.menus = new Menu[] { options };
		control.buttons = new[] { "Options" };
		World.Run(1);
	}
	static GUI.Drawn Text(string text) { return GUI.drawn.Find(d => d.text == text); }
	static GUI.Drawn Styled(string style) { return GUI.drawn.Find(d => d.style == style && d.kind == "Button"); }
	/// <summary>
	/// Holds the button for one frame and releases it for one, so MenuControl sees a single press
	/// and the next Press starts from up.
	/// </summary>
	static void Press(string button) {
		Input.SetButton(button, true);
		World.Run(1);
		Input.SetButton(button, false);
		World.Run(1);
	}

	[Fact]
	public void OptionsButtonPausesTogglesInvertSwitchesTabsAndCloses() {
		World.New();
		Scene();
		Press("Options");
		Assert.Same(options, control.curMenu);
		Assert.False(GamePauser.isPlaying);
		Assert.True(control.menuAudio.isPlaying);
		Assert.True(MenuControl.MenuIsActive("options"));
		Assert.Equal("Hilite", Text("Controls").style);
		// Invert Y starts off, so its toggle is drawn with the Off style; clicking it turns invert
		// Y on and leaves X alone.
		World.Click(Styled("Off").rect);
		Assert.True(DragCamera.invertY);
		Assert.False(DragCamera.invertX);
		Assert.Equal(1, PlayerPrefs.GetInt("Game0InvertY"));
		// With a default of -1, reading 0 shows that the X setting was saved, under the Game0
		// profile prefix.
		Assert.Equal(0, PlayerPrefs.GetInt("Game0InvertX", -1));
		World.Click(Text("Help").rect);
		Assert.Equal("Hilite", Text("Help").style);
		Assert.NotNull(Text("How to play"));
		// Switching to Help hides the invert toggles, so the now On-styled Y toggle is no longer
		// drawn.
		Assert.Null(Styled("On"));
		World.Click(Text("Site").rect);
		Assert.Equal("http://example.invalid/help", Application.lastOpenedURL);
		Press("Options");
		Assert.Null(control.curMenu);
		Assert.True(GamePauser.isPlaying);
		Assert.False(control.menuAudio.isPlaying);
		Assert.Null(Text("Help"));
	}

	[Fact]
	public void SwitchingToScalerStaysPausedAndExitResumesAndLoadsKillEverything() {
		World.New();
		Scene();
		Press("Options");
		World.Click(Text("Scale").rect);
		Assert.Same(scaler, control.curMenu);
		Assert.False(GamePauser.isPlaying);
		Assert.NotNull(Text("Set Interface Scale"));
		World.Click(Text("Accept").rect);
		Assert.Same(options, control.curMenu);
		Assert.False(GamePauser.isPlaying);
		World.Click(Text("Exit").rect);
		Assert.True(GamePauser.isPlaying);
		Assert.Equal("KillEverything", Application.loadedLevelName);
	}
}
