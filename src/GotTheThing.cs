/*
 * Runs the one-per-scene sequence shown when the player receives an item. DoThing records the item
 * in GameSaver, locks the player and camera, and starts a fade-in. During it, Update turns the
 * character toward the camera and slides the camera to an offset point. When the fade-in finishes,
 * the display object is spawned and spun, and OnGUI types out the pages in thingInfo for that
 * item. StopThing unlocks everything and starts a fade-out turn back; the static isDoingThing
 * stays true until that turn ends.
 */
using UnityEngine;

public class GotTheThing:Action
{
	public Transform displayPos;
	public Vector3 cameraOffset = new Vector3(0, 4, -1.5f);
	public float progMultiply = 10;
	public float rotSpeed = 300;
	public FloatingRect infoRect = new FloatingRect();
	public GUIStyle infoStyle = new GUIStyle();

	public ThingInfo[] thingInfo = new ThingInfo[0];
	
	/// <summary>
	/// Holds the integer value of the current ItemType, which is also the index into thingInfo; -1
	/// before any item.
	/// </summary>
	private int thingDex = -1;
	private int pageDex;
	private float startTime = -1;
	private bool isDisplay;
	
	private bool fadeIn = true;
	
	private bool settingPosition;
	private Vector3 cameraGoal;
	private Vector3 cameraOrig;
	private float rotGoal;
	private float rotOrig;
	private float progress;
	
	private GameObject curObject;
	
	private ItemType curThing;

	public ItemType[] ignoreThings = new ItemType[0];
	
	/// <summary>
	/// Awake sets this to the first instance; later instances log an error and remove themselves.
	/// </summary>
	public static GotTheThing use;

	private static bool _isDoingThing = false;
	public static bool isDoingThing { get{return _isDoingThing;}}

	public void Awake()
	{
		if(use != null && use != this)
		{
			Debug.LogError("There can be only one GotTheThing!");
			Object.Destroy(this);
			return;
		}
		
		use = this;
	}

	public void DoThing(ItemType it, bool forceThing = false)
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(displayPos == null)
		{
			return;
		}
		
		if(isDoingThing)
		{
			return;
		}
		
		// An item already received is shown again only with forceThing, and the save record is
		// written only the first time.
		bool gotItBefore = GameSaver.CheckGotThing(it);
		if(!forceThing && gotItBefore)
		{
			return;
		}
		
		if(CheckIgnoreThings(it))
		{
			return;
		}
		
		if(!gotItBefore)
		{
			GameSaver.SetGotThing(it);
		}
		
		curThing = it;
		_isDoingThing = true;
		fadeIn = true;
		settingPosition = true;
		isDisplay = false;
		progress = 0;
		pageDex = 0;
		
		behaviourControl.LockCharacter();
		CameraAgent.isLocked = true;
		PlayerMarker.StartPlayerBusy();
		ConversationTree.isVisible = false;
		behaviourControl.animControl.PlayOneShot("YouGotTheThing");
		
