/*
 * Draws on-screen item buttons, each showing its assigned item's icon and count, and uses that
 * item when the button or an "Item Button" input is pressed. Using an item first takes a hold on
 * it from Inventory, then either fires it as ammo or drinks it as a potion, completing the hold on
 * success and cancelling it otherwise. Drinking puts the character in the Drink state with a drink
 * object attached at drinkPoint. Update returns the character to Idle once drinkLength seconds of
 * GamePauser time have passed.
 */
using UnityEngine;

public class InputItemButtons : InputControl
{
	private KnockOut myKnockOut;

	public static InputItemButtons use;

	public Transform drinkPoint;
	private GameObject curDrink;

	public FloatingRect[] itemButtons = new FloatingRect[0];
	public static int buttonCount {get{return use == null ? 0 : use.itemButtons.Length;}}

	public string buttonBkgStyleName = "BlankButton";
	
	public Rect numberRect = new Rect(0.0f, 0.0f, 25, 16);
	public string numberStyleName = string.Empty;

	public bool canDrink
	{
		// Drinking is refused while the character is jumping, falling or landing.
		get{return behaviourControl.state != CharacterState.Jump &&
				   behaviourControl.state != CharacterState.Fall &&
				   behaviourControl.state != CharacterState.Land;}
	}

	private int[] itemFIds = new int[0];
	private ItemType[] items = new ItemType[0];

	/// <summary>
	/// Reports the finger of the first button that holds one, or -1 if none does.
	/// </summary>
	public override int lastFingerId
	{
		get
		{
			for (int i = 0; i < itemFIds.Length; ++i)
			{
				if (itemFIds[i] >= 0) return itemFIds[i];
			}
			return -1;
		}
	}

	private float drinkStartTime = -1;
	private float drinkLength = 1.75f;

	public DrinkObject[] drinkObjects = new DrinkObject[0];

	public void Awake()
	{
		if (use != null && use != this)
		{
			Debug.Log("There can be only one InputItemButtons!");
			Destroy(gameObject);
			return;
		}

		use = this;

		// Both per-button arrays are sized from itemButtons here so OnGUI can index all three in
		// step; each finger id starts at -1, meaning no finger.
		itemFIds = new int[itemButtons.Length];
		for (int i = 0; i < itemFIds.Length; ++i)
		{
			itemFIds[i] = -1;
		}

		items = new ItemType[itemButtons.Length];
	}

	public void Start()
	{
		hideStates = new CharacterState[]{
			CharacterState.KnockOut,
			CharacterState.KnockOutFall,
			CharacterState.KnockOutLand,
			CharacterState.KnockOutGetUp,
			CharacterState.KnockOutBlackOut,
			CharacterState.BlackOut,
			CharacterState.BlockIdle,
			CharacterState.BlockPush,
			CharacterState.BlockPull,
			CharacterState.DoorRight,
			CharacterState.DoorLeft,
			CharacterState.ClimbShort,
			CharacterState.ClimbMedium,
			CharacterState.ClimbTall,
			CharacterState.ClimbLadder,
			CharacterState.ClimbLadderOffTop,
			CharacterState.Talk,
			CharacterState.Stun,
			CharacterState.Confuse,
			CharacterState.Drink
		};
	}

	public void OnGUI()
	{
		if (HideGUI.hide) {return;}
		if (!CanDoAction()) {return;}

		for (int i = 0; i < itemButtons.Length; ++i)
		{
			// The returned finger id is stored so the next frame's button call keeps following the
			// same touch.
			itemFIds[i] = DrawButton(itemButtons[i], items[i], itemFIds[i]);
		}
	}

	private int DrawButton(FloatingRect fRect, ItemType item, int fId)
	{
		Rect myRect = fRect.GetRect();
		ButtonState bs = GUIBits.Button(myRect, string.Empty, fId, GUISkinSetter.GetStyle(buttonBkgStyleName));

		Texture2D image = Inventory.GetItemImage(item);

		if (image != null)
		{
			GUI.DrawTexture(myRect, image);

			GUIStyle numberStyle = GUISkinSetter.GetStyle(numberStyleName);
			int ogNumFontSize = numberStyle.fontSize;
			// A zero font size falls back to the base size; either way the size is scaled by
			// guiScale and then restored after the label is drawn.
			numberStyle.fontSize = ogNumFontSize == 0 ? (int)(GUIBits.baseFontSize * GUIBits.guiScale) : (int)(ogNumFontSize * GUIBits.guiScale);
			Rect nRect = numberRect;

			// Pins the count to the button's bottom-right corner: a button at x 100 with width 80
			// and a number width of 25 puts the label at x 155.
			nRect.x = myRect.x + myRect.width - numberRect.width;
			nRect.y = myRect.y + myRect.height - numberRect.height;

			int itemCount = Inventory.GetAmount(item);
			// A negative count is shown as "99".
			string amount = itemCount < 0 ? "99" : itemCount.ToString();

			GUI.Label(nRect, amount, numberStyle);
			numberStyle.fontSize = ogNumFontSize;
		}

		if (bs.down)
		{
			UseItem(item);
		}

		return bs.fingerId;
	}

