/*
 * Drives the story book menu. ForceOpenBook, run by a trigger, opens the book at a page set and
 * pauses the game. Arrow taps and horizontal swipes slide to the next or previous page, limited by
 * how many StoryPage items the inventory holds. The exit button closes the book and resumes play.
 */
using UnityEngine;
using Xunit;

public class J30_StoryBookTests {
	static MenuControl control;
	static StoryBook book;

	// A four-page book in sets {1,2,1}, opened by a trigger through ForceOpenBook, on a 960x640 screen.
	static Trigger Scene(int page, int storyPages) {
		Screen.width = 960; Screen.height = 640;
		var inv = World.Add<Inventory>("Inventory");
		inv.startingItems = new[] { new StoreObject(ItemType.StoryPage, storyPages) };
		var go = World.Make("Book", Vector3.zero);
		go.SetActive(false);
		book = go.AddComponent<StoryBook>();
		book.bookPages = new[] { "Book/P0", "Book/P1", "Book/P2", "Book/P3" };
		// Three sets cover the four pages: set 0 is P0, set 1 is P1 and P2, and set 2 is P3.
		book.pageSets = new[] { 1, 2, 1 };
		book.leftArrow = new Texture2D(32, 32) { name = "Left" };
		book.rightArrow = new Texture2D(32, 32) { name = "Right" };
		book.exitRect = new FloatingRect { rect = new Rect(0, 10, 60, 60), centerHorizontal = true, ignoreGUIScale = true };
		book.source = go.AddComponent<AudioSource>();
		book.clickSound = new AudioClip { name = "Click" };
		book.swipeSound = new AudioClip { name = "Swipe" };
		control = go.AddComponent<MenuControl>();
		control.menuAudio = go.AddComponent<AudioSource>();
		control.menus = new Menu[] { book };
		go.SetActive(true);
		var force = World.Add<ForceOpenBook>("OpenBook");
		force.page = page;
		var trigger = World.Add<Trigger>("BookSwitch");
		trigger.responses = new Response[] { force };
		World.Run(1);
		return trigger;
	}
	static GUI.Drawn Page() { return GUI.drawn.Find(d => d.image != null && d.image.name.StartsWith("P")); }
	static bool Drawn(string image) { return GUI.drawn.Exists(d => d.image != null && d.image.name == image); }
	/// <summary>
	/// One touch at mid-height on the 640-pixel screen, with dx as its movement for the frame.
	/// </summary>
	static void Touch(TouchPhase phase, float x, float dx = 0f) {
		Input.SetTouches(new Touch(1, new Vector2(x, 320), phase, new Vector2(dx, 0)));
		World.Run(1);
	}

	[Fact]
	public void TriggerOpensBookTapsAndSwipesTurnPagesExitResumes() {
		World.New();
		Scene(1, 2).Activate();
		World.Run(1);
		Assert.Same(book, control.curMenu);
		Assert.False(GamePauser.isPlaying);
		Assert.Equal("P1", Page().image.name);
		Assert.True(Drawn("Left") && Drawn("Right"));
		World.Click(new Vector2(900, 320));
		Assert.Equal(1, book.source.oneShotCount);
		// The page slides in over many frames; after 100 frames it sits at x 0.
		World.Run(100);
		Assert.Equal("P2", Page().image.name);
		Assert.Equal(0f, Page().rect.x);
		// With two story pages P2 is the last page reachable, so the right arrow is gone and
		// further taps do nothing.
		Assert.False(Drawn("Right"));
		World.Click(new Vector2(900, 320));
		World.Run(2);
		Assert.Equal("P2", Page().image.name);
		World.Click(new Vector2(50, 320));
		World.Run(100);
		Assert.Equal("P1", Page().image.name);
		Touch(TouchPhase.Began, 600);
		// A 60-pixel leftward drag counts as a swipe to the next page and plays the swipe sound.
		Touch(TouchPhase.Moved, 540, -60f);
		Assert.Same(book.swipeSound, book.source.lastOneShot);
		float x0 = Page().rect.x;
		World.Run(5);
		Assert.Equal("P2", Page().image.name);
		Assert.True(x0 > 0f && Page().rect.x < x0);
		Input.SetTouches();
		World.Run(100);
		// The exit rect is 60 wide, unscaled and centred on the 960-wide screen, so it spans x 450
		// to 510 and y 10 to 70; (480, 40) is its middle.
		World.Click(new Vector2(480, 40));
		Assert.Null(control.curMenu);
		Assert.True(GamePauser.isPlaying);
		Assert.Null(Page());
	}

	[Theory]
	[InlineData(-1, 2, "P0")]
	[InlineData(2, 2, "P2")]
	[InlineData(2, 3, "P3")]
	[InlineData(1, 0, null)]
	public void ForcedPageIsFirstOfItsSetClampedToUnlockedPages(int page, int storyPages, string shown) {
		World.New();
		Scene(page, storyPages).Activate();
		World.Run(2);
		Assert.Equal(shown, Page()?.image.name);
		Assert.Equal(shown == null, GamePauser.isPlaying);
	}
}
