/*
 * Drives ItemInteract with items set up as trigger colliders. Monkey builds a character whose only
 * action is ItemInteract, with head, hand and base attach points. Walk teleports it and runs two
 * frames. The tests check which items are taken and where they are parented, riding along track
 * items that hand the rider on, fear breaking a hold, and the EatBanana and Grow pair.
 */
using UnityEngine;
using System.Linq;
using Xunit;
using static J19_HealthKnockOutTests;

public class J34_MonkeyItemsTests {
	/// <summary>
	/// The ItemAnimation list gives the sprite types the monkey takes and the point each is
	/// attached to; the tests show that an item of an unlisted type is left alone.
	/// </summary>
	static ItemInteract Monkey(Vector3 at, params ItemAnimation[] items) {
		var go = World.Make("Monkey", at);
		go.AddComponent<CharacterController>();
		var bc = go.AddComponent<BehaviourControl>();
		var ii = go.AddComponent<ItemInteract>();
		ii.behaviourControl = bc;
		bc.actions = new Action[] { ii };
		// The attach points are in local space: head at (0,2,0), hands at (±1,1,0) and base at the
		// monkey's origin.
		ii.headPoint = Child(go, "Head", new Vector3(0f, 2f, 0f));
		ii.rightHand = Child(go, "RightHand", new Vector3(1f, 1f, 0f));
		ii.leftHand = Child(go, "LeftHand", new Vector3(-1f, 1f, 0f));
		ii.basePoint = Child(go, "Base", Vector3.zero);
		ii.items = items;
		return ii;
	}
	static Transform Child(GameObject parent, string name, Vector3 local) {
		var t = new GameObject(name).transform;
		t.parent = parent.transform;
		t.localPosition = local;
		return t;
	}
	/// <summary>
	/// Every animation takes 0.5 to put on, which the hat test waits out.
	/// </summary>
	static ItemAnimation Anim(SpriteType type, ItemAttachPoint at) { return new ItemAnimation { spriteType = type, attachPoint = at, putOnLength = 0.5f }; }
	/// <summary>
	/// The object stays inactive while its sprite, mesh filter, trigger sphere and Interactable are
	/// added, so the item's colliders list is set before it is enabled.
	/// </summary>
	static T Item<T>(SpriteType type, Vector3 at) where T : Interactable {
		var go = World.Make(type.ToString(), at);
		go.SetActive(false);
		var so = go.AddComponent<SpriteObject>();
		so.spriteType = type;
		so.filter = go.AddComponent<MeshFilter>();
		var col = go.AddComponent<SphereCollider>();
		col.isTrigger = true;
		var it = go.AddComponent<T>();
		it.colliders = new Collider[] { col };
		go.SetActive(true);
		return it;
	}
	static void Walk(ItemInteract m, Vector3 to) { m.transform.position = to; World.Run(2); }

	[Fact]
	public void NpcPutsOnHatThenCarriesBananaAndDropsBackToHat() {
		World.New();
		var m = Monkey(new Vector3(0f, 0f, -10f), Anim(SpriteType.ItemHat, ItemAttachPoint.Head), Anim(SpriteType.ItemBanana, ItemAttachPoint.RightHand));
		var hat = Item<Interactable>(SpriteType.ItemHat, Vector3.zero);
		var banana = Item<Interactable>(SpriteType.ItemBanana, new Vector3(5f, 0f, 0f));
		var rock = Item<Interactable>(SpriteType.ItemCoconut, new Vector3(-5f, 0f, 0f));
		World.Run(1);
		Walk(m, Vector3.zero);
		// Clothing is first held in the right hand and marked in use, with its collider disabled;
		// after 30 frames it has moved to the head point.
		Assert.Same(m.rightHand, hat.transform.parent);
		Assert.True(hat.beingUsed && m.curIsClothing);
		Assert.False(hat.colliders[0].enabled);
		World.Run(30);
		Assert.Same(m.headPoint, hat.transform.parent);
		Walk(m, new Vector3(-5f, 0f, 0f));
		// The coconut isn't among the monkey's items, so walking onto it leaves it unparented.
		Assert.Null(rock.transform.parent);
		Walk(m, new Vector3(5f, 0f, 0f));
		Assert.Same(m.rightHand, banana.transform.parent);
		// The banana is taken while the hat is worn and sits exactly at the hand.
		Assert.Equal(m.rightHand.position, banana.transform.position);
		Assert.Same(banana, m.curItem);
		// Removing the held item unparents it, frees it and turns its collider back on, and the
		// hat again becomes the current item.
		m.RemoveItem();
		Assert.Null(banana.transform.parent);
		Assert.True(!banana.beingUsed && banana.colliders[0].enabled);
		Assert.Same(hat, m.curItem);
		Assert.True(m.curIsClothing);
	}