	private void UseItem(ItemType item)
	{
		// Nothing happens unless Inventory grants a hold; every path below either completes the
		// hold or reaches the cancel at the end.
		if (!Inventory.HoldUseItem(item)) {return;}

		if (Inventory.CheckIfAmmo(item))
		{
			//can we shoot?
			if (ShootBanana.Shoot(Inventory.ItemTypeToAmmoType(item)))
			{
				Inventory.CompleteUseHold();
				behaviourControl.audioControl.PlayOneShot(Inventory.GetItemSound(item));
				return;
			}
		}
		else if (Inventory.CheckIfPotion(item))
		{
			//can we drink?
			if (canDrink)
			{
				if (myKnockOut == null)
				{
					// Looked up once and cached for later drinks.
					myKnockOut = (behaviourControl.GetAction(typeof(KnockOut)) as KnockOut);
				}

				// A potion is drunk only when health is not full; otherwise control falls through
				// to the cancel below.
				if (myKnockOut != null && !myKnockOut.isFullHealth)
				{
					//drink
					if (item == ItemType.Antidote)
					{
						myKnockOut.StopPoison();
					}
					else
					{
						myKnockOut.AddSomeHealth(Inventory.GetPotionHealAmount(item));
					}
					Inventory.CompleteUseHold();

					behaviourControl.audioControl.PlayOneShot(Inventory.GetItemSound(item));
					StartDrinking(item);
					return;
				}
			}
		}

		// Reached when shooting fails, drinking is not allowed, or health is already full.
		Inventory.CancelUseHold();
	}

	private void StartDrinking(ItemType drink)
	{
		behaviourControl.ChangeState(CharacterState.Drink, false);
		PlayerMarker.StartPlayerBusy();

		drinkStartTime = GamePauser.time;

		if (drinkPoint != null)
		{
			if (curDrink != null)
			{
				// Only one drink object exists at a time; an earlier one is removed before the new
				// one is spawned.
				Destroy(curDrink);
			}

			GameObject drinkObject = GetDrinkObject(drink);
			if (drinkObject != null)
			{
				curDrink = Instantiate(drinkObject) as GameObject;
				curDrink.transform.parent = drinkPoint;
				curDrink.transform.localPosition = Vector3.zero;
				curDrink.transform.localRotation = Quaternion.identity;
			}
		}
	}

	private void StopDrinking()
	{
		behaviourControl.ChangeState(CharacterState.Idle, true);
		PlayerMarker.StopPlayerBusy();
		
		if (curDrink != null)
		{
			Destroy(curDrink);
		}
	}

	private GameObject GetDrinkObject(ItemType drink)
	{
		for (int i = 0 ; i < drinkObjects.Length; ++i)
		{
			if (drink == drinkObjects[i].type)
			{
				return drinkObjects[i].drink;
			}
		}
		return null;
	}

	public void Update()
	{
		if (CanDoAction() && Input.GetButtonDown("Item Button 1")) {UseItem(items[0]);}
		if (CanDoAction() && Input.GetButtonDown("Item Button 2")) {UseItem(items[1]);}
		
		// With the default length, a drink started at time 10.0 ends on the first Update after
		// time 11.75.
		if (behaviourControl.state == CharacterState.Drink &&
		    GamePauser.time > drinkStartTime + drinkLength)
		{
			StopDrinking();
		}		
	}
	
	public static void SetButtonItem(int dex, ItemType it)
	{
		if (use == null){return;}
		use.SetButton(dex, it);
	}
	
	public void SetButton(int dex, ItemType it)
	{
		// Out-of-range indexes are ignored.
		if (dex < 0 || dex >= items.Length) {return;}
		items[dex] = it;
	}
	
	public static ItemType GetButtonItem(int dex)
	{
		if (use == null){return ItemType.Unknown;}
		return use.GetButton(dex);
	}
	
	public ItemType GetButton(int dex)
	{
		if (dex < 0 || dex >= items.Length) {return ItemType.Unknown;}
		return items[dex];	
	}

	public override bool CompareLastFId(int comp)
	{
		for (int i = 0; i < itemFIds.Length; ++i)
		{
			// Buttons with no finger are skipped, so -1 never counts as a match.
			if (itemFIds[i] < 0) {continue;}
			if (itemFIds[i] == comp) {return true;}
		}
		
		return false;
	}
}
