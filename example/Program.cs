using System;
using UnityEngine;

// The start: plays the engine's part for a player. It builds a scene in code with the game's own
// classes, feeds input, runs frames and prints what happened and what the GUI drew.
public static class Program {
	public static void Main() {
		var door = new GameObject("Door");
		door.SetActive(false);
		var response = new GameObject("OpenDoor").AddComponent<ActivateGameObject>();
		response.target = door;
		var trigger = new GameObject("Switch").AddComponent<Trigger>();
		trigger.responses = new Response[] { response };
		Engine.Frame();
		trigger.Activate();
		Engine.Frame();
		Console.WriteLine("frame " + Time.frameCount + ": door active = " + door.activeSelf);
	}
}
