/*
 * Runs the title flow as a state machine held in screenState. Update moves Opening to Eula on a
 * click or touch, and each OnGUI pass draws the current state inside the containment group, where
 * buttons switch state. After the licence comes a grid of save slots keyed "Game0", "Game1" and so
 * on. Picking one stores its key in GameSaver.profileName, and the ScaleGUI state then loads the
 * saved-game level or shows guiScaler's menu, followed by the tutorial choice, which loads the
 * opening level. A separate pair of states picks a slot and confirms its deletion.
 */
using UnityEngine;

public class ProfileSelect : MonoBehaviour {
	
	public GUISkin skin;
	public GUIScaler guiScaler;
	
	private ProfileScreenState screenState = ProfileScreenState.Opening;

	/// <summary>
	/// It is static so the tutorial choice outlives the scene load started in DrawTutorialOptions,
	/// and it is always set together with wordyTutorial.
	/// </summary>
	public static bool skipTutorial;
	
	//Open screen stuff
	public Rect titleRect = new Rect(0, 0, 50, 50);
	public string titleStyleName = "BanonkeyTitle";
	
	public Rect tapToStartRect = new Rect(0, 0, 50, 50);
	public string tapToStartStyleName = "BanonkeyTitle";

	// EULA
	public OneTimeEULA eula;
	
	//Select screen stuff
	public FloatingRect containmentRect = new FloatingRect();
	
	/// <summary>
	/// Each slot's rect and style pair by index, so profileStyles needs at least as many entries as
	/// profileRects. Slot i is saved under "Game" + i.
	/// </summary>
	public Rect[] profileRects = new Rect[0];
	public GUIStyle[] profileStyles = new GUIStyle[0];
	
	public Rect xButtonRect = new Rect(0, 0, 50, 50);
	public string xButtonStyleName = "DeleteProfileButton";
	
	/// <summary>
	/// Height of the caption placed directly under each slot rect, in the same layout units as the
	/// rects before ScaleToFit.
	/// </summary>
	public float profileTitleHeight = 50;
	public string profileTitleStyleName = "ProfileTitle";
	public string percentStyleName = "Percent";
	/// <summary>
	/// Progress value that GetPercent counts as 100 percent. Zero or less makes every saved slot
	/// read "0%".
	/// </summary>
	public int totalPercentValue = 100;
	
	public string blankStyleName = "Blank";
	
	public string deleteSelectTitle = string.Empty;
	public Rect deleteSelectTitleRect = new Rect(0, 0, 50, 50);
	public string deleteSelectTitleStyleName = string.Empty;
	
	//Delete screen stuff
	public Rect deleteScreenRect = new Rect(0, 0, 50, 50);
	public string deleteScreenStyleName = "DeleteScreen";
	
	public Rect yesButtonRect = new Rect(0, 0, 50, 50);
	public string yesButtonStyleName = "YesButton";
	
	public Rect noButtonRect = new Rect(0, 0, 50, 50);
	public string noButtonStyleName = "NoButton";
	
	public Rect goToDeleteRect = new Rect(0, 0, 50, 50);
	public string goToDeleteStyleName = "BlankButton";
	
	// Tutorial Options screen stuff
	public Rect tutorialOptMessRect = new Rect(0, 0, 50, 50);
	public string tutorialOptMess = string.Empty;
	public string tutorialOptMessStyleName = string.Empty;
	
	public Rect tutorialSkipRect = new Rect(0, 0, 50, 50);
	public string tutorialSkipText = string.Empty;
	public string tutorialSkipStyleName = string.Empty;
	
	public Rect tutorialWordyRect = new Rect(0, 0, 50, 50);
	public string tutorialWordyText = string.Empty;
	public string tutorialWordyStyleName = string.Empty;
	
	public Rect tutorialSilentRect = new Rect(0, 0, 50, 50);
	public string tutorialSilentText = string.Empty;
	public string tutorialSilentStyleName = string.Empty;

	/// <summary>
	/// Slot index chosen on the delete-select screen, or -1 when none is pending.
	/// </summary>
	private int profileToDelete = -1;
	
	/// <summary>
	/// Containment rect for the current pass. It is refreshed at the start of OnGUI and used by
	/// every ScaleToFit call.
	/// </summary>
	private Rect conRect = new Rect(0, 0, 0, 0);

	private string newGameLevelName = "OpeningSequence";
	private string oldGameLevelName = "CharacterLoad";

