/*
 * Draws an in-game menu with immediate-mode GUI, only while the game is playing. It shows either a
 * pair of buttons or a how-to panel, chosen by a private flag. The how-to button sets the flag,
 * the close button clears it, and the exit button fires exitResponse. MatchThreeControl reads
 * drawHowTo to ignore board input while the panel is open.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/CasualGames/CasualGameButtons")]
public class CasualGameButtons : MonoBehaviour {
	bool _drawHowTo = false;
	public bool drawHowTo {
		get {
			return _drawHowTo;
		}
	}

	public Response exitResponse;

	public FloatingRect buttonGroupRect = new FloatingRect();
	public Rect   howToRect      = new Rect(0,00,100,30);
	public Rect   exitRect       = new Rect(0,30,100,30);
	public string exitButtonText = "Exit";
	public string howToButtonText = "How To";
	public string closeButtonText = "Close";

	public FloatingRect howToTextRect = new FloatingRect();
	public string howToText = "This is how you play the game";
	public Rect closeRect = new Rect(0,0,100,30);

	public void OnGUI () {
		if (!GamePauser.isPlaying) return;

		if (drawHowTo)
			DrawHowTo();
		else
			DrawButtons();
	}

	public void DrawHowTo () {
		Rect textRect = howToTextRect.GetRect();
		GUI.BeginGroup(textRect);

		GUI.Box(new Rect(0,0,textRect.width, textRect.height), "How To Play");
		// The label starts 40 pixels down and is 40 shorter, so it stays inside the group below
		// the box's title.
		GUI.Label(new Rect(0,40,textRect.width, textRect.height-40), howToText);

		// Rects drawn between BeginGroup and EndGroup are relative to the group's corner, so
		// closeRect is measured from textRect's top-left.
		if (GUI.Button(closeRect, closeButtonText))
			_drawHowTo = false;

		GUI.EndGroup();
	}

	public void DrawButtons () {
		GUI.BeginGroup(buttonGroupRect.GetRect());

		if (GUI.Button(howToRect, howToButtonText))
			_drawHowTo = true;
		if (GUI.Button(exitRect, exitButtonText))
			exitResponse.Activate();

		GUI.EndGroup();
	}
}
