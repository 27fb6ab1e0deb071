/*
 * Checks the inventory menu: HUD counts, opening it by button, dragging an item icon onto an
 * item-button slot or into empty space, item descriptions, closing it, and refusing to open while
 * locked. Scene builds a player with 10 bananas and an infinite coconut, an ItemDisplay for
 * watermelon, banana and coconut, InputItemButtons built inactive then switched on, and an
 * InventoryMenu inside a MenuControl. The textures and bc are static so Center and the lock test
 * can reach them; each Scene call replaces bc. Drag takes three frames: press, move, release.
 */
using UnityEngine;
using Xunit;

public class J24_InventoryMenuTests {
	static Texture2D banana = new Texture2D(8, 8), coconut = new Texture2D(8, 8);
	static BehaviourControl bc;
	static InventoryMenu Scene() {
		var p = World.Make("Player", Vector3.zero);
		p.AddComponent<PlayerMarker>();
		bc = p.AddComponent<BehaviourControl>();
		var inv = p.AddComponent<Inventory>();
		inv.startingItems = new[] { new StoreObject(ItemType.Banana, 10), new StoreObject(ItemType.Coconut, -1) };
		// Images and descriptions are indexed by item type, with index 0 left empty.
		inv.itemImages = new[] { null, banana, coconut };
		var hud = p.AddComponent<ItemDisplay>();
		hud.behaviourControl = bc;
		hud.items = new[] { ItemType.Watermelon, ItemType.Banana, ItemType.Coconut };
		var go = World.Make("Inventory", Vector3.zero);
		go.SetActive(false);
		var iib = go.AddComponent<InputItemButtons>();
		iib.behaviourControl = bc;
		iib.itemButtons = new[] { new FloatingRect(), new FloatingRect() };
		go.SetActive(true);
		var menu = go.AddComponent<InventoryMenu>();
		menu.inputItemButtons = iib;
		menu.itemButtons = new[] { new InventoryItem { itemType = ItemType.Banana, rect = new Rect(100, 100, 50, 50) },
			new InventoryItem { itemType = ItemType.Coconut, rect = new Rect(160, 100, 50, 50) } };
		menu.useItButtons = new[] { new Rect(100, 250, 50, 50), new Rect(200, 250, 50, 50) };
		menu.itemDescriptions = new[] { "", "A yellow fruit", "A hairy nut" };
		var mc = go.AddComponent<MenuControl>();
		mc.menus = new Menu[] { menu };
		mc.menuAudio = go.AddComponent<AudioSource>();
		World.Run(2);
		return menu;
	}
	// Drags with the mouse from one GUI point to another (y down) and lets go.
	static void Drag(Vector2 from, Vector2 to) {
		Input.mousePosition = new Vector3(from.x, Screen.height - from.y, 0);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.mousePosition = new Vector3(to.x, Screen.height - to.y, 0);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}
	static Vector2 Center(Texture t) { return GUI.drawn.Find(d => d.kind == "DrawTexture" && d.image == t).rect.center; }
	static bool Label(string text) { return GUI.drawn.Exists(d => d.kind == "Label" && d.text == text); }

	[Fact]
	public void ButtonOpensPausedMenuWithCountsAndDragSetsSlot() {
		World.New();
		Scene();
		// The infinite coconut reads "99", and only two labels are drawn because the watermelon
		// has none.
		Assert.True(Label("10") && Label("99"));
		Assert.Equal(2, GUI.drawn.FindAll(d => d.kind == "Label").Count);
		// Clicking at (20, 20) opens the menu and pauses the game; the counts stay drawn.
		World.Click(new Vector2(20, 20));
		Assert.False(GamePauser.isPlaying);
		Assert.True(Label("10") && Label("99"));
		// A GUI point that lands on the second item-button slot; after the drop, the banana is
		// drawn centred on it.
		Vector2 slot = new Vector2(480, 629);
		Drag(Center(banana), slot);
		Assert.Equal(ItemType.Banana, InputItemButtons.GetButtonItem(1));
		Assert.True(Label("A yellow fruit"));
		Assert.Contains(GUI.drawn, d => d.image == banana && Vector2.Distance(d.rect.center, slot) < 2f);
		Drag(Center(coconut), new Vector2(900, 300));
		// Dropping the coconut on empty space leaves slot 0 unset, while its description is still
		// shown.
		Assert.Equal(ItemType.Unknown, InputItemButtons.GetButtonItem(0));
		Assert.True(Label("A hairy nut"));
		// Clicking (50, 90) closes the menu and resumes the game.
		World.Click(new Vector2(50, 90));
		Assert.True(GamePauser.isPlaying);
	}

	// The inventory button does nothing while the item buttons cannot act.
	[Fact]
	public void LockedPlayerCannotOpenMenu() {
		World.New();
		Scene();
		// Once the character is locked, the same click leaves the game running.
		bc.LockCharacter();
		World.Click(new Vector2(20, 20));
		Assert.True(GamePauser.isPlaying);
	}
}
