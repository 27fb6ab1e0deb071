/*
 * Drives the title screen's ProfileSelect. A tap past the splash, a one-time EULA, three save
 * slots, the GUI scaler and the tutorial choice lead a new player into OpeningSequence. A saved
 * slot loads CharacterLoad with its stored scale, items and quests, and can be deleted behind a
 * yes/no check. Per-profile settings go to PlayerPrefs under the slot's Game0..Game2 name, and the
 * helpers find drawn controls by text or style.
 */
using UnityEngine;
using Xunit;

public class J31_TitleScreenTests {
	// The title screen as wired in the editor, on a 960x640 screen (twice the 480x320 design screen).
	static ProfileSelect Title() {
		Screen.width = 960; Screen.height = 640;
		var skin = new GUISkin();
		foreach(string n in new[] { "BanonkeyTitle", "DeleteProfileButton", "ProfileTitle", "Blank", "DeleteScreen", "YesButton", "NoButton", "BlankButton", "Tut" }) skin.AddStyle(n);
		skin.GetStyle("ProfileTitle").fontSize = 10;
		var go = World.Make("Title", Vector3.zero);
		var eula = go.AddComponent<OneTimeEULA>();
		eula.eulas = new[] { new TextAsset("Terms") };
		eula.labelRects = new[] { new Rect(0, 0, 400, 200) };
		eula.scrollRect = new Rect(20, 20, 440, 220);
		eula.exitButton = new Rect(40, 260, 150, 40);
		eula.acceptButton = new Rect(290, 260, 150, 40);
		var scaler = go.AddComponent<GUIScaler>();
		scaler.plusStyle = new GUIStyle { name = "Plus" };
		var ps = go.AddComponent<ProfileSelect>();
		ps.skin = skin; ps.eula = eula; ps.guiScaler = scaler;
		// The layout is designed at 480x320 and scaled to fit, so on 960x640 rects and fonts are
		// doubled.
		ps.containmentRect = new FloatingRect { rect = new Rect(0, 0, 480, 320), scaleToFit = true, centerHorizontal = true, centerVertical = true };
		ps.profileRects = new[] { new Rect(30, 60, 120, 120), new Rect(180, 60, 120, 120), new Rect(330, 60, 120, 120) };
		ps.profileStyles = new GUIStyle[3];
		for(int i = 0; i < 3; i++) ps.profileStyles[i] = new GUIStyle { name = "Slot" + i, fontSize = 20 };
		ps.profileTitleHeight = 30;
		ps.totalPercentValue = 3;
		ps.goToDeleteRect = new Rect(180, 250, 120, 40);
		ps.deleteSelectTitleStyleName = ps.tutorialOptMessStyleName = ps.tutorialSkipStyleName = ps.tutorialWordyStyleName = ps.tutorialSilentStyleName = "Tut";
		ps.yesButtonRect = new Rect(100, 200, 100, 50);
		ps.noButtonRect = new Rect(280, 200, 100, 50);
		ps.tutorialSkipRect = new Rect(40, 120, 120, 60); ps.tutorialSkipText = "Skip";
		ps.tutorialWordyRect = new Rect(180, 120, 120, 60); ps.tutorialWordyText = "Wordy";
		ps.tutorialSilentRect = new Rect(320, 120, 120, 60); ps.tutorialSilentText = "Silent";
		return ps;
	}
	static GUI.Drawn Text(string text) { return GUI.drawn.Find(d => d.text == text); }
	static GUI.Drawn Styled(string style) { return GUI.drawn.Find(d => d.style == style && d.kind == "Button"); }
	static int Count(string text) { return GUI.drawn.FindAll(d => d.text == text).Count; }
	/// <summary>
	/// Taps the corner at (5, 5) to move past the title splash.
	/// </summary>
	static void Tap() { World.Click(new Vector2(5, 5)); }
	// A new player takes an empty slot past the EULA, scale and tutorial screens into the game; later the title screen continues it.
	static void NewGame(string slot) {
		Title();
		World.Run(1);
		Tap();
		World.Click(Text("Accept").rect);
		World.Click(Styled(slot).rect);
		World.Click(Text("Accept").rect);
		World.Click(Text("Skip").rect);
		World.Run(1);
	}
	static void Continue(string slot) {
		// Reloads the title through LoadingScreen, which the test's level builder rebuilds, then
		// picks the slot to continue.
		LoadingScreen.LoadLevel("ProfileSelect");
		World.Run(2);
		Tap();
		World.Click(Styled(slot).rect);
		World.Run(2);
	}

