/*
 * Runs a full-screen inventory menu. A play-time button opens it, and while open it lays out item
 * tiles, use-it slots, quantity labels and a description box inside a container scaled to fit the
 * screen. A drag starts when a tile is pressed, either through the GUI button or, for the mouse,
 * by the hit test in Update. DrawDrag makes the item image follow the pointer, and Update calls
 * DropItem when the touch or mouse button is released, which assigns the item to the nearest
 * use-it slot within reach.
 */
using UnityEngine;
[AddComponentMenu("Elsatia/Behaviour/Actions/DisplayInventory")]
public class InventoryMenu : Menu
{
	/// <summary>
	/// Set by DrawMenuGUI and cleared at the end of Update, so drag handling in Update only runs
	/// while the menu is being drawn.
	/// </summary>
	bool isDrawing = false;
	public FloatingRect inventoryButton = new FloatingRect();
	public string buttonStyleName = string.Empty;
	public Rect exitButton = new Rect(0,0,50,50);
	public string exitButtonStyleName = string.Empty;
	public Rect inventoryContainer = new Rect(0,0,480,320);
	public InventoryItem[] itemButtons = new InventoryItem[0];
	public Rect[] useItButtons = new Rect[0];
	public InventoryItem[] quantityBars = new InventoryItem[0];
	public string itemTileStyleName = string.Empty;
	public string useItButtonBkgStyleName = "BlankButton";
	public MenuButton[] menuButtons = new MenuButton[0];
	public Rect descriptionBox = new Rect(0,0,50,50);
	public string[] itemDescriptions = new string[0];
	public string descripStyleName = string.Empty;
	public string bkgStyleName = string.Empty;
	public Rect numberRect = new Rect(0,0,16,16);
	public string numberStyleName = string.Empty;
	/// <summary>
	/// Index into itemButtons of the dragged item, or -1 when no drag is active; lastDragDex keeps
	/// the last dragged index after the drop so its description stays shown, and dragFId is the
	/// touch finger id, or -1 for a mouse drag.
	/// </summary>
	int dragDex = -1;
	int lastDragDex = -1;
	int dragFId = -1;

	/// <summary>
	/// Fit factor from SetInventoryScale, recomputed on each draw and reused by Update and DropItem
	/// for hit tests.
	/// </summary>
	float inventoryScale = 1;

	public AudioSource audioSource;
	public AudioClip itemClick;

	public float quantityPad = 35;

	public InputItemButtons inputItemButtons;

