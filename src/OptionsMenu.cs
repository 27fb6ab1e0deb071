/*
 * Options screen drawn as a full-screen menu, inside a container fitted to the small-screen
 * layout. It draws an exit button that leaves the game, menu buttons that switch to other menus,
 * and tabs from optionScreens plus invertScreen. optionPage picks the page shown: an index into
 * optionScreens, or -1 for the built-in page with two camera-invert toggles that are saved through
 * GameSaver when changed.
 */
using UnityEngine;

public class OptionsMenu : Menu {
	public Rect exitOpButton = new Rect(140,55,200,50);
	public string exitOpTitle = "Exit";
	public string exitStyleName = string.Empty;
	public string bkgStyleName = string.Empty;
	public string highlightStyleName = string.Empty;
	public MenuButton[] menuButtons = new MenuButton[0];
	public OptionScreen[] optionScreens = new OptionScreen[0];
	int optionPage = -1;

	public OptionScreen invertScreen = new OptionScreen();
	public Rect invertYRect = new Rect(0,0,50,50);
	public Rect invertXRect = new Rect(0,0,50,50);
	public string invertOnStyleName = string.Empty;
	public string invertOffStyleName = string.Empty;

	public override Menu DrawMenuGUI ()
	{
		Menu nextMenu = this;
		GUI.Box(GUIBits.screenRect,string.Empty,GUISkinSetter.GetStyle(bkgStyleName));
		Rect container = GUIBits.Mirror(GUIBits.GetScaledSmallScreen());
		float wScale = Screen.width/GUIBits.smallScreen.x;
		float hScale = Screen.height/GUIBits.smallScreen.y;
		// The smaller ratio keeps the layout on screen; a 1024x768 screen with a 480x320 small
		// screen gives 2.13 and 2.4, so the scale is 2.13.
		float scale = wScale<hScale?wScale:hScale;
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(exitStyleName));
		style.fontSize = (int)(style.fontSize!=0?(style.fontSize*scale):GUIBits.baseFontSize*scale);
		GUIBits.BeginGroup(container);
		Rect eRect = GUIBits.Mirror(GUIBits.ScaleToFit(exitOpButton,GUIBits.smallScreen,container));
		if(GUI.Button(eRect,exitOpTitle,style))
		{
			LeaveGame();
		}
		for(int i=0;i<menuButtons.Length;i++)
		{
			if(menuButtons[i].Draw(scale))
			{
				nextMenu = menuButtons[i].menu;
			}
		}
		for(int i=0;i<optionScreens.Length;i++)
		{
			// The selected tab gets highlightStyleName; the others pass an empty string and use
			// their own style.
			if(optionScreens[i].Draw(scale,(optionPage==i)?highlightStyleName:string.Empty))
			{
				optionPage = i;
			}
		}
		if(invertScreen.Draw(scale,(optionPage==-1)?highlightStyleName:string.Empty))
		{
			optionPage = -1;
		}
		// Any index outside optionScreens, including the starting -1, shows the invert page.
		if(optionPage >= 0 && optionPage < optionScreens.Length)
		{
			optionScreens[optionPage].DrawPage(scale);
		}
		else
		{
			invertScreen.DrawPage(scale);
			if(GUI.Button(GUIBits.Mirror(MathBits.ScaleRect(invertYRect,scale)),string.Empty,GUISkinSetter.GetStyle(DragCamera.invertY?invertOnStyleName:invertOffStyleName)))
			{
				DragCamera.invertY = !DragCamera.invertY;
				GameSaver.SaveDragInvert();
			}
			if(GUI.Button(GUIBits.Mirror(MathBits.ScaleRect(invertXRect,scale)),string.Empty,GUISkinSetter.GetStyle(DragCamera.invertX?invertOnStyleName:invertOffStyleName)))
			{
				DragCamera.invertX = !DragCamera.invertX;
				GameSaver.SaveDragInvert();
			}
		}
		
		GUIBits.EndGroup();
		return nextMenu;
	}
	/// <summary>
	/// Undoes the pause set when the menu opened, then loads the KillEverything scene.
	/// </summary>
	void LeaveGame()
	{
		GamePauser.Resume();
		Application.LoadLevel("KillEverything");
	}
}
