/*
 * Shows a book of full-screen page images as a menu, revealing more pages as the player collects
 * story pages. Textures load lazily from Resources by path and stay cached until the exit button
 * unloads them. A page turn from a side tap or a swipe changes pageDex at once and sets isSliding;
 * DrawMenuGUI then draws the new page sliding in beside the old one while Update advances
 * slideDist. ForceOpenPage lets other code ask DrawPlayGUI to open the book at a given set.
 */
using UnityEngine;

public class StoryBook : Menu {

	public Menu exitToMenu;
	
	public string[] bookPages = new string[0];
	private Texture2D[] loadedPages = new Texture2D[0];
	
	/// <summary>
	/// Page counts per set. The first N sets are readable, where N is the player's story page
	/// count; for example, {2, 3, 4} with 2 collected gives 5 pages.
	/// </summary>
	public int[] pageSets = new int[0];
	
	public float slideSpeed = 600f;
	private static float minSwipeDist = 50f;
	
	public FloatingRect exitRect = new FloatingRect();
	public GUIStyle exitStyle = new GUIStyle();
	
	public Texture2D leftArrow;
	public Texture2D rightArrow;
	
	public FloatingRect leftArrowRect = new FloatingRect();
	public FloatingRect rightArrowRect = new FloatingRect();

	
	public AudioSource source;
	public AudioClip clickSound;
	public AudioClip swipeSound;
	
	private int pageDex;
	private SwipeDirection swipeDirc;
	private float curSwipeDist;
	private bool didSwipe;
	private float slideDist;
	private bool isSliding;
	
	private bool isLoading;
	
	/// <summary>
	/// Static so ForceOpenPage works without an instance. The request is consumed on the next
	/// DrawPlayGUI call that gets past its hide checks.
	/// </summary>
	private static int forcePage = -1;
	private static bool doForceOpen;
	
	public void Awake()
	{
		loadedPages = new Texture2D[bookPages.Length];
	}
	
	public static void ForceOpenPage(int page)
	{
		forcePage = page;
		doForceOpen = true;
	}
	
	private void SetForcePageDex()
	{
		pageDex = 0;
		// Sums the sets before the requested one; for example, set 2 of {2, 3, 4} starts at page
		// 5.
		for(int i = 0 ; i < forcePage && i < pageSets.Length ; i ++)
		{
			pageDex += pageSets[i];
		}
		doForceOpen = false;
		forcePage = -1;

	}
	
	public override bool DrawPlayGUI()
	{
		if(isHidden) return false;
		if(HideGUI.hide) return false;
		if(GotTheThing.isDoingThing) return false;
		
		bool retVal = doForceOpen;
		
		if(doForceOpen)
		{
			SetForcePageDex();
		}
		return retVal;
	}
	
	private Texture2D GetPage(int dex)
	{
		if(loadedPages[dex] == null)
		{
			isLoading = true;
			// Marks a load in progress so Update holds the slide until both pages are cached.
			loadedPages[dex] = Resources.Load(bookPages[dex]) as Texture2D;
		}
		return loadedPages[dex];
	}
	
	private void UnloadPages()
	{
		for(int i = 0 ; i < loadedPages.Length ; i ++)
		{
			if(loadedPages[i] != null)
			{
				Resources.UnloadAsset(loadedPages[i]);
				loadedPages[i] = null;
			}
		}
	}
	
	public override Menu DrawMenuGUI()
	{
		ClampPageDex();
		if(pageDex < 0)
		{
			return exitToMenu;
		}
		GUI.DrawTexture(GetPrimaryRect(), GetPage(pageDex), ScaleMode.ScaleAndCrop);
		if(isSliding)
		{
			// While sliding, the outgoing page sits one index back in the turn's direction:
			// pageDex + 1 after turning left, and pageDex - 1 after turning right.
			int slideDex = pageDex + (swipeDirc == SwipeDirection.Left ? 1 : -1);
			GUI.DrawTexture(GetSlideRect(), GetPage(slideDex), ScaleMode.ScaleAndCrop);
		}
		else
		{
			if(leftArrow != null && pageDex > 0)
			{
				GUI.DrawTexture(leftArrowRect.GetRect(), leftArrow);
			}
			if(rightArrow != null && pageDex < GetPageAmount() - 1)
			{
				GUI.DrawTexture(rightArrowRect.GetRect(), rightArrow);
			}
				
			GUIStyle blank = GUISkinSetter.GetStyle("Blank");
			
			// The left and right quarters of the screen act as back and forward.
			Rect buttonRect = new Rect(0, 0, Screen.width/4, Screen.height);
			if(GUI.Button(buttonRect, string.Empty, blank))
			{
				pageDex --;
				
				swipeDirc = SwipeDirection.Left;
				isSliding = true;
				PlaySound(clickSound);
			}
			
			buttonRect.x = Screen.width - buttonRect.width;
			if(GUI.Button(buttonRect, string.Empty, blank))
			{
				pageDex ++;
				
				swipeDirc = SwipeDirection.Right;
				isSliding = true;
				PlaySound(clickSound);
			}
			
			if(CheckForSwipe())
			{
				pageDex += swipeDirc == SwipeDirection.Left ? -1 : swipeDirc == SwipeDirection.Right ? 1 : 0;
				isSliding = true;
				PlaySound(swipeSound);
			}
			
			if(isSliding)
			{
				// A turn past either end cancels the slide, and ClampPageDex pulls pageDex back on
				// the next pass.
				isSliding = pageDex >= 0 && pageDex < GetPageAmount();
				slideDist = 0;
			}

			// The exit button's tracked finger is stored on the parent menu when there is one, and
			// on this menu otherwise.
			int tempFid = exitToMenu != null ? exitToMenu.lastFId : lastFId;

			ButtonState buttonState = GUIBits.Button(exitRect.GetRect(), string.Empty, tempFid, exitStyle);
			
			if(exitToMenu != null)
			{
				exitToMenu.lastFId = buttonState.fingerId;
			}
			else
			{
				lastFId = buttonState.fingerId;
			}

			if(buttonState.down)
			{
				UnloadPages();
				return exitToMenu;
			}
		}
		return this;
	}
	
