/*
 * Holds the player's items as an array of type/quantity entries behind a singleton; static
 * wrappers forward to the live instance. AddStoreItem merges by type, clamps to per-type maxima
 * and can trigger the GotTheThing display. UseInvItem and CheckCanUseItem spend or test
 * quantities. A negative quantity means an infinite stock: adds leave it unchanged, and uses
 * succeed without reducing it. A two-step hold lets a caller reserve an item with HoldUseItem,
 * then spend it with CompleteUseHold or drop it with CancelUseHold. Images, sounds, display
 * objects and maxima are arrays indexed by the ItemType's integer value.
 */
using UnityEngine;
using System.Collections.Generic;

// Manages an item's worldiness + inventory existance
[AddComponentMenu("Banonkey/Interaction/Inventory")]
public class Inventory : MonoBehaviour {
	public static Inventory use = null;
	private StoreObject[] _items = new StoreObject[0];
	public StoreObject[] items => _items;

	public StoreObject[] startingItems = new StoreObject[] {
		new StoreObject(ItemType.Banana, 10)
	};
	public GotTheThing gotTheThing;
	public Vector2 barSize = new Vector2(100, 25);
	public Texture2D[] itemImages = new Texture2D[0];
	/// <summary>
	/// Indexed by (int)ItemType. A missing index or a negative entry means the type has no cap.
	/// </summary>
	public int[] itemMaxes = new int[0];
	public AudioClip[] itemSounds = new AudioClip[0];
	public GameObject[] displayObjects = new GameObject[0];

	// Singleton pattern check
	public void Awake() {
		if (use != null && use != this) {
			Debug.Log("There can be only one Inventory");
			Destroy(this);
			return;
		}
		use = this;
	}

	public void Start() {
		// A saved game gets back the items of its last save, so starting items are only granted on a fresh game.
		if (GameSaver.HasSaveGame()) {
			_items = GameSaver.LoadItems();
			return;
		}

		// Ensures a Banonkey entry exists from the start, even at zero. Starting items are added
		// without triggering the display.
		AddItem(new StoreObject(ItemType.Banonkey, 0), false, false);
		for (int i = 0; i < startingItems.Length; i++) {
			AddItem(startingItems[i], false, false);
		}
	}

	public static void AddItem(ItemType itemType) {
		use.AddStoreItem(new StoreObject(itemType, 1), true, false);
	}

	public static void AddItem(ItemType itemType, int q, bool doGotThing = true, bool forceThing = false) {
		use.AddStoreItem(new StoreObject(itemType, q), doGotThing, forceThing);
	}

	public static void AddItem(StoreObject item, bool doGotThing = true, bool forceThing = false) {
		use.AddStoreItem(item, doGotThing, forceThing);
	}

	public void AddStoreItem(StoreObject item, bool doGotThing = true, bool forceThing = false) {
		// The display runs before the merge, whatever the quantity.
		if (gotTheThing != null && doGotThing) {
			gotTheThing.DoThing(item.itemType, forceThing);
		}

		int dex = FindItem(item.itemType);
		int itemDex = (int) item.itemType;
		if (dex >= 0) {
			// Infinite (negative) stocks are skipped entirely, so adding never turns them finite.
			if (_items[dex].quantity >= 0) {
				_items[dex].quantity += item.quantity;
				if (itemDex >= 0 && itemDex < itemMaxes.Length && itemMaxes[itemDex] >= 0) {
					// Example: max 99, have 95, add 10 gives 105, clamped to 99.
					_items[dex].quantity = _items[dex].quantity > itemMaxes[itemDex] ? itemMaxes[itemDex] : _items[dex].quantity;
				}
			}
		} else {
			List<StoreObject> list = new List<StoreObject>(_items);
			// The entry stored is a freshly built StoreObject, not the one passed in.
			item = new StoreObject(item.itemType, item.quantity);
			if (itemDex >= 0 && itemDex < itemMaxes.Length && itemMaxes[itemDex] >= 0) {
				// A negative quantity is never above the max, so it passes through, and a new
				// entry can start out infinite.
				item.quantity = item.quantity > itemMaxes[itemDex] ? itemMaxes[itemDex] : item.quantity;
			}
			list.Add(item);
			_items = list.ToArray();
		}
	}

	public static bool UseItem(ItemType itemType) {
		return use.UseInvItem(itemType, 1);
	}

	public static bool UseItem(ItemType itemType, int q) {
		return use.UseInvItem(itemType, q);
	}