	[Fact]
	public void HeldItemBlocksAnotherPickup() {
		World.New();
		var m = Monkey(new Vector3(0f, 0f, -10f), Anim(SpriteType.ItemBanana, ItemAttachPoint.LeftHand), Anim(SpriteType.ItemClub, ItemAttachPoint.RightHand));
		var banana = Item<Interactable>(SpriteType.ItemBanana, Vector3.zero);
		var club = Item<Interactable>(SpriteType.ItemClub, new Vector3(5f, 0f, 0f));
		World.Run(1);
		Walk(m, Vector3.zero);
		Assert.Same(m.leftHand, banana.transform.parent);
		Assert.False(m.curIsClothing);
		// While the banana is held, the club stays free even though the monkey lists it.
		Walk(m, new Vector3(5f, 0f, 0f));
		Assert.Null(club.transform.parent);
		Assert.False(club.beingUsed);
	}

	[Fact]
	public void NpcRidesTrackThenChainsOnToTheNextTrack() {
		World.New();
		var m = Monkey(new Vector3(0f, 0f, -10f), Anim(SpriteType.ItemPlane, ItemAttachPoint.Base));
		Vector3[] p = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 4f), new Vector3(4f, 0f, 4f), new Vector3(4f, 0f, 8f) };
		// The monkey never walks to track2 at (50,0,50); it reaches it as track1's
		// followingInteractable. track1's last point duplicates p[2], where track2 starts.
		var track2 = Item<MakeRandPath>(SpriteType.ItemPlane, new Vector3(50f, 0f, 50f));
		track2.points = new[] { World.Make("P2", p[2]).transform, World.Make("P3", p[3]).transform };
		track2.doSpeed = 4f;
		var track1 = Item<MakeMonkeyDo>(SpriteType.ItemPlane, p[0]);
		track1.points = new[] { World.Make("P0", p[0]).transform, World.Make("P1", p[1]).transform, World.Make("P2b", p[2]).transform };
		track1.doSpeed = 4f;
		track1.followingInteractable = track2;
		World.Run(1);
		Walk(m, p[0]);
		Assert.Same(m.basePoint, track1.transform.parent);
		// After 25 frames the rider is within 0.3 of (0,0,2), halfway along the first leg.
		World.Run(25);
		Assert.True(Vector3.Distance(m.transform.position, new Vector3(0f, 0f, 2f)) < 0.3f);
		// By 105 frames track1 has been let go and track2 is current. By 165 the rider stands on
		// p[3] and holds nothing.
		World.Run(80);
		Assert.Null(track1.transform.parent);
		Assert.Same(track2, m.curItem);
		World.Run(60);
		Assert.Equal(0f, Vector3.Distance(m.transform.position, p[3]), 2);
		Assert.Null(m.curItem);
	}

	[Fact]
	public void MonkeyEatsListedFoodAndGrowsUntilTheLastSize() {
		World.New();
		var go = World.Make("Monkey", Vector3.zero);
		var grow = go.AddComponent<Grow>();
		grow.sizeTransform = go.transform;
		grow.sizeScales = new[] { 1.5f, 2f };
		var eat = go.AddComponent<EatBanana>();
		eat.grow = grow;
		eat.eatItems = new[] { SpriteType.ItemBanana };
		// Only listed sprite types can be eaten.
		Assert.False(eat.CanEat(SpriteType.ItemCoconut));
		var food = World.Add<BehaviourControl>("Banana");
		// Eating a given object destroys it, which Unity's overloaded == shows as null after a
		// frame. Each meal steps the scale to the next entry: 1.5, then 2.
		eat.EatIt(food);
		World.Run(1);
		Assert.True(food == null);
		Assert.Equal(1.5f, go.transform.localScale.x);
		eat.EatIt();
		Assert.Equal(2f, go.transform.localScale.x);
		// Once the last size in sizeScales is reached, even a listed food can no longer be eaten.
		Assert.False(eat.CanEat(SpriteType.ItemBanana));
	}

	// A hub track hands the rider to its next links in turn; a track without its own speed moves one unit a second.
	[Fact]
	public void HubTrackSendsRiderToEachNextLinkInTurn() {
		World.New();
		var m = Monkey(new Vector3(0f, 0f, -10f), Anim(SpriteType.ItemPlane, ItemAttachPoint.Base));
		// Each track item sits at z 30, away from its own two-point path, which runs from z 0 to z
		// 1 at the track's x.
		T Track<T>(float x) where T : MakeMonkeyDo {
			var t = Item<T>(SpriteType.ItemPlane, new Vector3(x, 0f, 30f));
			t.points = new[] { World.Make("A", new Vector3(x, 0f, 0f)).transform, World.Make("B", new Vector3(x, 0f, 1f)).transform };
			return t;
		}
		var hub = Track<MakeRandPath>(0f);
		hub.isRandom = false;
		var a = Track<MakeMonkeyDo>(10f);
		var b = Track<MakeMonkeyDo>(20f);
		// The hub's two next links both lead back to it, so with isRandom off the expected order
		// of rides is hub, a, hub, b, hub.
		hub.nextLinks = new Interactable[] { a, b };
		a.followingInteractable = b.followingInteractable = hub;
		World.Run(1);
		Walk(m, hub.transform.position);
		World.Run(25);
		Assert.Equal(0.5f, m.transform.position.z, 1);
		var rode = new System.Collections.Generic.List<Interactable>();
		// Each frame that changes curItem appends the new value, so rode lists the rides in order.
		for(int i = 0; i < 200; i++) { World.Run(1); if(m.curItem != rode.LastOrDefault()) rode.Add(m.curItem); }
		Assert.Equal(new Interactable[] { hub, a, hub, b, hub }, rode.Take(5));
	}

	[Fact]
	public void AFrightenedMonkeyLetsGoOfTheBarAndTakesItOnlyAfterTheFear() {
		World.New(); Ground();
		// The monkey gets a real move controller and a Fear action that knows its ItemInteract.
		// The bar is placed right on the monkey, so it is taken within two frames.
		var m = Monkey(new Vector3(0f, 1.05f, 0f), Anim(SpriteType.ItemMerryPush, ItemAttachPoint.Base));
		m.behaviourControl.controller = m.GetComponent<CharacterController>();
		m.behaviourControl.moveController = Act<MoveController>(m.behaviourControl);
		var fear = Act<Fear>(m.behaviourControl);
		fear.itemInteract = m;
		fear.fearLength = 1f;
		var bar = Item<Interactable>(SpriteType.ItemMerryPush, m.transform.position);
		World.Run(2);
		Assert.Same(bar, m.curItem);
		// The dog has a radius 3 trigger and a Scare action and stands 2 units behind the monkey.
		// It has to make the monkey drop the bar and flee past z 2.
		var dog = World.Make("Dog", new Vector3(0f, 1.05f, -2f));
		var nose = dog.AddComponent<SphereCollider>();
		nose.isTrigger = true;
		nose.radius = 3f;
		var scare = dog.AddComponent<Scare>();
		scare.behaviourControl = dog.AddComponent<BehaviourControl>();
		scare.positionTransform = dog.transform;
		World.Run(60);
		Assert.Null(m.curItem);
		Assert.Null(bar.transform.parent);
		Assert.True(m.transform.position.z > 2f, "flees: " + m.transform.position);
		// After the dog is gone and 20 more frames have passed with fearLength 1, walking back to
		// the bar takes it again.
		Object.Destroy(dog);
		World.Run(20);
		Walk(m, bar.transform.position);
		Assert.Same(bar, m.curItem);
	}

	// The carried track's trigger and its rider's controller stay a pair through the ride: no fresh entry when it is dropped.
	[Fact]
	public void LoneGliderTrackGivesOneRideAndDropsItsPilotAtTheEnd() {
		World.New();
		var m = Monkey(new Vector3(0f, 0f, -10f), Anim(SpriteType.ItemPlane, ItemAttachPoint.Base));
		// This is a single track with no follower. At speed 1, after 300 frames the rider ends at
		// z 4, the track is released and nothing is held.
		var glider = Item<MakeMonkeyDo>(SpriteType.ItemPlane, Vector3.zero);
		glider.points = new[] { World.Make("A", Vector3.zero).transform, World.Make("B", new Vector3(0f, 0f, 4f)).transform };
		glider.doSpeed = 1f;
		World.Run(1);
		Walk(m, Vector3.zero);
		World.Run(300);
		Assert.Equal(4f, m.transform.position.z, 3);
		Assert.Null(m.curItem);
		Assert.Null(glider.transform.parent);
	}
}
