/*
 * Drives the HUD message components on a 960×640 screen, using a fresh World for each test, and
 * checks where, in what style and when each one draws. Each check searches the GUI.drawn list for
 * a text or an image name. Hint wraps components as a trigger's responses, so they draw only after
 * Activate. World.Run advances frames, and GamePauser, HideGUI and GUIBits.guiMirror switch
 * between the paused, hidden and mirrored layouts. Near compares rects field by field to two
 * decimal places because the scaled positions are floats.
 */
using UnityEngine;
using Xunit;

public class J32_HudMessagesTests {
	/// <summary>
	/// Creates a trigger whose responses are the given components; nothing in the list draws until
	/// the returned trigger is activated.
	/// </summary>
	static Trigger Hint(params Response[] responses) {
		var t = World.Add<Trigger>("Hint");
		t.responses = responses;
		return t;
	}
	/// <summary>
	/// Each test that checks pixel rects calls this first. The 960 by 640 screen is the base for
	/// all expected values. The Hint style gives the size 10 font that later tests see scaled. The
	/// skin reaches the GUI through a GUISkinSetter object.
	/// </summary>
	static void Skin() {
		Screen.width = 960; Screen.height = 640;
		var skin = new GUISkin();
		skin.AddStyle("Hint").fontSize = 10;
		skin.AddStyle("SpeechBubble");
		World.Add<GUISkinSetter>("GUI").skin = skin;
	}
	/// <summary>
	/// Both lookups return the first drawn entry that matches, or null, so a null result means
	/// nothing with that text or image drew in the last run.
	/// </summary>
	static GUI.Drawn Text(string text) { return GUI.drawn.Find(d => d.text == text); }
	static GUI.Drawn Image(string name) { return GUI.drawn.Find(d => d.image != null && d.image.name == name); }
	static void Near(Rect e, Rect a) {
		Assert.Equal(e.x, a.x, 2); Assert.Equal(e.y, a.y, 2); Assert.Equal(e.width, a.width, 2); Assert.Equal(e.height, a.height, 2);
	}

	[Fact]
	public void TriggeredHintsDrawUntilPausedHiddenOrDeactivated() {
		World.New();
		Skin();
		var image = World.Add<DrawOnScreen>("Image");
		image.box.rect = new Rect(10, 20, 50, 40);
		image.image = new Texture2D(50, 40) { name = "Key" };
		var label = World.Add<DrawMessage>("Label");
		label.rect.rect = new Rect(100, 10, 200, 30);
		label.message = "Find the key"; label.styleName = "Hint"; label.displayWhilePaused = true;
		var bubble = World.Add<DisplayMessage>("Bubble");
		bubble.message = "Hello"; bubble.rect = new FloatingRect { rect = new Rect(0.1f, 0.5f, 0.3f, 0.2f), usePercents = true, maintainRatio = false };
		var tut = World.Add<SpecialTutMessage>("Tut");
		tut.message = "Tap here"; tut.position = new Vector2(100, 100); tut.messOffset = new Vector2(10, 10);
		tut.arrow = new Texture2D(64, 64) { name = "Arrow" };
		World.Add<CopyrightControl>("Copyright").message = "(c) Us";
		var hint = Hint(image, label, bubble, tut);
		World.Run(1);
		// Before Activate, the hint's responses draw nothing.
		Assert.Null(Text("Find the key"));
		hint.Activate();
		World.Run(1);
		// The screen rects come out scaled by 1.1 here: (10,20,50,40) becomes (11,22,55,44), and
		// the label's size 10 font becomes 11.
		Near(new Rect(11, 22, 55, 44), Image("Key").rect);
		Near(new Rect(110, 11, 220, 33), Text("Find the key").rect);
		Assert.Equal(11, Text("Find the key").fontSize);
		// The bubble uses percents of the screen: 0.1×960=96, 0.5×640=320, 0.3×960=288 and
		// 0.2×640=128.
		Near(new Rect(96, 320, 288, 128), Text("Hello").rect);
		Assert.Equal("SpeechBubble", Text("Hello").style);
		Near(new Rect(120, 120, 100, 100), Text("Tap here").rect);
		Near(new Rect(110, 110, 64, 64), Image("Arrow").rect);
		Assert.NotNull(Text("(c) Us"));
		GamePauser.Pause();
		World.Run(1);
		Assert.Null(Image("Key")); Assert.Null(Text("Hello")); Assert.Null(Image("Arrow")); Assert.Null(Text("(c) Us"));
		Assert.NotNull(Text("Find the key"));
		GamePauser.Resume();
		// A HideGUI object removes the screen image but leaves the bubble drawing.
		World.Add<HideGUI>("NoHud");
		World.Run(1);
		Assert.Null(Image("Key"));
		Assert.NotNull(Text("Hello"));
		// Deactivating the trigger stops its responses from drawing.
		hint.Deactivate();
		World.Run(1);
		Assert.Null(Text("Find the key")); Assert.Null(Text("Hello")); Assert.Null(Image("Arrow"));
	}