	public bool UseInvItem(ItemType itemType, int q) {
		int dex = FindItem(itemType);
		if (dex < 0)
			return false;
		// Example: with 3 held, using 5 returns false and nothing changes. With -1 held, the use
		// succeeds and the stock stays -1.
		if (_items[dex].quantity >= q) {
			_items[dex].quantity -= q;
			return true;
		} else if (_items[dex].quantity < 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Type reserved by HoldUseItem; Unknown means no hold is pending.
	/// </summary>
	private static ItemType holdItem = ItemType.Unknown;
	public static bool HoldUseItem(ItemType item) {
		// Only checks availability; nothing is spent until CompleteUseHold.
		if (use.CheckCanUseItem(item, 1)) {
			holdItem = item;
			return true;
		}
		return false;
	}

	public bool CheckCanUseItem(ItemType item, int q) {
		int dex = FindItem(item);
		if (dex < 0)
			return false;
		if (_items[dex].quantity >= q)
			return true;
		else if (_items[dex].quantity < 0)
			return true;
		return false;
	}

	public static void CompleteUseHold() {
		if (holdItem != ItemType.Unknown) {
			// Spends one of the held type, and the hold is cleared afterward either way.
			UseItem(holdItem);
		}
		holdItem = ItemType.Unknown;
	}

	public static void CancelUseHold() {
		holdItem = ItemType.Unknown;
	}

	public int FindItem(ItemType itemType) {
		for (int i = 0; i < _items.Length; i++) {
			if (_items[i].itemType == itemType)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Antidote counts as a potion here, but GetPotionHealAmount gives it 0.
	/// </summary>
	public static bool CheckIfPotion(ItemType itemType) {
		switch (itemType) {
		case ItemType.Burger:
		case ItemType.Smoothie:
		case ItemType.GlugBottle:
		case ItemType.GlugJug:
		case ItemType.Antidote:
			return true;
		}
		return false;
	}

	public static int GetPotionHealAmount(ItemType itemType) {
		switch (itemType) {
		case ItemType.Burger:
			return 50;
		case ItemType.Smoothie:
			return 20;
		case ItemType.GlugBottle:
			return 40;
		case ItemType.GlugJug:
			return 30;
		}
		return 0;
	}

	public static bool CheckIfAmmo(ItemType itemType) {
		switch (itemType) {
		case ItemType.GlueBomb:
		case ItemType.Bomb:
		case ItemType.BugBomb:
		case ItemType.StarFruit:
		case ItemType.Banana:
		case ItemType.Coconut:
		case ItemType.Watermelon:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Covers the same seven ammo types as CheckIfAmmo; AmmoTypeToItemType below is its exact
	/// inverse. Any other type maps to Unknown.
	/// </summary>
	public static AmmoType ItemTypeToAmmoType(ItemType s) {
		switch (s) {
		case ItemType.Banana:
			return AmmoType.Banana;
		case ItemType.Watermelon:
			return AmmoType.Watermelon;
		case ItemType.Coconut:
			return AmmoType.Coconut;
		case ItemType.GlueBomb:
			return AmmoType.Glue;
		case ItemType.Bomb:
			return AmmoType.Bomb;
		case ItemType.BugBomb:
			return AmmoType.BugBomb;
		case ItemType.StarFruit:
			return AmmoType.StarFruit;
		}
		return AmmoType.Unknown;
	}

	public static ItemType AmmoTypeToItemType(AmmoType a) {
		switch (a) {
		case AmmoType.Banana:
			return ItemType.Banana;
		case AmmoType.Watermelon:
			return ItemType.Watermelon;
		case AmmoType.Coconut:
			return ItemType.Coconut;
		case AmmoType.Glue:
			return ItemType.GlueBomb;
		case AmmoType.Bomb:
			return ItemType.Bomb;
		case AmmoType.BugBomb:
			return ItemType.BugBomb;
		case AmmoType.StarFruit:
			return ItemType.StarFruit;
		}
		return ItemType.Unknown;
	}

	public static int GetAmount(ItemType itemType) {
		// Returns 0 when there is no instance or no entry for the type, and a negative value for
		// infinite stock.
		return use == null ? 0 : use.GetItemAmount(itemType);
	}

	public int GetItemAmount(ItemType itemType) {
		for (int i = 0; i < _items.Length; i++) {
			if (_items[i].itemType == itemType)
				return _items[i].quantity;
		}
		return 0;
	}

	public static bool CheckInfinite(ItemType itemType) {
		// An absent type reads as 0 here, so it counts as not infinite.
		return use.GetItemAmount(itemType) < 0;
	}

	public static Texture2D GetItemImage(ItemType it) {
		return use.ItemImage(it);
	}

	public Texture2D ItemImage(ItemType it) {
		// An out-of-range index returns null rather than throwing; the same pattern is used for
		// sounds and display objects.
		int iDex = (int) it;
		if (iDex < 0 || iDex >= itemImages.Length)
			return null;
		return itemImages[iDex];
	}

	public static AudioClip GetItemSound(ItemType it) {
		return use.ItemSound(it);
	}

	public AudioClip ItemSound(ItemType it) {
		int iDex = (int) it;
		if (iDex < 0 || iDex >= itemSounds.Length)
			return null;
		return itemSounds[iDex];
	}

	public static GameObject GetDisplayObject(ItemType it) {
		return use.DisplayObject(it);
	}

	public GameObject DisplayObject(ItemType it) {
		int iDex = (int) it;
		if (iDex < 0 || iDex >= displayObjects.Length)
			return null;
		return displayObjects[iDex];
	}
}
