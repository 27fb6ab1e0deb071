/*
 * Exercises spawning responses and chance-based loot drops. Prefab parks template objects at y
 * -100. Count only counts objects above y -50 whose names start with the given text. That leaves
 * templates out but counts clones, whose names gain a suffix from Instantiate.
 */
using UnityEngine;
using Xunit;

public class J08_SpawnDropTests {
	static GameObject Prefab(string name, bool body = false) {
		var go = World.Make(name, new Vector3(0, -100, 0));
		// With body set, adds a sphere collider and a Rigidbody with gravity off.
		if(body) go.AddComponent<SphereCollider>().gameObject.AddComponent<Rigidbody>().useGravity = false;
		return go;
	}
	static int Count(string name) { return System.Array.FindAll(Object.FindObjectsOfType(typeof(GameObject)), o => o.name.StartsWith(name) && ((GameObject)o).transform.position.y > -50).Length; }

	[Fact]
	public void SpawnerClonesPrefabAtItsPoint() {
		World.New();
		var banana = Prefab("Banana");
		var point = World.Make("Point", new Vector3(1, 2, 3)); point.transform.rotation = Quaternion.Euler(0, 45, 0);
		var t = World.Add<Trigger>("Tree");
		var sp = World.Add<SpawnItem>("Spawner"); sp.item = banana; sp.spawnPoint = point.transform; sp.applyRotation = true; sp.makeChild = true;
		t.responses = new Response[] { sp };
		World.Run(1);
		t.Activate(); World.Run(1);
		// makeChild puts the clone under the spawner, at the point's position with its 45-degree
		// yaw; the template stays at y -100.
		Assert.Equal(1, sp.transform.childCount);
		var clone = sp.transform.GetChild(0);
		Assert.Equal(new Vector3(1, 2, 3), clone.position); Assert.Equal(45f, clone.eulerAngles.y, 2);
		Assert.Equal(new Vector3(0, -100, 0), banana.transform.position);
	}

	[Fact]
	public void RandomPathAndAmmoSpawners() {
		World.New();
		var items = new[] { Prefab("Apple"), Prefab("Pear") };
		var rnd = World.Add<SpawnRandomItem>("Rnd"); rnd.randomItems = items; rnd.spawnPoint = World.Make("P", Vector3.zero).transform;
		var car = Prefab("Car"); car.AddComponent<PathCar>().enabled = false;
		var path = World.Add<BezierPath>("Path");
		var along = World.Add<SpawnRandomAlongPath>("Along"); along.randomItems = new[] { car }; along.bezierPath = path;
		var ammo = Prefab("Shot");
		var fire = World.Add<FireAmmo>("Gun", new Vector3(0, 1, 0)); fire.ammo = ammo; fire.firePoint = fire.transform; fire.fireRate = 0.5f;
		World.Run(1);
		// Ten activations give ten clones split between the two items, and both items are expected
		// to appear.
		for(int i = 0; i < 10; i++) rnd.Activate();
		Assert.Equal(10, Count("Apple") + Count("Pear"));
		Assert.True(Count("Apple") > 0 && Count("Pear") > 0);
		along.Activate();
		// The clone's PathCar, found as the one not on the template, must have been given the
		// spawner's path.
		var clone = System.Array.Find(Object.FindObjectsOfType(typeof(PathCar)), c => c != car.GetComponent<PathCar>()) as PathCar;
		Assert.Same(path, clone.bezierPath);
		// With fireRate 0.5, only the first of the three activations within 0.2 s fires. 20 more
		// frames make the gap 0.6 s, so the fourth activation fires.
		fire.Activate(); fire.Activate(); World.Run(10); fire.Activate();
		Assert.Equal(1, Count("Shot"));
		World.Run(20); fire.Activate();
		Assert.Equal(2, Count("Shot"));
	}

	// A dropped class spawns each of its drops by chance around the point; bodies are kicked upward.
	[Fact]
	public void DropClassSpawnsLootByChance() {
		World.New();
		var holder = World.Add<DropClassHolder>("Drops");
		var coin = Prefab("Coin", true); var gem = Prefab("Gem");
		holder.dropClasses = new[] {
			new DropClassHolder.DropClass { name = "Crate", drops = new[] {
				new RandomDrop { prctChance = 100, items = new[] { coin, coin } }, new RandomDrop { prctChance = 0, items = new[] { gem } } } } };
		var monkey = World.Make("Monkey", new Vector3(5, 0, 5));
		var bc = monkey.AddComponent<BehaviourControl>();
		var drop = monkey.AddComponent<DropItem>(); drop.behaviourControl = bc; drop.dropClass = "Crate";
		World.Run(1);
		// The 100% drop spawns both coin entries and the 0% drop spawns no gem; an unknown class
		// name drops nothing.
		monkey.SendMessage("DropSomething");
		DropClassHolder.DropItem("Nothing", Vector3.zero);
		World.Run(5);
		Assert.Equal(2, Count("Coin")); Assert.Equal(0, Count("Gem"));
		// The coins' bodies have gravity off, so being above 0.3 after 5 frames shows they were
		// kicked upward.
		foreach(var o in Object.FindObjectsOfType(typeof(Rigidbody)))
			if(((Rigidbody)o).transform.position.y > -50) Assert.True(((Rigidbody)o).transform.position.y > 0.3f);
	}
}