	/// <summary>
	/// Each row gives the layout flags and the expected rect for a (10,20,50,30) rect on the
	/// 960×640 screen, with GUI scale ignored. In the last row, bottom anchoring gives
	/// y=640−20−30=590 and mirroring gives x=960−10−50=900. In the first row, the doubled width
	/// makes the mirrored x 960−10−100=850.
	/// </summary>
	[Theory]
	[InlineData(true, false, false, true, true, 850, 20, 100, 60)]
	[InlineData(false, true, false, true, true, 50, 20, 900, 30)]
	[InlineData(false, false, true, false, false, 10, 30, 50, 590)]
	[InlineData(false, false, false, false, true, 900, 590, 50, 30)]
	public void FloatingRectPlacesScaledFilledAndMirroredRects(bool scaleToFit, bool fillW, bool fillH, bool top, bool mirror, float x, float y, float w, float h) {
		World.New();
		Skin();
		GUIBits.guiMirror = mirror;
		var label = World.Add<DrawMessage>("Label");
		label.message = "Msg";
		label.rect = new FloatingRect { rect = new Rect(10, 20, 50, 30), scaleToFit = scaleToFit, fillWidth = fillW, fillHeight = fillH, top = top, ignoreGUIScale = true };
		Hint(label).Activate();
		World.Run(1);
		Near(new Rect(x, y, w, h), Text("Msg").rect);
	}

	[Fact]
	public void FlashGoesFromClearToFullAndRestartsOnEachTrigger() {
		World.New();
		Skin();
		// With rate 0.5, the alpha is about 0.8 after 20 frames and about 0.4 after 40. Deactivate
		// followed by Activate brings it back to near zero.
		var flash = World.Add<DrawFlasingOnScreen>("Flash");
		flash.image = new Texture2D(50, 50) { name = "Warn" };
		flash.rate = 0.5f;
		var hint = Hint(flash);
		// The five frames before Activate are not counted in the expected alphas, which are
		// measured from activation.
		World.Run(5);
		hint.Activate();
		World.Run(20);
		Assert.Equal(0.8f, Image("Warn").color.a, 1);
		World.Run(20);
		Assert.Equal(0.4f, Image("Warn").color.a, 1);
		hint.Deactivate();
		hint.Activate();
		World.Run(1);
		Assert.True(Image("Warn").color.a < 0.1f);
	}

	[Fact]
	public void MirroredMenuImageTurnsTheSameWayAsScreenImage() {
		World.New();
		Skin();
		GUIBits.guiMirror = true;
		var menu = World.Add<DrawInMenu>("Menu");
		var hud = World.Add<DrawOnScreen>("Hud");
		// DrawInMenu is set up through the DrawOnScreen members, so both objects get the same
		// rect, rotation and a texture named after the object.
		foreach(DrawOnScreen d in new[] { menu, hud }) {
			d.box.rect = new Rect(10, 20, 50, 40);
			d.image = new Texture2D(50, 40) { name = d.name };
			d.rotation = 30;
		}
		Hint(menu, hud).Activate();
		World.Run(1);
		Rect r = Image("Menu").rect;
		Assert.Equal(890f, r.x + r.width / 2, 2);
		Assert.Equal(80f, r.y + r.height / 2, 2);
		Assert.Equal(Image("Hud").matrix.MultiplyVector(Vector3.right).y, Image("Menu").matrix.MultiplyVector(Vector3.right).y, 3);
		Assert.True(Image("Menu").matrix.MultiplyVector(Vector3.right).y < -0.4f);
	}

