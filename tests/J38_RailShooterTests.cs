/*
 * Exercises the rail-shooter pieces: cars that follow Bezier point graphs and a Bezier circle,
 * path locking through trigger responses, bank animation, tilt steering, a click gun and an enemy
 * turret that fires back. Path builds a point graph under an inactive object and lets the test
 * wire its connections. It then sets the first point as the start and only afterwards activates,
 * so the path starts with its graph complete. Fire attaches a Response to a new Trigger and
 * activates it at once, which is how tests lock, unlock or disable things in mid-run. Cars are
 * added after their path is built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J38_RailShooterTests {
	/// <summary>
	/// Centre of the ring that Ring builds; the enemy and the turret also stand here.
	/// </summary>
	static readonly Vector3 C = new Vector3(0, 0, 10);
	// A loop of four points round C, turning left (or right when mirrored).
	static Vector3[] Ring(float m) { return new[] { Vector3.zero, new Vector3(10 * m, 0, 10), new Vector3(0, 0, 20), new Vector3(-10 * m, 0, 10) }; }
	/// <summary>
	/// Each tangent is perpendicular to the radius at its point and is mirrored with the ring, so
	/// the curve stays near the circle of radius 10 around C, inside the 9.5 to 10.5 band the first
	/// test checks.
	/// </summary>
	static Vector3[] Tangents(float m) { return new[] { new Vector3(5.5f * m, 0, 0), new Vector3(0, 0, 5.5f), new Vector3(-5.5f * m, 0, 0), new Vector3(0, 0, -5.5f) }; }
	static BezierPathPoint[] Path(out BezierPath path, Vector3[] at, Vector3[] ctrl, System.Action<BezierPathPoint[]> wire) {
		var go = new GameObject("Path");
		go.SetActive(false);
		path = go.AddComponent<BezierPath>();
		var p = new BezierPathPoint[at.Length];
		for(int i = 0; i < at.Length; i++) {
			var o = World.Make("P" + i, at[i]);
			o.transform.parent = go.transform;
			p[i] = o.AddComponent<BezierPathPoint>();
			p[i].control = ctrl[i];
		}
		wire(p);
		path.startingPoint = p[0];
		go.SetActive(true);
		return p;
	}
	/// <summary>
	/// Connects each point to the next and the last point back to the first, so p[3] leads to p[0].
	/// </summary>
	static void Loop(BezierPathPoint[] p) { for(int i = 0; i < p.Length; i++) p[i].AddConnection(p[(i + 1) % p.Length]); }
	static PathCar Car(BezierPath path, float speed) {
		var car = World.Add<PathCar>("Car");
		car.bezierPath = path;
		car.speed = speed;
		return car;
	}
	static T Fire<T>(System.Action<T> set) where T : Response {
		var r = World.Add<T>(typeof(T).Name);
		set(r);
		var t = World.Add<Trigger>("Switch");
		t.responses = new Response[] { r };
		t.Activate();
		return r;
	}

	/// <summary>
	/// The car must stay on the ring and pass its points in the order 0, 1, 2, 3, 0. Holding the
	/// mouse over C then lets the gun destroy the 30-health enemy within 30 frames.
	/// </summary>
	[Fact]
	public void CarRidesTheLoopAndHeldFireKillsEnemy() {
		World.New();
		BezierPath path;
		var p = Path(out path, Ring(1), Tangents(1), Loop);
		World.Add<Camera>("Cam", new Vector3(0, 0, -20)).gameObject.tag = "MainCamera";
		var boom = World.Add<ExplosionControl>("Boom");
		var ps = boom.gameObject.AddComponent<ParticleSystem>();
		var enemy = World.Make("Enemy", C);
		enemy.AddComponent<BoxCollider>().size = Vector3.one * 2;
		var dc = enemy.AddComponent<DamageCounter>();
		dc.health = 30; dc.deathTime = 0.1f;
		dc.behaviourControl = enemy.AddComponent<BehaviourControl>();
		dc.collidersToDeactivate = new[] { enemy.GetComponent<Collider>() };
		var car = Car(path, 10f);
		car.gameObject.SetActive(false);
		car.gameObject.AddComponent<PlayerMarker>();
		car.gameObject.AddComponent<DamageCounter>();
		var gun = car.gameObject.AddComponent<ClickGun>();
		gun.crosshair = new Texture2D(64, 64);
		gun.explosionControl = boom;
		car.gameObject.SetActive(true);
		var seen = new System.Collections.Generic.List<int>();
		for(int f = 0; f < 350; f++) {
			Engine.Frame();
			Vector3 at = car.transform.position;
			Assert.InRange((at - C).magnitude, 9.5f, 10.5f);
			int near = System.Array.FindIndex(p, q => (q.point - at).magnitude < 0.5f);
			// A point is logged when the car is within 0.5 of it, and only if it differs from the
			// last point logged, so lingering near one point over several frames logs it once.
			if(near >= 0 && (seen.Count == 0 || seen[seen.Count - 1] != near)) seen.Add(near);
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 0 }, seen.Take(5));
		Input.mousePosition = Camera.main.WorldToScreenPoint(C);
		Input.SetMouseButton(0, true);
		World.Run(30);
		Assert.Contains(GUI.drawn, d => d.kind == "DrawTexture" && d.image == gun.crosshair);
		Assert.True(enemy == null);
		Assert.NotNull(GUI.Find("S: 30"));
		Assert.NotNull(GUI.Find("H: 100"));
		// After the DeactivateClickGun response fires, the emitted particle count must not grow
		// while the button is still held, which shows the gun has stopped.
		Fire<DeactivateClickGun>(r => { });
		int shots = ps.emitted;
		World.Run(30);
		Assert.Equal(shots, ps.emitted);
	}

	/// <summary>
	/// In both set-ups, connection 1 of the first point ends up leading to at[2]. AddConnection
	/// puts q[2] second, and CleanConnections drops the null so q[2] moves from index 2 to index 1,
	/// with the test expecting its true lock flag to move with it.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LockedBranchIsNotTakenUntilUnlocked(bool cleanedInEditor) {
		World.New();
		BezierPath path;
		var at = new[] { Vector3.zero, new Vector3(-10, 0, 10), new Vector3(10, 0, 10) };
		var p = Path(out path, at, new Vector3[3], q => {
			if(cleanedInEditor) {
				q[0].connections = new[] { q[1], null, q[2] };
				q[0]._pathLocked = new[] { false, false, true };
				q[0].CleanConnections();
			}
			else { q[0].AddConnection(q[1]); q[0].AddConnection(q[2]); }
			q[1].AddConnection(q[0]); q[2].AddConnection(q[0]);
		});
		if(!cleanedInEditor) Fire<LockPath>(r => { r.point = p[0]; r.toLock = new[] { 1 }; });
		var car = Car(path, 30f);
		float nearB = float.MaxValue;
		// For 500 frames the car must never come within 3 of the locked branch's end; after
		// UnlockPath it must come within 1.
		for(int f = 0; f < 500; f++) { Engine.Frame(); nearB = Mathf.Min(nearB, (car.transform.position - at[2]).magnitude); }
		Assert.True(nearB > 3f);
		Fire<UnlockPath>(r => { r.point = p[0]; r.toUnlock = new[] { 1 }; });
		for(int f = 0; f < 500; f++) { Engine.Frame(); nearB = Mathf.Min(nearB, (car.transform.position - at[2]).magnitude); }
		Assert.True(nearB < 1f);
	}

	[Fact]
	public void CarStartingOnSecondBranchFacesAlongIt() {
		World.New();
		BezierPath path;
		var p = Path(out path, new[] { Vector3.zero, new Vector3(-10, 0, 10), new Vector3(10, 0, 10) }, new Vector3[3], q => { q[0].AddConnection(q[1]); q[0].AddConnection(q[2]); });
		var car = Car(path, 1f);
		// pathIndex 1 selects the start point's second connection, the one to (10, 0, 10) on the
		// right, so the car's forward must point mostly along +x.
		car.pathIndex = 1;
		World.Run(20);
		Assert.True(car.transform.forward.x > 0.5f);
	}

	/// <summary>
	/// Mirroring the ring reverses the turn, so the clip that gains weight and the sign of the bank
	/// swap between the two cases, while Idle keeps playing underneath.
	/// </summary>
	[Theory]
	[InlineData(1f, "Left", "Right")]
	[InlineData(-1f, "Right", "Left")]
	public void CarBanksIntoTurnsAndPlaysBankClip(float mirror, string on, string off) {
		World.New();
		BezierPath path;
		Path(out path, Ring(mirror), Tangents(mirror), Loop);
		var car = Car(path, 10f);
		car.bankTransform = World.Make("Body", Vector3.zero).transform;
		car.bankTransform.parent = car.transform;
		var anim = car.gameObject.AddComponent<Animation>();
		foreach(string c in new[] { "Idle", "Left", "Right" }) anim.AddClip(c, 1f).wrapMode = WrapMode.ClampForever;
		var bank = car.gameObject.AddComponent<AddBankAnim>();
		bank.pathCar = car; bank.idle = "Idle"; bank.left = "Left"; bank.right = "Right"; bank.bankMultiple = 10f;
		World.Run(50);
		Assert.True(anim.IsPlaying("Idle"));
		Assert.True(anim[on].weight > 0.3f);
		Assert.Equal(0f, anim[off].weight);
		// localEulerAngles reports 0 to 360, so a bank of -10° in the mirrored case reads as 350;
		// times mirror -1 that is -350, which the second clause accepts.
		Assert.True(car.bankTransform.localEulerAngles.z * mirror is > 0f and < 90f || car.bankTransform.localEulerAngles.z * mirror < -270f);
	}

	/// <summary>
	/// BezierCircle gets the same four points and tangents. At speed 0.25 the car must reach each
	/// next point, wrapping from 4 to 0, every 50 frames, and face along that point's tangent.
	/// </summary>
	[Fact]
	public void RailCarCirclesAtEvenPace() {
		World.New();
		var go = new GameObject("Rail");
		go.SetActive(false);
		var rail = go.AddComponent<BezierCircle>();
		Vector3[] at = Ring(1), tan = Tangents(1);
		rail.points = Enumerable.Range(0, 4).Select(i => new BezierPoint { point = at[i], control = tan[i] }).ToArray();
		go.SetActive(true);
		var car = World.Add<RailCar>("Car");
		car.rail = rail;
		car.speed = 0.25f;
		for(int i = 1; i <= 4; i++) {
			World.Run(50);
			Assert.True((car.transform.position - at[i % 4]).magnitude < 0.1f);
			Assert.True(Vector3.Dot(car.transform.forward, tan[i % 4].normalized) > 0.9f);
		}
	}

	/// <summary>
	/// The bullet is a template parked far below with gravity off. After 50 frames the turret has
	/// hit the player (D: 10). A rock dropped onto the turret then switches it to the grey
	/// material, and over the following 150 frames D must stay at 20, so no further hits land.
	/// </summary>
	[Fact]
	public void EnemyFiresAtPlayerUntilHitSwitchesItOff() {
		World.New();
		var player = World.Make("Player", Vector3.zero);
		player.AddComponent<PlayerMarker>();
		player.AddComponent<BoxCollider>().size = Vector3.one * 2;
		player.AddComponent<DamageCounter>();
		var bullet = World.Make("Bullet", new Vector3(0, -500, 0));
		bullet.AddComponent<Rigidbody>().useGravity = false;
		bullet.AddComponent<SphereCollider>().radius = 0.25f;
		bullet.AddComponent<BulletDoDamage>();
		bullet.AddComponent<BulletKill>();
		var turret = World.Make("Turret", C);
		turret.transform.LookAt(Vector3.zero);
		turret.AddComponent<BoxCollider>();
		Material red = new Material(Shader.Find("Diffuse")), grey = new Material(Shader.Find("Diffuse"));
		turret.AddComponent<MeshRenderer>().sharedMaterial = red;
		var fire = turret.AddComponent<ReturnFire>();
		fire.bullet = bullet;
		var cc = turret.AddComponent<ColorChange>();
		cc.toChange = grey; cc.returnFire = fire;
		World.Run(50);
		Assert.NotNull(GUI.Find("D: 10"));
		World.Add<SphereCollider>("Rock", C + Vector3.up * 1.5f).gameObject.AddComponent<Rigidbody>();
		World.Run(50);
		Assert.Same(grey, turret.GetComponent<Renderer>().sharedMaterial);
		Assert.NotNull(GUI.Find("S: 1"));
		Assert.NotNull(GUI.Find("D: 20"));
		World.Run(150);
		Assert.NotNull(GUI.Find("D: 20"));
		// Only the template bullet may remain, so every fired copy has been removed.
		Assert.Single(Object.FindObjectsOfType(typeof(BulletKill)));
	}

	/// <summary>
	/// The car sits at x 5, with the steering body at its local origin. A y tilt of 0.4 falls
	/// inside the dead zone and leaves the body still. A tilt of 0.8 moves it about 0.8 to the left
	/// within 50 frames, and after 250 more frames it is held at -3.
	/// </summary>
	[Fact]
	public void TiltSteersSidewaysWithinRangeAndDeadZone() {
		World.New();
		var car = World.Make("Car", new Vector3(5, 0, 0));
		var body = World.Add<StearCar>("Body");
		body.transform.parent = car.transform;
		body.transform.localPosition = Vector3.zero;
		Input.acceleration = new Vector3(0.9f, 0.4f, 0);
		World.Run(50);
		Assert.Equal(Vector3.zero, body.transform.localPosition);
		Input.acceleration = new Vector3(0.9f, 0.8f, 0);
		World.Run(50);
		Assert.InRange(body.transform.localPosition.x, -0.81f, -0.79f);
		World.Run(250);
		Assert.Equal(new Vector3(-3, 0, 0), body.transform.localPosition);
	}

	/// <summary>
	/// A straight dead-end track runs along z at x 10. The car must keep x at 10 and keep facing +z
	/// over the last 10 units even with a 3-unit look-ahead. It must then reach z 40 and come back
	/// near z 0 within 300 frames.
	/// </summary>
	[Fact]
	public void CarRidesToDeadEndOnTrackThenBackToStart() {
		World.New();
		BezierPath path;
		var at = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 20), new Vector3(10, 0, 40) };
		Path(out path, at, new Vector3[3], q => { q[0].AddConnection(q[1]); q[1].AddConnection(q[2]); });
		var car = Car(path, 10f);
		car.lookAhead = 3f;
		bool end = false, back = false;
		for(int f = 0; f < 300; f++) {
			Engine.Frame();
			Vector3 pos = car.transform.position;
			Assert.Equal(10f, pos.x, 3);
			if(pos.z > 30f && pos.z < 40f) Assert.True(Vector3.Angle(car.transform.forward, Vector3.forward) < 1f);
			// back can only be set once end has been reached, so being near z 0 at the very start
			// does not count.
			end |= pos.z > 39.9f; back |= end && pos.z < 1f;
		}
		Assert.True(back);
	}
}
