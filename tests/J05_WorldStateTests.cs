/*
 * Checks responses that change the scene when a trigger fires: showing and toggling objects,
 * turning renderers and colliders off, and swapping materials and lightmaps. It also covers
 * destroying by reference, tag or delay, render settings, locking player and camera scripts, and
 * clearing the scene. Resp appends a new response to a trigger's array, so one Activate fires them
 * all in the order they were added. Destruction and timed effects are only checked after
 * World.Run, because Unity applies Destroy at the end of the frame.
 */
using UnityEngine;
using Xunit;

public class J05_WorldStateTests {
	/// <summary>
	/// Copies the current array into a list, appends the new response and writes the array back.
	/// t.responses must not be null here, since the List constructor rejects a null collection.
	/// </summary>
	static T Resp<T>(Trigger t) where T : Response {
		var r = World.Add<T>(typeof(T).Name);
		var list = new System.Collections.Generic.List<Response>(t.responses) { r };
		t.responses = list.ToArray();
		return r;
	}

	[Fact]
	public void SwitchThrowsWorldChanges() {
		World.New();
		var t = World.Add<Trigger>("Switch");
		var bridge = World.Make("Bridge", Vector3.zero); bridge.SetActive(false);
		Resp<ActivateGameObject>(t).target = bridge;
		var wall = World.Make("Wall", Vector3.zero);
		var fd = Resp<FullDeactivate>(t); fd.target = wall; fd.toggleType = ToggleType.Toggle;
		var lamp = World.Make("Lamp", Vector3.zero);
		var em = Resp<EnableMultiple>(t); em.toggleType = ToggleType.TurnOff;
		// The null entries in rends, and later in objects, are expected to be passed over without
		// failing.
		em.rends = new Renderer[] { lamp.AddComponent<MeshRenderer>(), null }; em.cols = new Collider[] { lamp.AddComponent<BoxCollider>() };
		var red = new Material(null);
		var sm = Resp<SetMaterials>(t); sm.target = lamp.GetComponent<MeshRenderer>(); sm.materials = new[] { red };
		var rock = World.Make("Rock", Vector3.zero);
		var di = Resp<DestroyItem>(t); di.target = rock; di.delay = 0.5f;
		var enemies = new[] { World.Make("E1", Vector3.zero), World.Make("E2", Vector3.zero) };
		foreach(var e in enemies) e.tag = "Enemy";
		Resp<DestroyWithTag>(t).destroyTag = "Enemy";
		var crates = World.Make("Crate", Vector3.zero);
		var dm = Resp<DestroyMultiple>(t); dm.objects = new[] { crates, null };
		// changeHalo is false, so the haloStrength of 9 must not be applied; the halo value read
		// before activation is compared with the one read afterward.
		var rs = Resp<ChangeRenderSettings>(t); rs.changeFog = true; rs.fog = true; rs.fogDensity = 0.5f; rs.changeHalo = false; rs.haloStrength = 9f;
		World.Run(1);
		float halo = RenderSettings.haloStrength;
		t.Activate(); World.Run(1);
		Assert.True(bridge.activeSelf); Assert.False(wall.activeSelf);
		Assert.False(lamp.GetComponent<MeshRenderer>().enabled); Assert.False(lamp.GetComponent<BoxCollider>().enabled);
		Assert.Same(red, lamp.GetComponent<MeshRenderer>().sharedMaterial);
		Assert.True(enemies[0] == null && enemies[1] == null && crates == null);
		Assert.True(RenderSettings.fog); Assert.Equal(0.5f, RenderSettings.fogDensity); Assert.Equal(halo, RenderSettings.haloStrength);
		// The rock has a 0.5 s delay, which at 0.02 s per frame is 25 frames. It is still there
		// after one frame and gone after 25 more.
		Assert.True(rock != null);
		World.Run(25);
		Assert.True(rock == null);
		// On deactivation the bridge stays on, the Toggle wall comes back, and the TurnOff
		// renderer stays off.
		t.Deactivate(); World.Run(1);
		Assert.True(bridge.activeSelf); Assert.True(wall.activeSelf); Assert.False(lamp.GetComponent<MeshRenderer>().enabled);
	}

	// The texture swaps when activated and back when stopped; without toggle only once.
	[Fact]
	public void SwitchTextureSwapsAndRestores() {
		World.New();
		var rend = World.Make("Sign", Vector3.zero).AddComponent<MeshRenderer>();
		Material off = new Material(null), on = new Material(null);
		rend.sharedMaterial = off;
		var t = World.Add<Trigger>("T");
		var st = World.Add<SwitchTexture>("ST"); st.target = rend; st.material = on; st.triggers = new[] { t };
		World.Run(1);
		t.Activate(); World.Run(2);
		Assert.Same(on, rend.sharedMaterial);
		t.Deactivate(); World.Run(2);
		Assert.Same(off, rend.sharedMaterial);
		var once = World.Add<SwitchTexture>("Once"); once.target = rend; once.material = on; once.toggle = false;
		// Called directly, with no triggers; the Deactivate between the two Activates must not
		// bring back the off material.
		once.Activate(); once.Deactivate(); once.Activate();
		Assert.Same(on, rend.sharedMaterial);
	}

