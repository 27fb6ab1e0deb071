/*
 * Drives the quest journal, the walkie-talkie info bubble and the town reminder, all reading the
 * static QuestLog that Log builds. Each shows a quest's name, description and objective text, or a
 * reminder, depending on which quests are available or complete. Textures are compared by
 * reference to tell which picture was drawn.
 */
using UnityEngine;
using Xunit;

public class J28_QuestJournalTests {
	static Texture2D bridge = new Texture2D(8, 8), cave = new Texture2D(8, 8), mystery = new Texture2D(8, 8), tick = new Texture2D(8, 8);
	static void Log() {
		var go = World.Make("QuestLog", Vector3.zero);
		go.SetActive(false);
		go.AddComponent<QuestLog>().quests = new[] {
			new Quest { name = "Bridge", questCode = "Q1", description = "Fix it", objectives = new[] { new QuestObjective { objectiveCode = "O1", description = "Find planks" } } },
			new Quest { name = "Cave", questCode = "Q2", minQuestPoints = 10, maxQuestPoints = -1 } };
		go.SetActive(true);
	}
	static QuestDisplay Journal() {
		Log();
		var go = World.Make("Journal", Vector3.zero);
		var d = go.AddComponent<QuestDisplay>();
		d.mysteryShot = mystery; d.checkMark = tick;
		// Q2's group depends on Q1, so until Q1 is complete the journal draws the mystery picture
		// in place of the cave.
		d.infoGroups = new[] { new QuestInfoGroup { questCode = "Q1", questImage = bridge, button = new Rect(40, 60, 80, 80) },
			new QuestInfoGroup { questCode = "Q2", dependentQuest = "Q1", questImage = cave, button = new Rect(140, 60, 80, 80) } };
		d.infoBox = new Rect(40, 180, 400, 100);
		var mc = go.AddComponent<MenuControl>();
		mc.menus = new Menu[] { d };
		mc.menuAudio = go.AddComponent<AudioSource>();
		World.Run(1);
		return d;
	}
	static GUI.Drawn Tex(Texture t) { return GUI.drawn.Find(x => x.kind == "DrawTexture" && x.image == t); }

	[Fact]
	public void JournalPausesShowsPicturesAndInfoAndCloses() {
		World.New();
		Journal();
		World.Click(new Vector2(20, 20));
		Assert.False(GamePauser.isPlaying);
		Assert.NotNull(Tex(bridge));
		Assert.Null(Tex(cave));
		Assert.NotNull(Tex(mystery));
		World.Click(Tex(bridge).rect);
		Assert.NotNull(GUI.Find("Bridge : Fix it\nFind planks"));
		World.Click(new Vector2(950, 60));
		Assert.True(GamePauser.isPlaying);
		// Q1 is completed by hand while the journal is shut, so reopening it must redraw from the
		// new state.
		QuestLog.use.quests[0].OverrideComplete();
		World.Click(new Vector2(20, 20));
		// The tick is drawn on the same rect as the finished quest's picture.
		Assert.Equal(Tex(bridge).rect, Tex(tick).rect);
		Assert.NotNull(Tex(cave));
		World.Click(Tex(bridge).rect);
		Assert.NotNull(GUI.Find("Bridge : Fix it\nComplete!"));
	}

	// The walkie-talkie bubble tells the active quest's info for showTime seconds.
	[Fact]
	public void WalkieTalkieBubbleTellsActiveQuest() {
		World.New();
		Log();
		var b = World.Add<QuestInfoButton>("Walkie");
		b.showTime = 1f;
		World.Run(1);
		// The click lands 125 pixels in from the right edge and 25 down, where the walkie button
		// is drawn.
		World.Click(new Vector2(Screen.width - 125, 25));
		var bubble = GUI.drawn.Find(x => x.kind == "Box" && x.rect.x == 0 && x.rect.y == 0);
		// The bubble lists the active quest's name and description, then its open objective, each
		// line ending in a newline.
		Assert.Equal("Bridge : Fix it\nFind planks\n", bubble.text);
		World.Run(60);
		Assert.Null(GUI.Find("Bridge"));
	}

	// In the town level the first available reminder shows after two delays, for displayTime.
	[Theory]
	[InlineData("TownSquareQuests", "Find planks!")]
	[InlineData("Beach", null)]
	public void ReminderShowsInTownAfterDelay(string level, string shown) {
		World.New();
		Application.levelBuilder = name => {
			Log();
			var r = World.Add<QuestReminder>("Reminder");
			r.delayLength = 0.5f; r.displayTime = 0.5f;
			// Q2 needs 10 points and has none, so its reminder is skipped and Q1's O1 reminder is
			// the first available.
			r.reminders = new[] { new ReminderInfo { questCode = "Q2", reminder = "Explore the cave!" },
				new ReminderInfo { questCode = "Q1", objectiveCode = "O1", reminder = "Find planks!" } };
		};
		Application.LoadLevel(level);
		World.Run(45);
		// The two 0.5-second delays have not passed after 45 frames but have after 55, and the
		// 0.5-second display is over 30 frames later.
		Assert.Null(GUI.Find("!"));
		World.Run(10);
		Assert.Equal(shown, GUI.Find("!")?.text);
		World.Run(30);
		Assert.Null(GUI.Find("!"));
	}
}
