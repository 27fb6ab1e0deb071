/*
 * Plays a duck shooting gallery by tapping screen points projected from world positions through
 * the main camera, and reads the score, basket, time and knock-out lines from the drawn GUI text.
 * Gallery builds one duck template with its health, knock-out and run clips and a hand, plus two
 * start points and a basket pile. Once a tap starts the round, the control spawns "(Clone)" ducks
 * from that template.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J37_ShootingGalleryTests {
	static ShootingGalleryControl Gallery(int baskets, int health) {
		World.New();
		World.Add<Camera>("Cam", new Vector3(0, 0, -20)).gameObject.tag = "MainCamera";
		var duck = World.Add<ShootDuck>("Duck", new Vector3(0, 50, 0));
		duck.health = health;
		duck.speed = 20f;
		duck.anim = duck.gameObject.AddComponent<Animation>();
		duck.anim.AddClip("KnockOut", 0.5f);
		duck.anim.AddClip("Run", 1f);
		duck.gameObject.AddComponent<BoxCollider>();
		duck.hand = World.Make("Hand", duck.transform.position).transform;
		duck.hand.parent = duck.transform;
		var g = World.Add<ShootingGalleryControl>("Gallery");
		g.ducks = new[] { duck.gameObject };
		g.startPoints = new[] { World.Make("L", new Vector3(-8, 0, 0)).transform, World.Make("R", new Vector3(8, 0, 0)).transform };
		g.basket = World.Make("Basket", new Vector3(0, -50, 0));
		g.basketPile = World.Make("Pile", Vector3.zero).transform;
		g.allTherePosition = World.Make("Full", Vector3.zero).transform;
		g.allGonePosition = World.Make("Empty", new Vector3(0, -2, 0)).transform;
		g.basketCount = baskets;
		g.spawnRate = 1f;
		g.scoreRect.rect = new Rect(0, 50, 100, 30);
		g.basketRect.rect = new Rect(0, 100, 100, 30);
		g.timeRect.rect = new Rect(0, 150, 100, 30);
		g.knockOutRect.rect = new Rect(0, 200, 100, 30);
		World.Run(1);
		return g;
	}
	/// <summary>
	/// Only spawned copies end in "(Clone)"; the template in ducks never does, and ducks already
	/// knocked out are skipped.
	/// </summary>
	static ShootDuck Out() { return Object.FindObjectsOfType(typeof(ShootDuck)).Cast<ShootDuck>().FirstOrDefault(d => d.name.EndsWith("(Clone)") && !d.isDead); }
	static void Tap(Vector3 world) {
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		// A single Ended touch stands for a tap; the touches are cleared after one frame, so the
		// next frame sees no input.
		Input.SetTouches(new Touch(0, new Vector2(s.x, s.y), TouchPhase.Ended));
		Engine.Frame();
		Input.SetTouches();
	}
	static string Box(string start) { return GUI.drawn.First(d => d.text.StartsWith(start)).text; }

	/// <summary>
	/// With one basket and one-hit ducks, one knock-out scores 10. The knocked duck is destroyed
	/// within 30 frames, after which Unity's == null holds, and the round then ends back at the
	/// start prompt.
	/// </summary>
	[Fact]
	public void RoundOfKnockOutsEndsWhenLastBasketIsCarriedOff() {
		var g = Gallery(1, 1);
		Assert.Equal("Touch screen to play", Box("Touch"));
		Tap(new Vector3(30, 30, 0));
		float start = Time.time;
		Assert.NotNull(GUI.Find("Poke the monkeys"));
		while(Out() == null) Engine.Frame();
		ShootDuck first = Out();
		Tap(first.transform.position);
		Assert.True(first.isDead);
		Assert.Equal("Knock Outs: 10", Box("Knock"));
		World.Run(30);
		Assert.True(first == null);
		for(int i = 0; i < 300 && GUI.Find("Touch screen") == null; i++) Engine.Frame();
		Assert.Equal("Baskets: 0", Box("Baskets"));
		// The score is the whole seconds played plus 10 per knock-out, so 23.6 s with one
		// knock-out gives "Score: 33".
		Assert.Equal("Score: " + ((int)(Time.time - start) + 10), Box("Score"));
		Assert.Equal("Time: 0", Box("Time"));
	}

	/// <summary>
	/// The duck has health 2 and carries one of the two baskets. The first hit neither knocks it
	/// out nor scores; the second knocks it out, adds 10 and returns its basket to the count.
	/// </summary>
	[Fact]
	public void ToughDuckScoresAndDropsBasketOnlyWhenKnockedOut() {
		var g = Gallery(2, 2);
		Tap(new Vector3(30, 30, 0));
		while(Out() == null || !Out().hasBasket) Engine.Frame();
		ShootDuck d = Out();
		Assert.Equal("Baskets: 1", Box("Baskets"));
		Tap(d.transform.position);
		Assert.False(d.isDead);
		Assert.Equal("Knock Outs: 0", Box("Knock"));
		Assert.Equal("Baskets: 1", Box("Baskets"));
		Tap(d.transform.position);
		Assert.True(d.isDead);
		Assert.Equal("Knock Outs: 10", Box("Knock"));
		Assert.Equal("Baskets: 2", Box("Baskets"));
	}
}