	[Theory]
	[InlineData("Skip", true, false)]
	[InlineData("Wordy", false, true)]
	[InlineData("Silent", false, false)]
	public void NewPlayerAcceptsEulaPicksEmptySlotScalesAndChoosesTutorial(string choice, bool skip, bool wordy) {
		World.New();
		WordyTutorialCheck wordyCheck = null, silentCheck = null;
		Application.levelBuilder = n => {
			wordyCheck = World.Add<WordyTutorialCheck>("IfWordy");
			(silentCheck = World.Add<WordyTutorialCheck>("IfSilent")).activateIfWordy = false;
		};
		var ps = Title();
		World.Run(1);
		Assert.NotNull(GUI.drawn.Find(d => d.style == "BanonkeyTitle"));
		Tap();
		Assert.NotNull(Text("Terms"));
		World.Click(Text("Accept").rect);
		Assert.True(GameSaver.GetEula());
		Assert.Equal(3, Count("New Game"));
		World.Click(Styled("Slot1").rect);
		// Slot1 is the second slot, and its profile is named Game1.
		Assert.Equal("Game1", GameSaver.profileName);
		World.Click(Styled("Plus").rect);
		// One plus step gives 1.2; ten steps are more than enough to reach the cap of 2, where the
		// scale stays.
		Assert.Equal(1.2f, GUIBits.guiScale, 3);
		for(int i = 0; i < 9; i++) World.Click(Styled("Plus").rect);
		Assert.Equal(2f, GUIBits.guiScale);
		World.Click(Text("Flip Interface").rect);
		World.Click(Text("Accept").rect);
		Assert.Equal(2f, PlayerPrefs.GetFloat("Game1GUIScale"));
		Assert.Equal(1, PlayerPrefs.GetInt("Game1GUIMirror"));
		World.Click(Text(choice).rect);
		Assert.Equal("OpeningSequence", Application.loadedLevelName);
		// Unity's overloaded equality reports the ProfileSelect as destroyed once the new level
		// has loaded.
		Assert.True(ps == null);
		Assert.Equal(skip, ProfileSelect.skipTutorial);
		Assert.Equal(wordy, ProfileSelect.wordyTutorial);
		World.Run(1);
		Assert.Equal(wordy, wordyCheck.isActive);
		Assert.Equal(!wordy, silentCheck.isActive);
	}

	[Fact]
	public void SecondStartShowsSavedSlotSkipsEulaLoadsGameAndDeletes() {
		World.New();
		Application.levelBuilder = n => { if(n == "ProfileSelect") Title(); };
		Title();
		World.Run(1);
		Tap();
		// Exit on the EULA asks the application to quit and records no acceptance, so Accept is
		// still offered afterwards.
		World.Click(Text("Exit").rect);
		Assert.True(Application.quitRequested);
		Assert.False(GameSaver.GetEula());
		World.Click(Text("Accept").rect);
		World.Click(Styled("Slot0").rect);
		// This 0.7 is accepted into Game0's settings; the 1.5 set later must be replaced by it
		// when the game is continued.
		GUIBits.guiScale = 0.7f;
		World.Click(Text("Accept").rect);
		World.Click(Text("Wordy").rect);
		Assert.True(ProfileSelect.wordyTutorial);
		// Two of the 3 percent points are 2/3 of the progress, drawn as 66%, so the fraction is
		// cut rather than rounded.
		GameSaver.AddPercentValue(2);
		LoadingScreen.LoadLevel("ProfileSelect");
		World.Run(2);
		GUIBits.guiScale = 1.5f;
		Tap();
		Assert.Null(Text("Terms"));
		// Slot 0 is titled Game 1, and no EULA appears because it was already accepted.
		Assert.NotNull(Text("Game 1"));
		Assert.Equal(2, Count("New Game"));
		var slot = Text("66%");
		// The slot style's font of 20 and the title's font of 10 are both doubled by the 960x640
		// fit, giving 40 and 20.
		Assert.Equal(40, slot.fontSize);
		Assert.Equal(20, Text("Game 1").fontSize);
		World.Click(Text("Delete Game").rect);
		World.Click(Styled("DeleteProfileButton").rect);
		World.Click(Styled("NoButton").rect);
		Assert.NotNull(Text("Game 1"));
		World.Click(slot.rect);
		Assert.Equal("CharacterLoad", Application.loadedLevelName);
		// Loading the game restores the scale saved with Game0.
		Assert.Equal(0.7f, GUIBits.guiScale, 3);
		LoadingScreen.LoadLevel("ProfileSelect");
		World.Run(1);
		Tap();
		World.Click(Text("Delete Game").rect);
		World.Click(Styled("DeleteProfileButton").rect);
		World.Click(Styled("YesButton").rect);
		Assert.Equal(3, Count("New Game"));
		Assert.False(GameSaver.HasSaveGame("Game0"));
	}

