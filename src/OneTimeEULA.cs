/*
 * Shows the licence texts until acceptance is recorded through GameSaver. Draw returns true once
 * acceptance is recorded or given on this pass, and false while the screen must stay up, so a
 * caller redraws it on each GUI pass until it returns true.
 */
using UnityEngine;

public class OneTimeEULA : MonoBehaviour {

	public TextAsset[] eulas = new TextAsset[0];
	public Rect[] labelRects = new Rect[0];
	
	public Rect backRect = new Rect(0, 0, 50, 50);
	public Rect scrollRect = new Rect(0, 0, 50, 50);
	public Rect viewRect = new Rect(0, 0, 50, 50);

	private Vector2 pos = Vector2.zero;

	public string exitText = "Exit";
	public Rect exitButton = new Rect(0, 0, 50, 50);

	public string acceptText = "Accept";
	public Rect acceptButton = new Rect(0, 0, 50, 50);

	public bool Draw()
	{
		if(GameSaver.GetEula())
			return true;

		GUI.BeginGroup(new Rect(
			Screen.width / 2 - GUIBits.smallScreen.x / 2.0f,
			Screen.height / 2 - GUIBits.smallScreen.y / 2.0f,
			GUIBits.smallScreen.x,
			GUIBits.smallScreen.y));

		GUI.Box(backRect, string.Empty);
		pos = GUI.BeginScrollView(scrollRect, pos, viewRect, false, true);

		// Texts and rects pair by index, and extra entries on either side are not drawn.
		for(int i = 0; i < eulas.Length && i < labelRects.Length; ++i)
			GUI.Label(labelRects[i],
				(eulas[i] == null ? "EULA MISSING" : eulas[i].text));
		
		GUI.EndScrollView();

		if(GUI.Button(exitButton, exitText))
		{
			Application.Quit();
		}

		if(GUI.Button(acceptButton, acceptText))
		{
			GameSaver.SaveEula();
			// The group is closed before the early return so that Begin and End stay balanced.
			GUI.EndGroup();
			return true;
		}
		
		GUI.EndGroup();
		return false;
	}
}
