/*
 * Checks consumables on item buttons: a burger heals, plays the drink state and updates its count,
 * it is refused at full health, an antidote stops poison, and input is ignored while paused or
 * talking. Drinker builds the J18 shooter with two burgers and one antidote. A SetItemButton
 * response fired by a Trigger binds the burger to the first slot; the antidote is bound to the
 * second directly. The player also gets a KnockOut hurt by chimps. Tap sends one began touch at a
 * rect's centre for one frame.
 */
using UnityEngine;
using Xunit;
using static J18_ShootingTests;
using static J19_HealthKnockOutTests;

public class J21_ItemButtonsTests {
	static KnockOut Drinker(out InputItemButtons ib) {
		ib = Shooter();
		var inv = Items(new StoreObject(ItemType.Burger, 2), new StoreObject(ItemType.Antidote, 1));
		// Item images are indexed by item type; only the burger has one.
		inv.itemImages = new Texture2D[64];
		inv.itemImages[(int)ItemType.Burger] = new Texture2D(8, 8);
		var set = World.Add<SetItemButton>("SetButton");
		set.item = ItemType.Burger;
		var t = World.Add<Trigger>("Trigger");
		t.responses = new Response[] { set };
		t.Activate();
		InputItemButtons.SetButtonItem(1, ItemType.Antidote);
		return KO(ib.behaviourControl, new KnockOutItem { characterType = CharacterType.Chimp });
	}
	static void Tap(Rect r) {
		// GUI rects have y pointing down while touches have y up, hence Screen.height minus y.
		Input.SetTouches(new Touch(2, new Vector2(r.center.x, Screen.height - r.center.y), TouchPhase.Began));
		World.Run(1);
		Input.SetTouches();
		World.Run(1);
	}

	[Fact]
	public void TappingAPotionButtonDrinksItHealsAndRedrawsTheCount() {
		World.New(); Ground();
		var ko = Drinker(out var ib);
		ib.drinkPoint = Point(ib.behaviourControl.transform, Vector3.up);
		var cup = Prefab("Cup");
		ib.drinkObjects = new[] { new DrinkObject { type = ItemType.Burger, drink = cup } };
		World.Run(2);
		Assert.NotNull(GUI.Find("2"));
		// 60 damage takes health to 40; one burger raises it to 90 and spends 2 down to 1.
		Hit(ib.behaviourControl, CharacterType.Chimp, 60);
		Tap(ib.itemButtons[0].GetRect());
		Assert.Equal(90, ko.health);
		Assert.Equal(1, Inventory.GetAmount(ItemType.Burger));
		Assert.Equal(CharacterState.Drink, ib.behaviourControl.state);
		Assert.True(PlayerMarker.isBusy);
		// The cup shows as the drink point's only child during the drink and is removed after 90
		// frames, when the "1" count is drawn.
		Assert.Equal(1, ib.drinkPoint.childCount);
		World.Run(90);
		Assert.Equal(CharacterState.Idle, ib.behaviourControl.state);
		Assert.False(PlayerMarker.isBusy);
		Assert.Equal(0, ib.drinkPoint.childCount);
		Assert.NotNull(GUI.Find("1"));
	}

	[Fact]
	public void FullHealthKeepsThePotionAndTheAntidoteStopsPoison() {
		World.New(); Ground();
		var ko = Drinker(out var ib);
		World.Run(2);
		Tap(ib.itemButtons[0].GetRect());
		// At full health the burger is kept and no drink starts.
		Assert.Equal(2, Inventory.GetAmount(ItemType.Burger));
		Assert.NotEqual(CharacterState.Drink, ib.behaviourControl.state);
		var cai = new CharacterAttackInfo(CharacterType.Chimp, 0, Vector3.zero);
		cai.DoPoison(20, 10);
		ib.behaviourControl.BroadcastMessage("CharacterAttack", cai);
		World.Run(50);
		Press("Item Button 2");
		int health = ko.health;
		World.Run(50);
		// After the antidote, health is frozen somewhere between 75 and 85 for the next 50 frames,
		// and the single antidote is spent.
		Assert.InRange(health, 75, 85);
		Assert.Equal(health, ko.health);
		Assert.Equal(0, Inventory.GetAmount(ItemType.Antidote));
	}

	[Fact]
	public void ItemInputsAreIgnoredWhilePausedOrTalking() {
		World.New(); Ground();
		var ko = Drinker(out var ib);
		World.Run(2);
		Hit(ib.behaviourControl, CharacterType.Chimp, 60);
		GamePauser.Pause();
		// The pressed burger is ignored while paused.
		Press("Item Button 1");
		GamePauser.Resume();
		ib.behaviourControl.StartTalking(null);
		// Talking with the state forced back to Idle still blocks the item, so health stays 40 and
		// both burgers remain.
		ib.behaviourControl.ChangeState(CharacterState.Idle);
		Press("Item Button 1");
		Assert.Equal(40, ko.health);
		Assert.Equal(2, Inventory.GetAmount(ItemType.Burger));
	}
}
