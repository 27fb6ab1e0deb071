/*
 * End screen whose GUI pass draws a full-screen background, then text labels, images, link buttons
 * and a main menu button, so later items sit on top of earlier ones. Each list pairs with its
 * rects by index and stops at the shorter array. The main menu button loads mainMenuTarget through
 * LoadingScreen.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
	public Texture2D background;
	public ScaleMode bkgScaleMode = ScaleMode.ScaleToFit;
	public string[] textParts = new string[0];
	public FloatingRect[] textRects = new FloatingRect[0];
	public int[] textSizes = new int[0];
	public Texture2D[] images = new Texture2D[0];
	public FloatingRect[] imageRects = new FloatingRect[0];
	public FloatingRect[] linkButtonRects = new FloatingRect[0];
	public string[] linkDestinations = new string[0];
	public FloatingRect mainMenuButton = new FloatingRect();
	public Texture2D mainMenuImage;
	public string mainMenuTarget = "ProfileSelect";
	public GUIStyle textStyle = new GUIStyle();
	public GUIStyle blankStyle = new GUIStyle();
	public void OnGUI()
	{
		DrawBackground();
		DrawText();
		DrawImages();
		DrawLinks();
		DrawMainButton();
	}

	void DrawMainButton()
	{
		if (GUI.Button(mainMenuButton.GetRect(), mainMenuImage, blankStyle))
		{
			LoadingScreen.LoadLevel(mainMenuTarget);
		}
	}

	void DrawLinks()
	{
		for (int i = 0; i < linkButtonRects.Length && i < linkDestinations.Length; i++)
		{
			// An empty destination gives no button.
			if (linkDestinations[i].Length <= 0)
				continue;
			if (GUI.Button(linkButtonRects[i].GetRect(), string.Empty, blankStyle))
			{
				Application.OpenURL(linkDestinations[i]);
			}
		}
	}

	void DrawImages()
	{
		for (int i = 0; i < images.Length && i < imageRects.Length; i++)
		{
			if (images[i] == null)
				continue;
			GUI.DrawTexture(imageRects[i].GetRect(), images[i]);
		}
	}

	void DrawText()
	{
		for (int i = 0; i < textParts.Length && i < textRects.Length; i++)
		{
			if (textParts[i].Length <= 0) continue;
			// A missing size becomes 0, the style's default font size; the one shared style is
			// changed for each label.
			textStyle.fontSize = i < textSizes.Length ? textSizes[i] : 0;
			GUI.Label(textRects[i].GetRect(), textParts[i], textStyle);
		}
	}
	void DrawBackground()
	{
		Rect backRect = new Rect(0, 0, Screen.width, Screen.height);
		// bkgScaleMode decides how the texture fits the whole screen.
		GUI.DrawTexture(backRect, background, bkgScaleMode);
	}
}