	public static bool wordyTutorial = true;

	public void OnGUI()
	{
		GUI.skin = skin;
		conRect = containmentRect.GetRect();
		GUIBits.BeginGroup(conRect);
		
		switch(screenState)
		{
		case ProfileScreenState.Opening:
			DrawOpening();
			break;
		case ProfileScreenState.Eula:
			// The group is closed while the EULA draws, as it centres its box on the whole screen.
			GUIBits.EndGroup();
			DrawEula();
			GUIBits.BeginGroup(conRect);
			break;
		case ProfileScreenState.SelectProfile:
			DrawProfileSelect();
			break;
		case ProfileScreenState.Delete:
			DrawDelete();
			break;
		case ProfileScreenState.SelectDelete:
			DrawDeleteSelect();
			break;
		case ProfileScreenState.ScaleGUI:
			// The group is closed so guiScaler draws in screen space, then reopened so the final
			// EndGroup stays balanced.
			GUIBits.EndGroup();
			// When GameSaver reports a save, the saved-game level loads. Otherwise guiScaler's
			// menu is drawn on each pass until it returns null, which moves on to the tutorial
			// choice.
			if(GameSaver.HasSaveGame())
			{
				LoadingScreen.LoadLevel(oldGameLevelName);
			}
			else if(guiScaler.DrawMenuGUI() == null)
			{
				screenState = ProfileScreenState.TutorialOpt;
			}
			GUIBits.BeginGroup(conRect);
			break;
		case ProfileScreenState.TutorialOpt:
			DrawTutorialOptions();
			break;
		}
		
		GUIBits.EndGroup();
	}
	
	private void DrawEula()
	{
		// A missing EULA component counts as accepted, so this state passes straight on to the
		// slot grid.
		if(eula == null || eula.Draw()) screenState = ProfileScreenState.SelectProfile;
	}

	private void DrawOpening()
	{	
		Rect scaledRect = GUIBits.ScaleToFit(titleRect,GUIBits.smallScreen, conRect);
		GUI.Label(scaledRect, string.Empty, GUI.skin.GetStyle(titleStyleName));
		
		scaledRect = GUIBits.ScaleToFit(tapToStartRect, GUIBits.smallScreen, conRect);
		GUI.Label(scaledRect, string.Empty, GUI.skin.GetStyle(tapToStartStyleName));
	}
	