	/// <summary>
	/// Returns null without drawing when the linked InputItemButtons is inactive, which MenuControl
	/// treats as closing the menu. DrawDrag runs after DrawInventory so the dragged image is
	/// painted on top and outside the container group.
	/// </summary>
	public override Menu DrawMenuGUI ()
	{
		if(inputItemButtons != null && !inputItemButtons.isActive)	return null;
		isDrawing = true;
		Menu nextMenu = DrawInventory();
		DrawDrag();
		return nextMenu;
	}
	/// <summary>
	/// Each early exit resets lastFId to -1 so that the next press is seen as a new finger.
	/// </summary>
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
		ButtonState bs = GUIBits.Button(inventoryButton.GetRect(),string.Empty,lastFId,GUISkinSetter.GetStyle(buttonStyleName));
		lastFId = bs.fingerId;
		// A press counts only when its finger id differs from the one held before this assignment
		// and no overlapping menu claims that finger; opening also cancels any leftover drag.
		if(bs.down && lastFId != twoLastsFId)
		if(!CheckOverlap())
		{
			StopDrag();
			return true;		
		}
		return false;
	}
	void SetInventoryScale()
	{
		// Takes the smaller ratio so the container fits both ways; a 1280x640 screen with a
		// 480x320 container gives 2.67 and 2, so the scale is 2.
		float wScale = Screen.width/inventoryContainer.width;
		float hScale = Screen.height/inventoryContainer.height;
		inventoryScale = wScale<hScale?wScale:hScale;
	}
	Rect GetInventoryRect()
	{
		Rect newRect = inventoryContainer;
		// Centres the scaled container: at scale 2 on 1280x640, x = 640 - 240*2 = 160, y = 320 -
		// 160*2 = 0, size 960x640.
		newRect.x = Screen.width/2 - inventoryContainer.width/2*inventoryScale;
		newRect.y = Screen.height/2 - inventoryContainer.height/2*inventoryScale;
		newRect.width *= inventoryScale;
		newRect.height *= inventoryScale;
		return GUIBits.Mirror(newRect);
	}
	Menu DrawInventory()
	{
		Menu nextMenu = this;
		GUI.Box(GUIBits.screenRect,string.Empty,GUISkinSetter.GetStyle(bkgStyleName));
		SetInventoryScale();
		Rect container = GetInventoryRect();
		// Copied so that the scaled font size leaves the shared skin style unchanged.
		GUIStyle textStyle = new GUIStyle(GUISkinSetter.GetStyle(descripStyleName));
		textStyle.fontSize = (int)(GUIBits.baseFontSize*inventoryScale);
		GUIBits.BeginGroup(container);
		Rect cRect = GUIBits.Mirror(MathBits.ScaleRect(exitButton,inventoryScale));
		ButtonState bState = GUIBits.Button(cRect,string.Empty,lastFId,GUISkinSetter.GetStyle(exitButtonStyleName));
		lastFId = bState.fingerId;
		if(bState.down && lastFId != twoLastsFId)
		{
			// Closing also clears lastDragDex, so the description box starts empty the next time
			// the menu opens.
			lastDragDex = -1;
			nextMenu = null;
		}
		for(int i=0;i<menuButtons.Length;i++)
		{
			Rect bRect = GUIBits.Mirror(MathBits.ScaleRect(menuButtons[i].button,inventoryScale));
			// A button leading to another menu tracks its finger id on that menu; buttons without
			// a menu share this menu's lastFId and set it only while it is still -1.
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
		DrawItems();
		DrawUseItButtons();
		DrawQuantityBars();
		// The description follows the item type of the most recently dragged tile, used as an
		// index into itemDescriptions; a type outside that array shows an empty box.
		int itemIndex = lastDragDex>=0?(int)itemButtons[lastDragDex].itemType:-1;
		string description = (itemIndex >= 0 && itemIndex < itemDescriptions.Length)?itemDescriptions[itemIndex]:string.Empty;
		Rect textRect = GUIBits.Mirror(MathBits.ScaleRect(descriptionBox,inventoryScale));
		GUI.Label(textRect, description,textStyle);

		GUIBits.EndGroup();
		return nextMenu;
	}
	void DrawDrag()
	{
		// Stops when neither the drag's touch nor the left mouse button is still held.
		if(dragDex < 0)return;
		int curDex = GUIBits.GetTouchDexFromFId(dragFId);
		if(curDex < 0 && !Input.GetMouseButton(0)) return;
		Vector2 curVec = curDex>=0?Input.GetTouch(curDex).position:new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		// Input positions have their origin at the bottom-left, while GUI coordinates start at the
		// top-left.
		curVec.y = Screen.height - curVec.y;
		Rect curRect = new Rect(
			curVec.x - itemButtons[dragDex].rect.width*inventoryScale/2, 
			curVec.y - itemButtons[dragDex].rect.height*inventoryScale/2, 
			itemButtons[dragDex].rect.width*inventoryScale, 
			itemButtons[dragDex].rect.height*inventoryScale);
		Texture2D itemImage = Inventory.GetItemImage(itemButtons[dragDex].itemType);
		if(itemImage != null)GUI.DrawTexture(curRect,itemImage);
	}

	void DrawItems()
	{
		GUIStyle numStyle = new GUIStyle(GUISkinSetter.GetStyle(numberStyleName));
		numStyle.fontSize = (int)(GUIBits.baseFontSize*inventoryScale);
		for(int i=0;i<itemButtons.Length;i++)
		{
			Rect itemRect = GUIBits.Mirror(MathBits.ScaleRect(itemButtons[i].rect,inventoryScale));
			// Tiles pass -1 as the finger id; a press starts a drag only when none is running.
			ButtonState bState = GUIBits.Button(itemRect,string.Empty,-1,GUISkinSetter.GetStyle(itemTileStyleName));
			if(bState.down && dragDex<0)
			{
				StartDrag(i,bState.fingerId);
			}
			Texture2D itemImage = Inventory.GetItemImage(itemButtons[i].itemType);
			if(itemImage != null)GUI.DrawTexture(itemRect,itemImage);
			// The count sits in the tile's bottom-right corner: a 100x100 tile at (0,0) with a
			// 16x16 numberRect at scale 2 gives a 32x32 label at (68,68).
			Rect quanRect = new Rect(
				itemRect.x + itemRect.width - numberRect.width*inventoryScale,
				itemRect.y + itemRect.height - numberRect.height*inventoryScale,
				numberRect.width*inventoryScale,
				numberRect.height*inventoryScale);
			int itemCount = Inventory.GetAmount(itemButtons[i].itemType);
			// A negative amount is shown as 99.
			GUI.Label(quanRect,(itemCount<0)?"99":""+itemCount,numStyle);
		}
	}
	void DrawUseItButtons()
	{
		// Each slot shows the image of the item InputItemButtons holds at that slot index; the
		// button result is unused, since slots are filled by dropping onto them.
		for(int i=0;i<useItButtons.Length;i++)
		{
			Rect useRect = GUIBits.Mirror(MathBits.ScaleRect(useItButtons[i],inventoryScale));
			GUIBits.Button(useRect,string.Empty,-1,GUISkinSetter.GetStyle(useItButtonBkgStyleName));
			Texture2D itemImage = Inventory.GetItemImage(InputItemButtons.GetButtonItem(i));
			if(itemImage != null)GUI.DrawTexture(useRect,itemImage);
		}
	}
	void DrawQuantityBars()
	{
		for(int i=0;i<quantityBars.Length;i++)
		{
			Rect quanRect = GUIBits.Mirror(MathBits.ScaleRect(quantityBars[i].rect,inventoryScale));
			int itemCount = Inventory.GetAmount(quantityBars[i].itemType);
			GUIStyle bStyle = new GUIStyle(GUISkinSetter.GetStyle(quantityBars[i].styleName));
			bStyle.fontSize = (int)(GUIBits.baseFontSize*inventoryScale);
			bStyle.padding.left = (int)(bStyle.padding.left*inventoryScale);
			GUI.Label(quanRect,itemCount.ToString(),bStyle);
		}
	}
	public void Update()
	{
		// Update runs before the frame's OnGUI, so isDrawing reflects the previous draw.
		if(isDrawing)
		{
			if(dragDex >= 0)
			{
				// A touch drag ends when its touch ends or is cancelled, or when that finger is no
				// longer among the current touches.
				if(dragFId >= 0)
				{
					int curDex = GUIBits.GetTouchDexFromFId(dragFId);
					if(curDex >= 0 && Input.touchCount > 0)
					{
						Touch cur = Input.GetTouch(curDex);
						if(cur.phase == TouchPhase.Ended || cur.phase == TouchPhase.Canceled)
						{
							DropItem();
						}
					}
					else
					{
						DropItem();
					}
				}
				else
				{
					if(!Input.GetMouseButton(0))
					{
						DropItem();
					}
				}
			}
			else
			{
				// Mouse presses are hit-tested here in screen space against each scaled tile; the
				// first tile hit starts a drag with finger -1.
				if(Input.GetMouseButtonDown(0))
				{
					Vector2 cVec = new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y);
					Rect container = GetInventoryRect();
					for(int i=0;i<itemButtons.Length;i++)
					{
						Rect cRect = new Rect(
							itemButtons[i].rect.x*inventoryScale, 
							container.y + itemButtons[i].rect.y*inventoryScale,
							itemButtons[i].rect.width*inventoryScale, 
							itemButtons[i].rect.height*inventoryScale);
						// With a mirrored GUI, x is measured back from the container's right edge;
						// otherwise it is offset from the left edge.
						cRect.x = GUIBits.guiMirror?container.x + container.width - (cRect.x + cRect.width):container.x + cRect.x;
						if(cRect.Contains(cVec))
						{
							StartDrag(i,-1);
							break;
						}
					}
				}
			}
		}
		isDrawing = false;
	}
	void DropItem()
	{
		// Uses the touch position while the finger is still listed, otherwise the mouse position,
		// then finds the use-it slot whose centre is nearest.
		int curDex = GUIBits.GetTouchDexFromFId(dragFId);
		Vector2 cVec = curDex>=0?Input.GetTouch(curDex).position:new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		cVec.y = Screen.height - cVec.y;
		Rect container = GetInventoryRect();
		int useItIndex = -1;
		float closestDist = Mathf.Infinity;
		for(int i=0;i<useItButtons.Length;i++)
		{
			Rect cRect = new Rect(
				useItButtons[i].x*inventoryScale, 
				container.y + useItButtons[i].y*inventoryScale,
				useItButtons[i].width*inventoryScale, 
				useItButtons[i].height*inventoryScale);
			cRect.x = GUIBits.guiMirror?container.x + container.width - (cRect.x + cRect.width):container.x + cRect.x;
			Vector2 boxCenter = new Vector2(cRect.x+cRect.width/2,cRect.y+cRect.height/2);
			float tDist = Vector2.Distance(boxCenter,cVec);
			if(tDist < closestDist)
			{
				useItIndex = i;
				closestDist = tDist;
			}
		}
		if(useItIndex >= 0)
		{
			Vector2 slotSize = new Vector2(useItButtons[useItIndex].width*inventoryScale,useItButtons[useItIndex].height*inventoryScale);
			// The drop counts only within half the slot's diagonal: a 50x50 slot at scale 2 is
			// 100x100, giving a reach of about 70.7.
			float maxDis = slotSize.magnitude/2;
			if(closestDist <= maxDis)
			{
				InputItemButtons.SetButtonItem(useItIndex,itemButtons[dragDex].itemType);
			}
		}
		StopDrag();	
	}
	void StopDrag()
	{
		dragDex = -1;
		dragFId = -1;
	}
	void StartDrag(int dex, int finger)
	{
		dragDex = dex;
		lastDragDex = dex;


		// Without any touches, the drag is tracked through the mouse button instead.
		dragFId = (Input.touchCount>0)?finger:-1;

		if(audioSource != null && itemClick != null)
		{
			audioSource.PlayOneShot(itemClick);
		}
	}
}
