/*
 * Shows typed info pages about the character the player targets. DrawPlayGUI offers a button while
 * targeting, and opens the menu on a press or at once for a type not yet seen. DrawMenuGUI records
 * the type as seen, types out the current page of targetInfo for that type, and advances on a tap
 * or Space.
 */
using UnityEngine;

[System.Serializable]
public class TargetInfo
{
	public string[] pages = new string[0];
}

public class TargetMenu : Menu {

	public ZTargeting zTargeting;
	
	public FloatingRect infoRect = new FloatingRect();
	public GUIStyle infoStyle = new GUIStyle();
	
	public FloatingRect buttonRect = new FloatingRect();
	public GUIStyle buttonStyle = new GUIStyle();
	
	public QuestDisplay questDisplay;
	
	public TargetInfo[] targetInfo = new TargetInfo[0];
	
	private int pageDex;
	private float startTime = -1;
	
	private CharacterType curType;
	
	/// <summary>
	/// This has a side effect: it refreshes curType from the current marker, resetting it to
	/// Unknown when nothing is targeted. It is true only for a type GameSaver has not recorded.
	/// </summary>
	private bool newTarget
	{
		get
		{
			curType = CharacterType.Unknown;
			if(zTargeting == null || !zTargeting.isTargeting) return false;
			TargetMarker marker = zTargeting.curTarget;
			if(marker == null) return false;
			curType = marker.GetInfoType();
			return !GameSaver.CheckTarget(curType);
		}
	}

	private bool isDisplay;
	private bool isDoneTyping;
	
	public override bool DrawPlayGUI()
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
		// With no targeting, or while it cannot act, the quest display is allowed back and the
		// tracked finger is dropped.
		if(zTargeting == null || !zTargeting.CanDoAction())
		{
			questDisplay.AllowDraw();
			lastFId = -1;
			return false;
		}
		
		bool isNew = newTarget;
		
		bool isTargeting = zTargeting != null && zTargeting.isTargeting && zTargeting.hasTarget;
		
		ButtonState state = new ButtonState();
		
		if(isNew || isTargeting)
		{
			state = GUIBits.Button(buttonRect.GetRect(), string.Empty, lastFId, buttonStyle);
			lastFId = state.fingerId;
			questDisplay.DisallowDraw();
		
		}
		else
		{
			questDisplay.AllowDraw();
		}
		
		
		// This reads as isNew || (isTargeting && state.down && !CheckOverlap()), so an unseen type
		// opens without a press.
		if(isNew || isTargeting && state.down && !CheckOverlap())
		{
			StartInfoDisplay();
			return true;
		}
		return false;
	}
	
	public override void ForceStartDraw()
	{
		StartInfoDisplay();
	}
	
	private void StartInfoDisplay()
	{
		pageDex = 0;
		startTime = Time.time;
	}
	
	public override Menu DrawMenuGUI()
	{
		isDisplay = true;
		if(newTarget)
		{
			GameSaver.SetTarget(curType);
		}
		
		string info = SelectInfo();
		// Returns null rather than this once pageDex passes the last page, or when the target's
		// type has no entry.
		if(info.Length <= 0) return null;
		int savedFontSize = infoStyle.fontSize;
		infoStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize * GUIBits.heightScale : GUIBits.baseFontSize * GUIBits.heightScale);
		
		string typedInfo = WordTyper.TypeWord(info, startTime, false);
		isDoneTyping = typedInfo.Length == info.Length;
		
		GUI.Label(infoRect.GetRect(), typedInfo, infoStyle);
		
		infoStyle.fontSize = savedFontSize;
		// Paging waits until the whole page is typed, and NextPage restarts typing for the next
		// page.
		if(isDoneTyping && GUI.Button(GUIBits.screenRect, string.Empty, GUISkinSetter.GetStyle("Blank")))
		{
			NextPage();
		}
		return this;
	}
	
	private string SelectInfo()
	{
		// targetInfo is indexed by the type's numeric value, and a value of 0 yields no text.
		int typeDex = (int)curType;
		if(typeDex == 0) return string.Empty;
		if(typeDex < 0 || typeDex >= targetInfo.Length) return string.Empty;
		if(pageDex < 0 || pageDex >= targetInfo[typeDex].pages.Length) return string.Empty;
		return targetInfo[typeDex].pages[pageDex];
	}
	
	public void Update()
	{
		// isDisplay is set on each pass that draws the menu and cleared here, so the camera turns
		// toward the target only while the info shows.
		if(!isDisplay) return;
		if(zTargeting == null) return;
		MathBits.SmoothLookAt(Camera.main.transform, zTargeting.targetPosition - Camera.main.transform.position, 10);
		isDisplay = false;

		if(isDoneTyping && Input.GetKeyDown(KeyCode.Space))
		{
			NextPage();
		}
	}
	
	public void NextPage()
	{
		pageDex ++;
		startTime = Time.time;
	}
}