	private void DrawProfileSelect()
	{
		// Ratio of the drawn containment height to its configured height, used to grow fonts. For
		// example, 600 / 300 gives 2, which turns size 20 into 40.
		float extraHeightScale = conRect.height / containmentRect.rect.height;
		GUIStyle profTitleStyle = GUI.skin.GetStyle(profileTitleStyleName);
		int savedFontSize = profTitleStyle.fontSize;
		// Skin styles are shared objects, so the scaled size is put back after drawing; leaving it
		// in place would compound the scale on every pass. A font size of 0 falls back to
		// GUIBits.baseFontSize times the ratio.
		profTitleStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
		for(int i = 0 ; i < profileRects.Length ; i ++)
		{
			bool hasSaveGame = GameSaver.HasSaveGame("Game" + i);
			// Slot 0 reads "Game 1" when it has a save and "New Game" otherwise, while its save
			// key stays "Game0".
			string title = hasSaveGame ? "Game " + (i+1) : "New Game";
			string profileName = "Game" + i;
			
			// The caption sits just below the slot with the same x and width and a height of
			// profileTitleHeight, and it is scaled like the slot itself.
			Rect titleRect = new Rect(profileRects[i].x, profileRects[i].y+profileRects[i].height, profileRects[i].width, profileTitleHeight);
			titleRect = GUIBits.ScaleToFit(titleRect, GUIBits.smallScreen, conRect);
			GUI.Label(titleRect, title, profTitleStyle);
			
			GUIStyle percentStyle = profileStyles[i];
			int savedPercentFontSize = percentStyle.fontSize;
			percentStyle.fontSize = (int)(savedPercentFontSize != 0 ? savedPercentFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
			// Empty slots show no percentage.
			string percentText = hasSaveGame ? GetPercent(profileName) : string.Empty;
			
			Rect scaledRect = GUIBits.ScaleToFit(profileRects[i], GUIBits.smallScreen, conRect);
			if(GUI.Button(scaledRect, percentText, percentStyle))
			{
				// LoadGame only changes state, so the rest of this pass still draws the slot grid.
				LoadGame(profileName);
			}
			percentStyle.fontSize = savedPercentFontSize;
		}
		profTitleStyle.fontSize = savedFontSize;
		GUIStyle deleteGameStyle = GUI.skin.GetStyle(goToDeleteStyleName);
		savedFontSize = deleteGameStyle.fontSize;
		deleteGameStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
		
		Rect deleteGameRect = GUIBits.ScaleToFit(goToDeleteRect, GUIBits.smallScreen, conRect);
		if(GUI.Button(deleteGameRect, "Delete Game", deleteGameStyle))
		{
			screenState = ProfileScreenState.SelectDelete;
		}
		
		deleteGameStyle.fontSize = savedFontSize;
	}
	
	private void DrawDelete()
	{
		Rect scaledRect = GUIBits.ScaleToFit(deleteScreenRect, GUIBits.smallScreen, conRect);
		GUI.Label(scaledRect, string.Empty, GUI.skin.GetStyle(deleteScreenStyleName));
		
		scaledRect = GUIBits.ScaleToFit(yesButtonRect, GUIBits.smallScreen, conRect);
		// profileToDelete was set on the select screen. ExitDelete then clears it and returns to
		// the slot grid.
		if(GUI.Button(scaledRect, string.Empty, GUI.skin.GetStyle(yesButtonStyleName)))
		{
			GameSaver.DeleteGame("Game" + profileToDelete);
			ExitDelete();
		}
		scaledRect = GUIBits.ScaleToFit(noButtonRect, GUIBits.smallScreen, conRect);
		if(GUI.Button(scaledRect, string.Empty, GUI.skin.GetStyle(noButtonStyleName)))
		{
			ExitDelete();
		}
	
	}
	
	private void DrawDeleteSelect()
	{
		float extraHeightScale = conRect.height / containmentRect.rect.height;
		GUIStyle delScreenTitle = GUI.skin.GetStyle(deleteSelectTitleStyleName);
		int savedFontSize = delScreenTitle.fontSize;
		delScreenTitle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
		Rect delTitleRect = GUIBits.ScaleToFit(deleteSelectTitleRect, GUIBits.smallScreen, conRect);
		GUI.Label(delTitleRect, deleteSelectTitle, delScreenTitle);
		delScreenTitle.fontSize = savedFontSize;
		
		GUIStyle profTitleStyle = GUI.skin.GetStyle(profileTitleStyleName);
		savedFontSize = profTitleStyle.fontSize;
		profTitleStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
		for(int i = 0 ; i < profileRects.Length ; i ++)
		{
			string title = "Game " + (i+1);
			
			Rect titleRect = new Rect(profileRects[i].x, profileRects[i].y+profileRects[i].height, profileRects[i].width, profileTitleHeight);
			titleRect = GUIBits.ScaleToFit(titleRect, GUIBits.smallScreen, conRect);
			GUI.Label(titleRect, title, profTitleStyle);
			
			Rect scaledRect = GUIBits.ScaleToFit(profileRects[i], GUIBits.smallScreen, conRect);
			// The slot image is drawn as a label, and a button with the xButton style is laid over
			// the same rect, so pressing the slot marks it for deletion.
			GUI.Label(scaledRect, string.Empty, profileStyles[i]);
			
			if(GUI.Button(scaledRect, string.Empty, xButtonStyleName))
			{
				profileToDelete = i;
				screenState = ProfileScreenState.Delete;
			}
		}
		profTitleStyle.fontSize = savedFontSize;
		
		GUIStyle deleteGameStyle = GUI.skin.GetStyle(goToDeleteStyleName);
		savedFontSize = deleteGameStyle.fontSize;
		deleteGameStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * extraHeightScale : GUIBits.baseFontSize * extraHeightScale);
		
		Rect deleteGameRect = GUIBits.ScaleToFit(goToDeleteRect, GUIBits.smallScreen, conRect);
		// The same rect and style as "Delete Game" serve as the way back.
		if(GUI.Button(deleteGameRect, "Back", deleteGameStyle))
		{
			screenState = ProfileScreenState.SelectProfile;
		}
		
		deleteGameStyle.fontSize = savedFontSize;
	}
	