	public void PlaySound(AudioClip clip)
	{
		if(source == null || clip == null) return;
		source.PlayOneShot(clip);
	}
	
	private void ClampPageDex()
	{
		if(bookPages.Length <= 0)
		{
			pageDex = -1;
			return;
		}
		int pageAmount = GetPageAmount();
		if(pageAmount <= 0)
		{
			pageDex = -1;
			return;
		}
		// Readable pages are capped by both the unlocked count and the number of listed textures.
		int maxPages = bookPages.Length < pageAmount ? bookPages.Length : pageAmount;
		pageDex = pageDex < 0 ? 0 : pageDex < maxPages ? pageDex : maxPages-1;
	}
	
	private int GetPageAmount()
	{
		int storyPageAmount = Inventory.GetAmount(ItemType.StoryPage);
		int retVal = 0;
		for(int i = 0 ; i < storyPageAmount && i < pageSets.Length ; i ++)
		{
			retVal += pageSets[i];
		}
		return retVal;
	}
	
	private bool CheckForSwipe()
	{
		// Only one swipe counts per touch: after a swipe fires, nothing more counts until every
		// finger lifts, which also resets the distance.
		if(didSwipe && Input.touchCount > 0) return false;
		
		if(Input.touchCount <= 0)
		{
			curSwipeDist = 0;
			didSwipe = false;
			return false;
		}
		
		// Only the first touch's horizontal movement adds up.
		if(Input.touches[0].phase == TouchPhase.Moved) curSwipeDist += Input.touches[0].deltaPosition.x;
	
		if(Mathf.Abs(curSwipeDist) >= minSwipeDist)
		{
			// A finger moving left gives a negative x delta and pulls in the next page from the right.
			swipeDirc = curSwipeDist < 0 ? SwipeDirection.Right : SwipeDirection.Left;
			didSwipe = true;
			return true;
		}
		return false;
	}
	
	private Rect GetPrimaryRect()
	{
		if(!isSliding) return GUIBits.screenRect;
		
		Rect retVal = GUIBits.screenRect;
		// The new page starts a full screen off on the side it comes from and moves in by
		// slideDist, while GetSlideRect moves the old page out the same way. Both reach their end
		// positions when slideDist reaches Screen.width.
		retVal.x = swipeDirc == SwipeDirection.Left ? -Screen.width : Screen.width;
		
		retVal.x += slideDist * (swipeDirc == SwipeDirection.Left ? 1 : -1);
		
		return retVal;
	}
	
	private Rect GetSlideRect()
	{
		Rect retVal = GUIBits.screenRect;
		
		retVal.x += slideDist * (swipeDirc == SwipeDirection.Left ? 1 : -1);
		
		return retVal;
	}
	
	public void Update()
	{
		if(!isSliding) return;
		
		if(isLoading)
		{	
			// check to see if loaded
			int otherIndex = pageDex + (swipeDirc == SwipeDirection.Left ? 1 : -1);
			isLoading = !(loadedPages[pageDex] != null && loadedPages[otherIndex] != null);
		}
		else
		{
			// For example, a slideSpeed of 600 on a 1200-pixel-wide screen finishes a turn in two
			// seconds.
			slideDist += slideSpeed * Time.deltaTime;
		}
		
		if(slideDist >= Screen.width)
		{
			slideDist = Screen.width;
			isSliding = false;
		}
	}

}
