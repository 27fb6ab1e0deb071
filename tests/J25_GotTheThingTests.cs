/*
 * Drives the item showcase: a gift hands the player an item, and the showcase locks the character,
 * turns it to the main camera, shows a clone of the item's display model and types out its info
 * pages, which clicks page through and end. Each test starts a fresh world and rebuilds the same
 * scene, so the static flags it reads start clean.
 */
using UnityEngine;
using Xunit;

public class J25_GotTheThingTests {
	static BehaviourControl bc;
	/// <summary>
	/// Links the player's components by hand, then runs one frame so their start-up code sees the
	/// links; bc stays static so the tests can read the lock and the facing.
	/// </summary>
	static GotTheThing Scene() {
		var cam = World.Make("Camera", new Vector3(5, 2, -5));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var p = World.Make("Player", Vector3.zero);
		p.AddComponent<PlayerMarker>();
		bc = p.AddComponent<BehaviourControl>();
		var ac = p.AddComponent<AnimationControl>();
		ac.behaviourControl = bc;
		ac.anim = p.AddComponent<Animation>();
		bc.animControl = ac;
		var g = p.AddComponent<GotTheThing>();
		g.behaviourControl = bc;
		g.displayPos = World.Make("Display", new Vector3(0, 1, 1)).transform;
		// Sized one past Keys so Keys can index it; every slot gets an empty ThingInfo, so only
		// Keys has pages.
		var info = new ThingInfo[(int)ItemType.Keys + 1];
		for(int i = 0; i < info.Length; i++) info[i] = new ThingInfo();
		info[(int)ItemType.Keys].pages = new[] { "Keys open doors", "Keep them safe" };
		g.thingInfo = info;
		var inv = p.AddComponent<Inventory>();
		inv.gotTheThing = g;
		inv.startingItems = new StoreObject[0];
		var shown = new GameObject[(int)ItemType.Keys + 1];
		// Only Keys has a model, parked far below the scene; the show uses a clone of it, found
		// later as KeyModel(Clone).
		shown[(int)ItemType.Keys] = World.Make("KeyModel", new Vector3(0, -50, 0));
		inv.displayObjects = shown;
		World.Run(1);
		return g;
	}
	static GiveCharacterItem Gift(ItemType t) {
		var gift = World.Add<GiveCharacterItem>("Gift");
		gift.item = new StoreObject(t, 1);
		return gift;
	}

	[Fact]
	public void FirstKeysLockPlayerSpinModelTypePagesAndTurnBack() {
		World.New();
		Scene();
		Gift(ItemType.Keys).Activate();
		Assert.True(bc.characterLock && PlayerMarker.isBusy && GotTheThing.isDoingThing);
		Assert.True(GameSaver.CheckGotThing(ItemType.Keys));
		World.Run(5);
		// The camera is at (5, 2, -5) from the player at the origin, so facing it is a yaw of
		// atan2(5, -5) = 135 degrees.
		Assert.Equal(135f, bc.transform.eulerAngles.y, 1);
		World.Run(1);
		var model = GameObject.Find("KeyModel(Clone)");
		Assert.NotNull(model);
		World.Run(3);
		string typed = GUI.drawn.Find(d => d.kind == "Label").text;
		// Three frames in, only a prefix of the first page is drawn, so the text is typed out
		// letter by letter rather than shown whole.
		Assert.True(typed.Length > 0 && typed.Length < 15 && "Keys open doors".StartsWith(typed));
		World.Run(30);
		Assert.NotEqual(Quaternion.identity, model.transform.rotation);
		Assert.NotNull(GUI.Find("Keys open doors"));
		World.Click(new Vector2(500, 500));
		World.Run(30);
		Assert.NotNull(GUI.Find("Keep them safe"));
		World.Click(new Vector2(500, 500));
		// The last click removes the clone and frees the character at once; isDoingThing stays set
		// until the turn back to yaw 0 finishes.
		Assert.False(model);
		Assert.False(bc.characterLock || PlayerMarker.isBusy);
		World.Run(10);
		Assert.False(GotTheThing.isDoingThing);
		Assert.Equal(0f, Mathf.DeltaAngle(bc.transform.eulerAngles.y, 0f), 1);
	}

	// Seen items are not shown again in the same profile unless the gift forces it.
	[Fact]
	public void ShownOncePerProfileUnlessForced() {
		World.New();
		Scene();
		GameSaver.SetGotThing(ItemType.Keys);
		var gift = Gift(ItemType.Keys);
		gift.Activate();
		Assert.False(GotTheThing.isDoingThing);
		gift.forceGotThing = true;
		gift.Activate();
		Assert.True(GotTheThing.isDoingThing);
		World.New();
		Scene();
		GameSaver.SetGotThing(ItemType.Keys);
		// Keys was marked seen under the earlier profile name, so under Game1 it counts as unseen
		// and the ask starts the show.
		GameSaver.profileName = "Game1";
		var ask = World.Add<DoYouGotTheThing>("Ask");
		ask.itemType = ItemType.Keys;
		ask.Activate();
		Assert.True(GotTheThing.isDoingThing);
	}

	// An item with no display model or no info pages ends the show and turns the player back.
	[Fact]
	public void ItemWithoutModelEndsShowAndUnlocks() {
		World.New();
		var g = Scene();
		// Banana is ignored; Letter has neither a model nor pages in this scene, so its show
		// starts and locks the player, then must end by itself.
		g.ignoreThings = new[] { ItemType.Banana };
		Gift(ItemType.Banana).Activate();
		Assert.False(GotTheThing.isDoingThing);
		Gift(ItemType.Letter).Activate();
		Assert.True(bc.characterLock);
		World.Run(15);
		Assert.False(bc.characterLock || GotTheThing.isDoingThing);
		Assert.Equal(0f, Mathf.DeltaAngle(bc.transform.eulerAngles.y, 0f), 1);
	}

	// A talk whose ending gives a new item and then stops the talk leaves the showcase's lock on.
	[Fact]
	public void ShowStartedByTalkEndStaysLocked() {
		World.New();
		Scene();
		bc.gameObject.AddComponent<InputContext>().behaviourControl = bc;
		Camera.main.gameObject.AddComponent<TalkingCamera>().overShoulderPoint = World.Make("Shoulder", new Vector3(1, 2, -2)).transform;
		var npc = World.Make("Npc", new Vector3(4, 0, 4));
		var tree = npc.AddComponent<ConversationTree>();
		tree.openingPoint = new ConversationPoint { message = "Take these", buttons = new[] { new ConversationButton { text = "Thanks", isExit = true } } };
		var talk = npc.AddComponent<TalkToMe>();
		var stop = World.Add<SendDeactivate>("StopTalk");
		stop.target = talk;
		// The ending gives Keys before stopping the talk; the asserts check that stopping the talk
		// leaves the showcase's lock in place.
		npc.AddComponent<ConversationEnded>().responses = new Response[] { Gift(ItemType.Keys), stop };
		var start = World.Add<StartConversation>("Start");
		start.conversation = tree;
		start.responsesToStart = new Response[] { talk };
		start.Activate();
		World.Run(30);
		World.Click(GUI.drawn.Find(d => d.kind == "Button" && d.text == "Thanks").rect);
		World.Run(5);
		Assert.True(GotTheThing.isDoingThing);
		Assert.True(bc.characterLock);
	}
}