	// A continued game gets back its saved stacks, quests and saving objectives; its points count once in the session.
	[Fact]
	public void ContinuedGameGetsSavedItemsAndQuestsBack() {
		World.New();
		Trigger[] marks = null;
		Application.levelBuilder = n => {
			if(n == "ProfileSelect") { Title(); return; }
			World.Add<Inventory>("Player");
			J27_QuestTests.Log();
			marks = new[] { J27_QuestTests.Marker("Q1", "O1", Vector3.zero), J27_QuestTests.Marker("Q1", "O2", Vector3.zero), J27_QuestTests.Marker("Q2", "A", Vector3.zero) };
		};
		// The first game level adds an inventory and the quest log with markers for O1, O2 and A;
		// marks holds their triggers.
		NewGame("Slot2");
		// Using 4 of the starting bananas leaves the 6 checked after continuing.
		Inventory.UseItem(ItemType.Banana, 4);
		Inventory.AddItem(ItemType.Coconut, 3, false);
		// Firing all three markers completes Q1 for 10 points, which opens Q2, and then completes
		// its objective A.
		foreach(Trigger t in marks) t.Activate();
		Assert.Equal(10, QuestLog.questPoints);
		Continue("Slot2");
		Assert.Equal("CharacterLoad", Application.loadedLevelName);
		Assert.Equal(6, Inventory.GetAmount(ItemType.Banana));
		Assert.Equal(3, Inventory.GetAmount(ItemType.Coconut));
		Assert.True(QuestLog.CheckCompleteQuests("Q1") && QuestLog.CheckCompleteObjectives("Q2", "A"));
		// Continuing rebuilds the log from the save without adding the 10 points a second time.
		Assert.Equal(10, QuestLog.questPoints);
	}

	// A game first saved by something other than a quest comes back with the stacks it had then.
	[Fact]
	public void GameFirstSavedByPercentKeepsItsItems() {
		World.New();
		Application.levelBuilder = n => {
			if(n == "ProfileSelect") { Title(); return; }
			World.Add<Inventory>("Player");
		};
		NewGame("Slot1");
		// ArbitraryPercent saves without any quest event; continuing must still bring back the
		// stacks held then, ten bananas and a Banonkey.
		World.Add<ArbitraryPercent>("Percent").DoThings();
		Continue("Slot1");
		Assert.Equal(10, Inventory.GetAmount(ItemType.Banana));
		Assert.Contains(Inventory.use.items, so => so.itemType == ItemType.Banonkey);
	}

	// On a screen of another shape than the design screen the EULA box stays centred.
	[Fact]
	public void EulaBoxCentredOnWideScreen() {
		World.New();
		Title();
		// The screen changes after the title is built, so the EULA lays itself out for 1600x960 on
		// its next frame.
		Screen.width = 1600; Screen.height = 960;
		World.Run(1);
		Tap();
		Assert.Equal(850, Text("Accept").rect.x);
	}
}
