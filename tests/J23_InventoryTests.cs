/*
 * Checks the static Inventory API and the item responses: gifts, exchanges, caps, infinite stacks
 * given as quantity -1, multiple and random gifts, InventoryCheck, and removal with no showcase.
 * Player puts an Inventory on a PlayerMarker object and runs one frame before returning. Fire
 * wraps responses in a new Trigger and activates it.
 */
using UnityEngine;
using Xunit;

public class J23_InventoryTests {
	static Inventory Player(params StoreObject[] start) {
		var inv = World.Add<PlayerMarker>("Player").gameObject.AddComponent<Inventory>();
		inv.startingItems = start;
		World.Run(1);
		return inv;
	}
	static T Resp<T>() where T : Response { return World.Add<T>(typeof(T).Name); }
	static void Fire(params Response[] r) { var t = World.Add<Trigger>("Trigger"); t.responses = r; t.Activate(); }

	[Fact]
	public void GiftAddsToStartingStackThenUseAndRemoveTakeIt() {
		World.New();
		Player(new StoreObject(ItemType.Banana, 10));
		var gift = Resp<GiveCharacterItem>();
		gift.item = new StoreObject(ItemType.Banana, 5);
		Fire(gift);
		Assert.Equal(15, Inventory.GetAmount(ItemType.Banana));
		// Using 16 of 15 fails; using 3 succeeds and leaves 12, which RemoveAllItem then clears.
		Assert.False(Inventory.UseItem(ItemType.Banana, 16));
		Assert.True(Inventory.UseItem(ItemType.Banana, 3));
		var remove = Resp<RemoveAllItem>();
		remove.itemType = ItemType.Banana;
		Fire(remove);
		Assert.Equal(0, Inventory.GetAmount(ItemType.Banana));
		Assert.Equal(0, Inventory.use.items[Inventory.use.FindItem(ItemType.Banonkey)].quantity);
	}

	// The inventory keeps its own stack: the giver's item is neither doubled nor used up.
	[Fact]
	public void RepeatedGiftOfOneObjectAddsItsQuantityEachTime() {
		World.New();
		Player();
		var gift = Resp<GiveCharacterItem>();
		gift.item = new StoreObject(ItemType.Coconut, 3);
		// Each direct activation adds 3, so 9 in total, while the giver's own item still reads 3
		// after all 9 are used.
		for(int i = 0; i < 3; i++) gift.Activate();
		Assert.Equal(9, Inventory.GetAmount(ItemType.Coconut));
		Inventory.UseItem(ItemType.Coconut, 9);
		Assert.Equal(3, gift.item.quantity);
	}

	[Fact]
	public void ExchangeTradesWholeStackOneForOne() {
		World.New();
		Player(new StoreObject(ItemType.Banana, 10), new StoreObject(ItemType.Letter, 0));
		var ex = Resp<ExchangeItems>();
		ex.playerItems = new[] { ItemType.Banana, ItemType.Letter };
		ex.exchangeItems = new[] { new StoreObject(ItemType.Keys, 1) };
		Fire(ex);
		Assert.Equal(0, Inventory.GetAmount(ItemType.Banana));
		// 10 bananas plus 0 letters become 10 keys, and the bananas are gone.
		Assert.Equal(10, Inventory.GetAmount(ItemType.Keys));
	}

	[Fact]
	public void CapsClampAndInfiniteStacksStayInfinite() {
		World.New();
		var inv = Player(new StoreObject(ItemType.Banana, 10), new StoreObject(ItemType.Coconut, -1));
		// Maxes are indexed by item type, with -1 for no cap; 10 + 5 bananas clamp to the 12 at
		// index 1.
		inv.itemMaxes = new[] { -1, 12, -1 };
		Inventory.AddItem(ItemType.Banana, 5);
		Inventory.AddItem(ItemType.Coconut, 5);
		Assert.Equal(12, Inventory.GetAmount(ItemType.Banana));
		// The infinite coconut covers a use of 50 and stays infinite even after remove-all; the
		// absent watermelon cannot be used.
		Assert.True(Inventory.UseItem(ItemType.Coconut, 50));
		var remove = Resp<RemoveAllItem>();
		remove.itemType = ItemType.Coconut;
		Fire(remove);
		Assert.True(Inventory.CheckInfinite(ItemType.Coconut));
		Assert.False(Inventory.UseItem(ItemType.Watermelon));
	}

	[Fact]
	public void MultipleGivesEachAndRandomGivesOneOfThem() {
		World.New();
		Player();
		var multi = Resp<GiveCharacterMultipleItems>();
		multi.items = new[] { new StoreObject(ItemType.Keys, 1), new StoreObject(ItemType.Letter, 2) };
		var single = Resp<GiveCharacterMultipleItems>();
		// This second response sets only its single item, and that item is still given.
		single.item = new StoreObject(ItemType.Totem, 4);
		var rand = Resp<GiveCharacterRandomItem>();
		rand.items = new[] { new StoreObject(ItemType.Bomb, 1), new StoreObject(ItemType.BugBomb, 1) };
		Fire(multi, single, rand);
		Assert.Equal(1, Inventory.GetAmount(ItemType.Keys));
		Assert.Equal(2, Inventory.GetAmount(ItemType.Letter));
		Assert.Equal(4, Inventory.GetAmount(ItemType.Totem));
		// Exactly one of the two random items was given.
		Assert.Equal(1, Inventory.GetAmount(ItemType.Bomb) + Inventory.GetAmount(ItemType.BugBomb));
	}

	// An infinite stack holds at least any number and never fewer than one.
	[Theory]
	[InlineData(0, true)]
	[InlineData(5, true)]
	[InlineData(-3, false)]
	public void InventoryCheckReadsInfiniteStackAsPlenty(int quantity, bool active) {
		World.New();
		Player(new StoreObject(ItemType.Banana, -1));
		var check = World.Add<InventoryCheck>("Check");
		check.items = new[] { ItemType.Banana };
		check.quantities = new[] { quantity };
		World.Run(1);
		// With an infinite stack, quantities 0 and 5 make the check active and -3 does not.
		Assert.Equal(active, check.isActive);
	}

	// Taking a never-shown starting stack away does not play the "you got the thing" showcase.
	[Fact]
	public void RemovingAnUnseenStackShowsNoShowcase() {
		World.New();
		var inv = Player(new StoreObject(ItemType.Keys, 3));
		var got = inv.gameObject.AddComponent<GotTheThing>();
		// GotTheThing is given a minimal behaviour control with animation and a MainCamera, so the
		// showcase could run if it were triggered.
		var bc = got.behaviourControl = inv.gameObject.AddComponent<BehaviourControl>();
		var ac = bc.animControl = inv.gameObject.AddComponent<AnimationControl>();
		ac.behaviourControl = bc;
		ac.anim = inv.gameObject.AddComponent<Animation>();
		World.Add<Camera>("Camera").tag = "MainCamera";
		got.displayPos = inv.transform;
		inv.gotTheThing = got;
		var remove = Resp<RemoveAllItem>();
		remove.itemType = ItemType.Keys;
		Fire(remove);
		Assert.Equal(0, Inventory.GetAmount(ItemType.Keys));
		Assert.False(GotTheThing.isDoingThing || GameSaver.CheckGotThing(ItemType.Keys));
	}
}