		CalcCameraGoal();
		CalcPlayerRot();

	}
	
	public void StopThing()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(displayPos == null)
		{
			return;
		}
		
		// Ignored while turning, so a stop cannot begin during the fade-in or repeat during the
		// fade-out.
		if(settingPosition)
		{
			return;
		}
		
		// Starts the fade-out turn back to rotOrig; Update clears isDoingThing when the turn ends.
		fadeIn = false;
		settingPosition = true;
		isDisplay = false;
		progress = 0;
		
		if(curObject != null)
		{
			Object.Destroy(curObject);
		}
		
		CameraAgent.isLocked = false;
		behaviourControl.animControl.ChangeAnimation();
		ConversationTree.isVisible = true;
		behaviourControl.UnlockCharacter();
		PlayerMarker.StopPlayerBusy();
	}
	
	private void CalcCameraGoal()
	{
		cameraOrig = Camera.main.transform.position;
		Vector3 toPlayer = behaviourControl.position-Camera.main.transform.position;
		toPlayer.y = 0;
		toPlayer.Normalize();
		// This is toPlayer turned a quarter turn about y. With the default offset (0, 4, -1.5),
		// the goal is 4 units above the player and 1.5 back toward the camera's side.
		Vector3 right = new Vector3(toPlayer.z, 0, -toPlayer.x);
		cameraGoal = behaviourControl.position+right*cameraOffset.x+toPlayer*cameraOffset.z+Vector3.up*cameraOffset.y;
	}
	
	private void CalcPlayerRot()
	{
		rotOrig = behaviourControl.transform.eulerAngles.y;
		Vector3 localDirec = behaviourControl.transform.InverseTransformDirection(Camera.main.transform.position-behaviourControl.position);
		localDirec.y = 0;
		// Vector3.Angle is unsigned (0 to 180), so the sign of the local x picks the turn side.
		// For example, a camera 90 degrees to the character's left (x < 0) gives rotGoal = rotOrig
		// - 90.
		float angle = Vector3.Angle(Vector3.forward, localDirec);
		rotGoal = rotOrig+angle*Mathf.Sign(localDirec.x);
	}
	
	private void SpawnThing()
	{
		thingDex = (int)curThing;
		GameObject displayObject = Inventory.GetDisplayObject(curThing);
		if(displayObject == null)
		{
			// settingPosition was cleared just before this call, so StopThing proceeds and the
			// sequence goes straight to its fade-out.
			StopThing();
			return;
		}
		
		if(curObject != null)
		{
			Object.Destroy(curObject);
		}
		
		curObject = Object.Instantiate(displayObject, displayPos.position, Quaternion.identity) as GameObject;
	}
	
	private bool CheckIgnoreThings(ItemType it)
	{
		for( int i=0;i<ignoreThings.Length;i++)
		{
			if(ignoreThings[i] == it)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void Update()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(!isDoingThing )
		{
			return;
		}
		
		if(settingPosition)
		{
			// progress is not clamped, but Lerp clamps it. With progMultiply 10, each turn takes
			// about 0.1 seconds.
			progress += Time.deltaTime*progMultiply;
			if(fadeIn)
			{
				Vector3 eul = behaviourControl.transform.eulerAngles;
				eul.y = Mathf.Lerp(rotOrig, rotGoal, progress);
				behaviourControl.transform.eulerAngles = eul;
				
				Camera.main.transform.position = Vector3.Lerp(cameraOrig, cameraGoal, progress);
			}
			else
			{
				Vector3 eul = behaviourControl.transform.eulerAngles;
				eul.y = Mathf.Lerp(rotGoal, rotOrig, progress);
				behaviourControl.transform.eulerAngles = eul;
			}
			
			if(progress >= 1)
			{
				settingPosition = false;
				// Only the end of a fade-out releases the static flag, and only the end of a
				// fade-in turns the page display on.
				if(!fadeIn) _isDoingThing = false;
				isDisplay = fadeIn;
				startTime = GamePauser.time;
				if(fadeIn)
				{
					SpawnThing();
				}
			}
		}
		else if(curObject != null)
		{
			curObject.transform.Rotate(0, Time.deltaTime*rotSpeed, 0);
			// While the item spins, the camera keeps easing its view toward the display point.
			MathBits.SmoothLookAt(Camera.main.transform, displayPos.position-Camera.main.transform.position, 10.0f);
		}
		
		// Space advances a shown page even while the text is still typing.
		if(isDisplay && Input.GetKeyDown(KeyCode.Space))
		{
			NextPage();
		}
	}
	
	public void OnGUI()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(!isDoingThing )
		{
			return;
		}
		
		if(!isDisplay)
		{
			return;
		}
		
		// Moving past the last page ends the sequence here, as does an item with no thingInfo
		// entry.
		if(thingDex < 0 || thingDex >= thingInfo.Length || pageDex < 0 || pageDex >= thingInfo[thingDex].pages.Length)
		{
			StopThing();
			return;
		}
		
		string writtenWord = WordTyper.TypeWord(thingInfo[thingDex].pages[pageDex], startTime, true);
		
		// The page counts as finished once the typed text reaches its full length; only then does
		// a full-screen blank button advance it.
		bool wordFinished = writtenWord.Length == thingInfo[thingDex].pages[pageDex].Length;
		
		// The font size is scaled just for this draw and restored at the end, so the stored style
		// keeps its base size. A size of 0 uses GUIBits.baseFontSize.
		int savedFontSize = infoStyle.fontSize;
		infoStyle.fontSize = (int)(savedFontSize != 0 ? savedFontSize*GUIBits.heightScale : GUIBits.baseFontSize*GUIBits.heightScale);
		
		GUI.Label(infoRect.GetRect(), writtenWord, infoStyle);
		
		if(wordFinished && GUI.Button(GUIBits.screenRect, string.Empty, GUISkinSetter.GetStyle("Blank")))
		{
			NextPage();
		}
		
		infoStyle.fontSize = savedFontSize;
	}
	
	public override bool CanDoAction()
	{
		return isActive && GamePauser.isPlaying && !StateHide() && !LoadingScreen.isLoading;
	}
	
	public void NextPage()
	{
		pageDex++;
		// Resetting startTime makes WordTyper type the new page from its first character.
		startTime = GamePauser.time;
	}
}
