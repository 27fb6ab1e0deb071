/*
 * Quest log screen with a grid of quest tiles from infoGroups, a text box for the selected quest,
 * a close button and menu buttons. Each tile shows the quest's image once its dependent quest is
 * done and the quest is active or complete; otherwise it shows mysteryShot, with checkMark drawn
 * over completed quests. Clicking a tile stores its index in infoDex, which picks the text shown.
 * The play-time open button uses the same finger-id and overlap checks as the other menus and also
 * honours canDraw.
 */
using UnityEngine;

public class QuestDisplay : Menu {
	public Texture2D mysteryShot;
	public Texture2D checkMark;
	public QuestInfoGroup[] infoGroups = new QuestInfoGroup[0];
	public Rect infoBox = new Rect(0,0,50,50);
	public string infoStyle = string.Empty;
	public FloatingRect openButton = new FloatingRect();
	public string openStyle = string.Empty;
	public Rect closeButton = new Rect(430,0,50,50);
	public string closeStyle = string.Empty;
	public string highlightStyle = string.Empty;
	int infoDex = -1;
	public MenuButton[] menuButtons = new MenuButton[0];
	public string bkgStyleName = string.Empty;

	public InputItemButtons inputItemButtons;

	public override Menu DrawMenuGUI ()
	{
		Menu nextMenu = this;
		GUI.Box(GUIBits.screenRect,string.Empty,GUISkinSetter.GetStyle(bkgStyleName));
		Rect container = GUIBits.Mirror(GUIBits.GetScaledSmallScreen());
		float wScale = Screen.width/GUIBits.smallScreen.x;
		float hScale = Screen.height/GUIBits.smallScreen.y;
		float scale = wScale<hScale?wScale:hScale;
		// iStyle is the skin's own style object, not a copy, so its size is saved here, scaled for
		// drawing and restored at the end; without the restore it would grow on every pass.
		GUIStyle iStyle = GUISkinSetter.GetStyle(infoStyle);
		int baseIStyle = iStyle.fontSize;
		iStyle.fontSize = (int)(baseIStyle!=0?(baseIStyle*scale):GUIBits.baseFontSize*scale);
		GUIBits.BeginGroup(container);
		Rect cRect = GUIBits.Mirror(GUIBits.ScaleToFit(closeButton,GUIBits.smallScreen,container));
		ButtonState state = GUIBits.Button(cRect,string.Empty,lastFId,GUISkinSetter.GetStyle(closeStyle));
		lastFId = state.fingerId;
		// A close press counts only when its finger id differs from the id held before this
		// assignment.
		if(state.down && lastFId != twoLastsFId)
		{
			nextMenu = null;
		}
		for(int i=0;i<infoGroups.Length;i++)
		{
			Rect dRect = GUIBits.ScaleToFit(infoGroups[i].button,GUIBits.smallScreen,container);
			dRect = GUIBits.Mirror(dRect);
			Texture2D curImage = (infoGroups[i].dependentComplete && (infoGroups[i].questAvailable || infoGroups[i].questComplete))
				?infoGroups[i].questImage:mysteryShot;
			if(curImage!=null)GUI.DrawTexture(dRect,curImage);
			if(checkMark!=null && infoGroups[i].questComplete)GUI.DrawTexture(dRect,checkMark);
			// The selected tile is overdrawn with highlightStyle and the rest with a style named
			// Blank; the button is drawn either way, so every tile stays clickable.
			GUIStyle mStyle = GUISkinSetter.GetStyle((infoDex==i)?highlightStyle:"Blank");
			if(GUI.Button(dRect,string.Empty,mStyle))
			{
				infoDex = i;
			}
		}
		Rect iRect = GUIBits.Mirror(GUIBits.ScaleToFit(infoBox,GUIBits.smallScreen,container));
		// With nothing selected (infoDex -1), the box stays empty.
		string curInfo = infoDex>=0?infoGroups[infoDex].GetInfo():string.Empty;
		GUI.Label(iRect,curInfo,iStyle);
		Menu buttonMenu = DrawMenuButtons(scale);
		// Applied after the close check, so a menu button press overrides the close button's null.
		if(buttonMenu!=null)nextMenu = buttonMenu;
		GUIBits.EndGroup();
		iStyle.fontSize = baseIStyle;
		return nextMenu;
	}
	/// <summary>
	/// Returns the menu of the last pressed button in array order, or null when none was pressed;
	/// finger ids are tracked on the target menu as in InventoryMenu.
	/// </summary>
	Menu DrawMenuButtons(float scale)
	{
		Menu nextMenu = null;
		for(int i=0;i<menuButtons.Length;i++)
		{
			Rect bRect = GUIBits.Mirror(MathBits.ScaleRect(menuButtons[i].button,scale));
			int curId = menuButtons[i].menu!=null?menuButtons[i].menu.lastFId:lastFId;
			ButtonState state = GUIBits.Button(bRect,string.Empty,curId,GUISkinSetter.GetStyle(menuButtons[i].styleName));			
			if(menuButtons[i].menu!=null)
				menuButtons[i].menu.lastFId = state.fingerId;
			else
				lastFId = (lastFId<0)?state.fingerId:lastFId;
			if(state.down)
			{
				nextMenu = menuButtons[i].menu;
			}
		}
		return nextMenu;
	}
	public override bool DrawPlayGUI ()
	{
		if(isHidden)
		{
			lastFId = -1;
			return false;
		}
		if(HideGUI.hide)
		{
			lastFId = -1;
			return false;
		}
		if(inputItemButtons != null && !inputItemButtons.CanDoAction())
		{
			lastFId = -1;
			return false;
		}
		// Also stays closed while DisallowDraw is in effect.
		if(!canDraw)
		{
			lastFId = -1;
			return false;
		}
		ButtonState state = GUIBits.Button(openButton.GetRect(),string.Empty,lastFId,GUISkinSetter.GetStyle(openStyle));
		lastFId = state.fingerId;
		if(state.down && lastFId != twoLastsFId)
		if(!CheckOverlap())
		{
			return true;	
		}
		return false;
	}
}