	// Switching lightmaps A, B, A again keeps A's textures alive.
	[Fact]
	public void LightmapSwitchBackKeepsTextures() {
		World.New();
		// Three textures fill one and a half pairs. The second texture is expected as entry 0's
		// near map, and entry 1 has no near map.
		var a = World.Add<ChangeLightmaps>("A"); a.lightmaps = new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		var b = World.Add<ChangeLightmaps>("B"); b.lightmaps = new[] { new Texture2D(4, 4) };
		World.Run(1);
		a.Activate(); World.Run(1);
		Assert.Equal(2, LightmapSettings.lightmaps.Length);
		Assert.Null(LightmapSettings.lightmaps[1].lightmapNear);
		b.Activate(); World.Run(1); a.Activate(); World.Run(1);
		Assert.True(LightmapSettings.lightmaps[0].lightmapFar != null);
		Assert.Same(a.lightmaps[1], LightmapSettings.lightmaps[0].lightmapNear);
	}

	[Fact]
	public void PlayerAndCameraScriptsLocked() {
		World.New();
		// The main camera sits under CharacterAndCamera_Mk2. The player holds NPC_NewMCF, which
		// holds B_Cannon with a disabled SkinnedMeshRenderer. The assertions read these exact
		// objects.
		var rig = World.Make("CharacterAndCamera_Mk2", Vector3.zero);
		var cam = World.Make("Camera", Vector3.zero); cam.tag = "MainCamera"; cam.transform.parent = rig.transform;
		var camera = cam.AddComponent<Camera>(); var listener = cam.AddComponent<AudioListener>();
		var player = World.Add<PlayerMarker>("Player");
		var ear = player.gameObject.AddComponent<AudioListener>();
		var sl = player.gameObject.AddComponent<SceneLoaded>();
		var cannon = World.Make("B_Cannon", Vector3.zero); var npc = World.Make("NPC_NewMCF", Vector3.zero);
		npc.transform.parent = player.transform; cannon.transform.parent = npc.transform;
		var skin = cannon.AddComponent<SkinnedMeshRenderer>(); skin.enabled = false;
		World.Run(1);
		var pc = World.Add<ActivatePlayerCamera>("PC"); pc.turnOn = false;
		var pb = World.Add<ActivatePlayerBehaviour>("PB"); pb.behaviourName = "SceneLoaded"; pb.toggleType = ToggleType.Toggle;
		var cm = World.Add<ActivateCannonMesh>("CM"); cm.toggleType = ToggleType.TurnOn;
		var lx = World.Add<LockPlayerExtra>("LX"); lx.toggleType = ToggleType.TurnOff;
		var ls = World.Add<LockScript>("LS"); ls.script = pb; ls.toggleType = ToggleType.Toggle;
		// Expected afterwards: the camera and listener are off because turnOn is false,
		// SceneLoaded is toggled off, and the cannon mesh is on. The player's own AudioListener is
		// off, and pb itself is disabled by LockScript.
		foreach(Response r in new Response[] { pc, pb, cm, lx, ls }) r.Activate();
		Assert.False(camera.enabled); Assert.False(listener.enabled);
		Assert.False(sl.enabled); Assert.True(skin.enabled); Assert.False(ear.enabled); Assert.False(pb.enabled);
		// Deactivate still runs on the disabled pb and toggles SceneLoaded back on.
		pb.Deactivate(); pc.turnOn = true; pc.Activate();
		Assert.True(sl.enabled); Assert.True(camera.enabled);
	}

	[Fact]
	public void KillEverythingSparesOwnRootUnlessAsked() {
		World.New();
		var root = World.Make("Root", Vector3.zero);
		var k = World.Add<KillEverything>("K"); k.transform.parent = root.transform;
		var other = World.Make("Other", Vector3.zero);
		World.Run(1);
		// The first Activate removes Other but leaves both k and the root that holds it; with
		// killMyRoot set, that root goes too.
		k.Activate(); World.Run(1);
		Assert.True(other == null); Assert.True(root != null && k != null);
		k.killMyRoot = true; k.Activate(); World.Run(1);
		Assert.True(root == null);
	}

	// EnableMultiple's toggle flips its arrays on each edge; the follow camera's scripts are locked.
	[Fact]
	public void MultipleToggleAndFollowCameraLock() {
		World.New();
		var cam = J11_PlayerMovementTests.Cam(new Vector3(0, 3, -6), Vector3.zero);
		var agent = cam.gameObject.AddComponent<CameraAgent>(); agent.target = J11_PlayerMovementTests.Player(Vector3.zero);
		var drag = cam.gameObject.AddComponent<DragCamera>();
		var lamp = World.Make("Lamp", Vector3.zero);
		var t = World.Add<Trigger>("T");
		var em = Resp<EnableMultiple>(t); em.toggleType = ToggleType.Toggle;
		// Renderer and collider start enabled, so the first toggle turns both off and deactivation
		// turns both on; the leading null renderer is skipped.
		em.rends = new Renderer[] { null, lamp.AddComponent<MeshRenderer>() }; em.cols = new Collider[] { lamp.AddComponent<BoxCollider>() };
		Resp<LockFollowCamera>(t).toggleType = ToggleType.TurnOff;
		World.Run(2);
		t.Activate(); World.Run(1);
		// LockFollowCamera with TurnOff is expected to disable both CameraAgent and DragCamera on
		// the camera.
		Assert.False(lamp.GetComponent<MeshRenderer>().enabled || lamp.GetComponent<BoxCollider>().enabled || agent.enabled || drag.enabled);
		t.Deactivate(); World.Run(1);
		Assert.True(lamp.GetComponent<MeshRenderer>().enabled && lamp.GetComponent<BoxCollider>().enabled);
	}
}
