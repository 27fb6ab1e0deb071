/*
 * Draws signText in a 100-pixel-tall box across the right half of the screen's top edge while
 * interacting.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/SignPost")]
public class SignPost : InteractWith {
	public string signText = "Hello! I'm a sign post!";

	public override void DrawGUI() {
		Rect toDraw = new Rect(Screen.width / 2, 0, Screen.width / 2, 100);
		GUI.Box(toDraw, string.Empty);
		GUI.Label(toDraw, signText);
	}
}
