/*
 * Drives conversations: a trigger or StartConversation opens a ConversationTree, whose points draw
 * a message and answer buttons. An answer either moves to another point or exits with a code, and
 * a ConversationEnded waiting for that code runs its responses. While open, a talk takes over the
 * player's controls and camera and hands them back at the end; each test builds a fresh world.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J26_ConversationTests {
	/// <summary>
	/// Counts how often it is run, so a test can see whether and how often the ending fired.
	/// </summary>
	class Counter : Response { public int n; public override void DoThings() { n++; } }
	static BehaviourControl bc;
	static ConversationTree tree;
	static TalkToMe talk;
	static ConversationEnded ended;
	static TalkingCamera cam;
	static Trigger Scene() {
		var p = World.Make("Player", Vector3.zero);
		p.AddComponent<PlayerMarker>();
		bc = p.AddComponent<BehaviourControl>();
		var ctx = p.AddComponent<InputContext>();
		ctx.behaviourControl = bc;
		// The button ignores GUI scale, so its rect stays at 900..950 by 600..650 on screen and a
		// click at (925, 625) hits its centre.
		ctx.contextButton.rect = new Rect(900, 600, 50, 50);
		ctx.contextButton.ignoreGUIScale = true;
		cam = World.Add<TalkingCamera>("Camera", new Vector3(0, 5, -10));
		cam.overShoulderPoint = World.Make("Shoulder", new Vector3(1, 2, -2)).transform;
		var npc = World.Make("Npc", new Vector3(4, 0, 4));
		tree = npc.AddComponent<ConversationTree>();
		tree.changeTo = ContextButtonType.Interact;
		// One Bye button object is shared by both points, so changing its exit code later changes
		// it wherever it appears.
		var bye = new ConversationButton { text = "Bye", isExit = true, exitCode = "BYE" };
		var more = new ConversationPoint { message = "The bridge is out.", buttons = new[] { bye } };
		tree.openingPoint = new ConversationPoint { message = "Hello monkey!", buttons = new[] { new ConversationButton { text = "Tell me more", point = more }, bye } };
		talk = npc.AddComponent<TalkToMe>();
		npc.AddComponent<ContextActivate>().responses = new Response[] { talk };
		ended = npc.AddComponent<ConversationEnded>();
		ended.waitingForCode = "BYE";
		var stop = World.Add<SendDeactivate>("StopTalk");
		stop.target = talk;
		// Stopping the talk comes before the counter; Fired reads the counter at index 1, so this
		// order must stay.
		ended.responses = new Response[] { stop, World.Add<Counter>("Counter") };
		var click = World.Make("Sfx", Vector3.zero).AddComponent<SFXHolder>();
		// Pressing an answer plays a sound on the tree's AudioSource; the first test counts one
		// shot after one answer.
		click.sfx = new[] { new AudioClip { name = "ConversationButtonClick" } };
		var volume = World.Add<Trigger>("Volume");
		// The volume's only response is the tree, set to change the context button to Interact;
		// pressing that button then runs ContextActivate and so the talk.
		volume.responses = new Response[] { tree };
		World.Run(1);
		return volume;
	}
	static void Press(string text) { World.Click(GUI.drawn.Find(d => d.kind == "Button" && d.text == text).rect); }
	static int Fired { get { return ((Counter)ended.responses[1]).n; } }

	[Fact]
	public void ContextButtonOpensTalkAnswersMoveAndExitFiresEnded() {
		World.New();
		Scene().Activate();
		World.Click(new Vector2(925, 625));
		World.Run(1);
		Assert.NotNull(GUI.Find("Hello monkey!"));
		Assert.Same(talk, bc.talkTarget);
		Assert.False(InputContext.use.isActive);
		World.Run(60);
		// After 60 frames the camera has reached the shoulder point and the player faces the NPC
		// at (4, 0, 4), which lies along (1, 0, 1).
		Assert.Equal(new Vector3(1, 2, -2), cam.transform.position);
		Assert.True(Vector3.Angle(bc.transform.forward, new Vector3(1, 0, 1)) < 2f);
		Press("Tell me more");
		Assert.NotNull(GUI.Find("The bridge is out."));
		Assert.Null(GUI.Find("Hello monkey!"));
		Assert.Equal(1, tree.GetComponent<AudioSource>().oneShotCount);
		Press("Bye");
		World.Run(1);
		Assert.Null(GUI.Find("The bridge is out."));
		Assert.Equal(1, Fired);
		Assert.Null(bc.talkTarget);
		Assert.True(InputContext.use.isActive);
	}

	// The talk's end gives back only the controls its start took; one the level switched off stays off.
	[Fact]
	public void TalkGivesBackOnlyTheControlsItTook() {
		World.New();
		var volume = Scene();
		var arrows = bc.gameObject.AddComponent<InputArrows>();
		var off = World.Add<ToggleCharacterAbility>("Off");
		off.toggleType = ToggleType.TurnOff; off.ability = "InputArrows";
		// The level switches the arrows off before the talk starts, so the talk never took them
		// and has nothing of theirs to give back.
		off.DoThings();
		volume.Activate();
		World.Click(new Vector2(925, 625));
		World.Run(1);
		Press("Bye");
		World.Run(1);
		Assert.False(arrows.isActive);
		Assert.True(InputContext.use.isActive);
	}

	// Only the awaited exit code fires; "0000" and an empty code are the same plain ending; a one-shot fires once.
	[Theory]
	[InlineData("BYE", "BYE", false, 2)]
	[InlineData("NO", "BYE", false, 0)]
	[InlineData("", "0000", false, 2)]
	[InlineData("0000", "", false, 2)]
	[InlineData("BYE", "BYE", true, 1)]
	public void EndedFiresOnItsCode(string exitCode, string waiting, bool oneShot, int fires) {
		World.New();
		Scene();
		ended.waitingForCode = waiting;
		ended.oneShot = oneShot;
		var start = World.Add<StartConversation>("Start");
		start.conversation = tree;
		tree.openingPoint.buttons[1].exitCode = exitCode;
		// Two rounds of open and Bye: a matching code fires twice, a one-shot fires once and a
		// mismatched code never fires; buttons[1] is the shared Bye.
		for(int i = 0; i < 2; i++) {
			start.Activate();
			World.Run(1);
			Press("Bye");
		}
		Assert.Equal(fires, Fired);
	}

	// StartConversation opens at once; a forced-read point types its text and shows answers only when full; a path button walks from the opening point.
	[Fact]
	public void StartConversationTypesForcedTextAndTraversesPath() {
		World.New();
		Scene();
		var p = tree.openingPoint;
		p.forceRead = true;
		// A path of { 0 } walks from the opening point through its button 0, Tell me more, to the
		// bridge point.
		p.buttons[1] = new ConversationButton { text = "Again", traverseToOtherPoint = true, traversePath = new[] { 0 } };
		var start = World.Add<StartConversation>("Start");
		start.conversation = tree;
		start.responsesToStart = new Response[] { talk };
		start.Activate();
		// Three frames are too few for the forced text to finish, so neither the full message nor
		// the answer is drawn yet.
		World.Run(3);
		Assert.Null(GUI.Find("Hello monkey!"));
		Assert.Null(GUI.drawn.Find(d => d.text == "Again"));
		Assert.Same(talk, bc.talkTarget);
		World.Run(20);
		Press("Again");
		Assert.NotNull(GUI.Find("The bridge is out."));
	}

	// A player walking on the pad into a talk stops there and stands in Talk.
	[Fact]
	public void PlayerWalkingIntoTalkStandsInTalk() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		P.Cam(new Vector3(10, 3, 0), Vector3.zero).gameObject.AddComponent<TalkingCamera>().overShoulderPoint = World.Make("Shoulder", new Vector3(1, 2, -2)).transform;
		var player = P.Player(Vector3.zero);
		var npcTalk = World.Add<TalkToMe>("Npc", new Vector3(-4, 0, 4));
		World.Run(3);
		P.Hold(0, 20);
		World.Run(10);
		Assert.Equal(CharacterState.Walk, player.state);
		// The talk starts while the player is walking; the position taken two frames later must
		// then hold for 20 more frames.
		npcTalk.Activate();
		World.Run(2);
		Vector3 at = player.position;
		World.Run(20);
		Assert.Equal(CharacterState.Talk, player.state);
		Assert.True(Vector3.Distance(at, player.position) < 0.01f);
	}
}
