using System;
using UnityEngine;

// The start: plays the engine's part for a player. It builds each scene in code with the game's own
// classes (as a level designer wires them in the editor), feeds input, runs frames and prints what
// happened and what the GUI drew.
public static class Program {
	public static void Main() {
		Screen.width = 960; Screen.height = 640;
		Application.levelBuilder = BuildPlayLevel;
		BuildTitleScreen();
		Frame("title screen");
		Click(480, 600, "tap to start");
		Click(605, 440, "accept the EULA");
		Click(480, 240, "pick empty slot 2");
		Click(480, 520, "accept the GUI scale");
		Click(480, 300, "choose the wordy tutorial");
		Frame("level '" + Application.loadedLevelName + "' loaded");

		// A finger held on the thumb pad, pushed far up: the player runs away from the camera
		// into the volume, whose response shows its message.
		Input.SetTouches(new Touch(1, new Vector2(121, 211), TouchPhase.Stationary));
		for(int i = 0; i < 40; i++) {
			Engine.Frame();
			if(i % 8 == 7) Print("holding the pad");
		}
		Input.SetTouches();
		Frame("pad released");
	}

	static void BuildTitleScreen() {
		var skin = new GUISkin();
		foreach(string n in new[] { "BanonkeyTitle", "ProfileTitle", "BlankButton" }) skin.AddStyle(n);
		var title = new GameObject("Title");
		var eula = title.AddComponent<OneTimeEULA>();
		eula.eulas = new[] { new TextAsset("End user licence agreement") };
		eula.labelRects = new[] { new Rect(0, 0, 400, 200) };
		eula.exitButton = new Rect(40, 260, 150, 40);
		eula.acceptButton = new Rect(290, 260, 150, 40);
		var scaler = title.AddComponent<GUIScaler>();
		var ps = title.AddComponent<ProfileSelect>();
		ps.skin = skin; ps.eula = eula; ps.guiScaler = scaler;
		ps.containmentRect = new FloatingRect { rect = new Rect(0, 0, 480, 320), scaleToFit = true, centerHorizontal = true, centerVertical = true };
		ps.profileRects = new[] { new Rect(30, 60, 120, 120), new Rect(180, 60, 120, 120), new Rect(330, 60, 120, 120) };
		ps.profileStyles = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle() };
		ps.tutorialOptMessStyleName = "label";
		ps.tutorialSkipStyleName = ps.tutorialWordyStyleName = ps.tutorialSilentStyleName = "button";
		ps.tutorialSkipRect = new Rect(40, 120, 120, 60); ps.tutorialSkipText = "Skip";
		ps.tutorialWordyRect = new Rect(180, 120, 120, 60); ps.tutorialWordyText = "Wordy";
		ps.tutorialSilentRect = new Rect(320, 120, 120, 60); ps.tutorialSilentText = "Silent";
	}

	// The level the title screen loads: a floor, a camera, the player and a trigger volume ahead.
	static void BuildPlayLevel(string level) {
		var floor = new GameObject("Floor");
		floor.transform.position = new Vector3(0, -0.5f, 0);
		floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		var cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 3, -10);
		cam.transform.LookAt(Vector3.zero);
		cam.AddComponent<Camera>();

		var player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<PlayerMarker>();
		var bc = player.AddComponent<BehaviourControl>();
		bc.controller = player.AddComponent<CharacterController>();
		bc.controller.center = Vector3.up;
		player.AddComponent<InputMovePad>().behaviourControl = bc;
		bc.moveController = player.AddComponent<MoveController>();
		bc.moveController.behaviourControl = bc;
		player.AddComponent<MoveStateControl>().behaviourControl = bc;

		var sign = new GameObject("Signpost volume");
		sign.transform.position = new Vector3(0, 1, 6);
		sign.layer = 2; // Ignore Raycast: the player walks into the volume instead of climbing it
		var box = sign.AddComponent<BoxCollider>();
		box.size = new Vector3(6, 2, 2);
		box.isTrigger = true;
		var volume = sign.AddComponent<EnterVolume>();
		var message = sign.AddComponent<DisplayMessage>();
		message.message = "Welcome to the jungle!";
		message.rect = new FloatingRect { rect = new Rect(10, 10, 300, 60) };
		volume.responses = new Response[] { message };
	}

	static void Click(float x, float y, string what) {
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Frame(what);
	}
	static void Frame(string what) {
		Engine.Frame();
		Print(what);
	}
	static void Print(string what) {
		Console.WriteLine("frame " + Time.frameCount + ": " + what);
		if(PlayerMarker.player != null) {
			BehaviourControl bc = PlayerMarker.player.GetComponent<BehaviourControl>();
			Console.WriteLine("  player at " + bc.transform.position + ", " + bc.state);
		}
		foreach(GUI.Drawn d in GUI.drawn)
			if(!string.IsNullOrEmpty(d.text) || d.image != null)
				Console.WriteLine("  drew " + d.kind + " " + d.rect + " \"" + d.text + "\"");
	}
}