	[Fact]
	public void DisableTopGuiHidesAndTogglesThePlayersHud() {
		World.New();
		// The HUD components sit on a child of the PlayerMarker object. DisableTopGUI acts on them
		// at once, since no frame runs between Activate and the asserts.
		var player = World.Make("Player", Vector3.zero);
		player.AddComponent<PlayerMarker>();
		var hud = World.Make("Hud", Vector3.zero);
		hud.transform.parent = player.transform;
		var inv = hud.AddComponent<InventoryMenu>();
		var quest = hud.AddComponent<QuestDisplay>();
		var items = hud.AddComponent<ItemDisplay>();
		var health = hud.AddComponent<DisplayHealth>();
		var off = World.Add<DisableTopGUI>("Off");
		// TurnOff hides both menus and deactivates the item and health displays. The second
		// DisableTopGUI keeps its default toggle type and flips them all back.
		off.toggleType = ToggleType.TurnOff;
		var toggle = World.Add<DisableTopGUI>("Toggle");
		Hint(off).Activate();
		Assert.True(inv.isHidden && quest.isHidden && !items.isActive && !health.isActive);
		Hint(toggle).Activate();
		Assert.True(!inv.isHidden && !quest.isHidden && items.isActive && health.isActive);
	}

	[Fact]
	public void MessagePartShowsTheSectionOfTheFirstActiveTrigger() {
		World.New();
		var t1 = World.Add<Trigger>("First");
		var t2 = World.Add<Trigger>("Second");
		// The part is added to an inactive object, so its text asset and triggers are set before
		// it is enabled.
		var go = World.Make("Part", Vector3.zero);
		go.SetActive(false);
		var part = go.AddComponent<DisplayMessagePart>();
		part.textAsset = new TextAsset("a\nb\nc\nd\ne");
		part.triggers = new[] { t1, t2 };
		go.SetActive(true);
		World.Run(1);
		// The five lines are shown in pairs by trigger position. The second trigger shows lines
		// three and four. Once the first is also active, it wins with lines one and two. With
		// neither active, no label draws.
		t2.Activate();
		World.Run(1);
		Assert.Equal("c\nd", GUI.drawn.Find(d => d.kind == "Label").text);
		t1.Activate();
		World.Run(1);
		Assert.Equal("a\nb", GUI.drawn.Find(d => d.kind == "Label").text);
		t1.Deactivate(); t2.Deactivate();
		World.Run(1);
		Assert.DoesNotContain(GUI.drawn, d => d.kind == "Label");
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void TutorialArrowsFlashFullyAndTextShowsOnlyForWordyTutorial(bool wordy, bool mirror) {
		World.New();
		Skin();
		ProfileSelect.wordyTutorial = wordy;
		GUIBits.guiMirror = mirror;
		var convo = World.Add<SpecialConvoTutMess>("Convo");
		convo.message = "Talk"; convo.arrow = new Texture2D(64, 64) { name = "Down" };
		var tut = World.Add<SpecialTutMessage>("Tut");
		tut.message = "Jump"; tut.arrow = new Texture2D(64, 64) { name = "Up" };
		convo.doFlash = tut.doFlash = true;
		Hint(convo, tut).Activate();
		World.Run(20);
		Assert.Equal(0.8f, Image("Down").color.a, 1);
		Assert.Equal(0.8f, Image("Up").color.a, 1);
		Assert.Equal(wordy, Text("Talk") != null);
		Assert.Equal(wordy, Text("Jump") != null);
		Assert.Equal(mirror ? 144f : 816f, Image("Down").rect.x + 64f, 1);
	}

	// Menu labels scale by the small screen, anchor to its corners, mirror and draw while paused.
	[Theory]
	[InlineData(true, true, false, 20, 40, 20)]
	[InlineData(false, false, false, 840, 540, 24)]
	[InlineData(true, true, true, 840, 40, 20)]
	public void MenuMessageFollowsTheSmallScreen(bool left, bool top, bool mirror, float x, float y, int font) {
		World.New();
		Skin();
		GUIBits.guiMirror = mirror;
		var label = World.Add<DrawMessageInMenu>("Menu");
		label.message = "Menu"; label.styleName = top ? "Hint" : "None"; label.displayWhilePaused = true;
		label.rect = new FloatingRect { rect = new Rect(10, 20, 50, 30), left = left, top = top };
		Hint(label).Activate();
		// Pausing before the run checks that displayWhilePaused keeps the menu label drawing.
		GamePauser.Pause();
		World.Run(1);
		Near(new Rect(x, y, 100, 60), Text("Menu").rect);
		Assert.Equal(font, Text("Menu").fontSize);
	}
}