	private void DrawTutorialOptions()
	{
		bool madeChoice = false;
		Rect scaledRect = GUIBits.ScaleToFit(tutorialOptMessRect, GUIBits.smallScreen, conRect);
		// These styles are copies, so scaling them needs no restore. Unlike the other screens,
		// they scale by GUIBits.smallScreenScale, and only a positive size counts as set.
		GUIStyle messStyle = new GUIStyle(GUI.skin.GetStyle(tutorialOptMessStyleName));
		messStyle.fontSize = (int)(messStyle.fontSize > 0 ? messStyle.fontSize * GUIBits.smallScreenScale : GUIBits.baseFontSize * GUIBits.smallScreenScale);
		
		GUI.Label(scaledRect, tutorialOptMess, messStyle);
		
		scaledRect = GUIBits.ScaleToFit(tutorialSkipRect, GUIBits.smallScreen, conRect);
		GUIStyle skipStyle = new GUIStyle(GUI.skin.GetStyle(tutorialSkipStyleName));
		skipStyle.fontSize = (int)(skipStyle.fontSize > 0 ? skipStyle.fontSize * GUIBits.smallScreenScale : GUIBits.baseFontSize * GUIBits.smallScreenScale);
		// Skip sets skipTutorial and clears wordyTutorial, Wordy does the reverse, and Silent
		// clears both.
		if(GUI.Button(scaledRect, tutorialSkipText, skipStyle))
		{
			ProfileSelect.skipTutorial = true;
			ProfileSelect.wordyTutorial = false;
			madeChoice = true;
		}
		
		scaledRect = GUIBits.ScaleToFit(tutorialWordyRect, GUIBits.smallScreen, conRect);
		GUIStyle wordyStyle = new GUIStyle(GUI.skin.GetStyle(tutorialWordyStyleName));
		wordyStyle.fontSize = (int)(wordyStyle.fontSize > 0 ? wordyStyle.fontSize * GUIBits.smallScreenScale : GUIBits.baseFontSize * GUIBits.smallScreenScale);
		if(GUI.Button(scaledRect, tutorialWordyText, wordyStyle))
		{
			ProfileSelect.skipTutorial = false;
			ProfileSelect.wordyTutorial = true;
			madeChoice = true;
		}
		
		scaledRect = GUIBits.ScaleToFit(tutorialSilentRect, GUIBits.smallScreen, conRect);
		GUIStyle silentStyle = new GUIStyle(GUI.skin.GetStyle(tutorialSilentStyleName));
		silentStyle.fontSize = (int)(silentStyle.fontSize > 0 ? silentStyle.fontSize * GUIBits.smallScreenScale : GUIBits.baseFontSize * GUIBits.smallScreenScale);
		if(GUI.Button(scaledRect, tutorialSilentText, silentStyle))
		{
			ProfileSelect.skipTutorial = false;
			ProfileSelect.wordyTutorial = false;
			madeChoice = true;
		}
		
		// The level loads after the flags are set, from whichever button was clicked.
		if(madeChoice) LoadingScreen.LoadLevel(newGameLevelName);
		
	}
	
	private void ExitDelete()
	{
		profileToDelete = -1;
		screenState = ProfileScreenState.SelectProfile;
	}
	
	/// <summary>
	/// Records the chosen key for GameSaver and hands over to the ScaleGUI state on the next pass.
	/// A key with no save is first passed to GameSaver.DeleteGame.
	/// </summary>
	private void LoadGame(string profName)
	{
		GameSaver.profileName = profName;
		screenState = ProfileScreenState.ScaleGUI;
		
		if(!GameSaver.HasSaveGame(profName))
		{
			GameSaver.DeleteGame(profName);
		}
	}
	
	private string GetPercent(string profName)
	{
		int curPer = GameSaver.GetPercentValue(profName);
		// This guards the division. Otherwise the value is floored: for example, 37 of 50 gives
		// 3700 / 50 = 74, shown as "74%".
		if(totalPercentValue <= 0) return "0%";
		int percent = Mathf.FloorToInt((float)(curPer * 100) / totalPercentValue);
		return percent + "%";
	}
	
	public void Update()
	{
		if(screenState == ProfileScreenState.Opening)
		{
			// Any mouse press or touch on the title screen opens the licence, and other states
			// ignore input here.
			if(Input.GetMouseButtonDown(0) || Input.touchCount > 0)
			{
				screenState = ProfileScreenState.Eula;
			}
		}
	}
}
