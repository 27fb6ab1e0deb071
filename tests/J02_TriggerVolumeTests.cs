/*
 * The tests place a trigger box at the origin, move tagged or untagged bodies in and out of it by
 * setting their positions, and check the volume's isActive and what its responses did after a few
 * steps. Volume can leave the object inactive, so the pad tests can set the button and masses
 * before turning it on. Body gives each mover a sphere collider and a kinematic rigidbody, so it
 * stays exactly where a test puts it.
 */
using UnityEngine;
using Xunit;

public class J02_TriggerVolumeTests {
	static T Volume<T>(Vector3 size, bool active = true) where T : Component {
		var go = World.Make("Volume", Vector3.zero); go.SetActive(active);
		var box = go.AddComponent<BoxCollider>(); box.isTrigger = true; box.size = size;
		return go.AddComponent<T>();
	}
	/// <summary>
	/// Kinematic by default, so bodies stay where placed; the floor test clears isKinematic to let
	/// one fall.
	/// </summary>
	static Rigidbody Body(string tag, Vector3 pos, float mass = 1f) {
		var go = World.Make("Body", pos); go.tag = tag;
		go.AddComponent<SphereCollider>();
		var rb = go.AddComponent<Rigidbody>(); rb.isKinematic = true; rb.mass = mass;
		return rb;
	}

	[Fact]
	public void PlayerWalkingInAndOutTogglesResponses() {
		World.New();
		var door = World.Make("Door", Vector3.zero);
		var open = World.Add<EnableObject>("Open");
		open.rend = door.AddComponent<MeshRenderer>(); open.toggleType = ToggleType.Toggle;
		var vol = Volume<EnterVolume>(new Vector3(4, 4, 4));
		vol.responses = new Response[] { open };
		var player = World.Make("Player", new Vector3(10, 0, 0)); player.tag = "Player";
		player.AddComponent<CharacterController>();
		// The crate starts inside but is untagged, and the volume must stay off while activateTag
		// is left at its default.
		var crate = Body("Untagged", new Vector3(0, 0, 0));
		World.Run(2);
		Assert.False(vol.isActive);
		// The player entering turns the volume on, and its Toggle response turns the renderer off;
		// leaving turns it back on.
		player.transform.position = Vector3.zero; World.Run(2);
		Assert.True(vol.isActive);
		Assert.False(open.rend.enabled);
		player.transform.position = new Vector3(10, 0, 0); World.Run(2);
		Assert.False(vol.isActive);
		Assert.True(open.rend.enabled);
		// Clearing activateTag lets any body count; the crate is moved out for a step and back so
		// that it enters again.
		vol.activateTag = ""; crate.transform.position = new Vector3(20, 0, 0); World.Run(1);
		crate.transform.position = Vector3.zero; World.Run(2);
		Assert.True(vol.isActive);
		// Destroying the body inside must count as it leaving.
		Object.Destroy(crate.gameObject); World.Run(2);
		Assert.False(vol.isActive);
	}

	[Fact]
	public void ExitVolumeDeactivatesOrActivatesOnTaggedExit() {
		World.New();
		var a = World.Add<ActivateGameObject>("A");
		var vol = Volume<ExitVolumeDeactivate>(new Vector3(4, 4, 4)); vol.activateTag = "Player";
		vol.responses = new Response[] { a };
		var other = Body("Untagged", Vector3.zero);
		var p = Body("Player", Vector3.zero);
		World.Run(1);
		a.Activate();
		// An untagged body leaving changes nothing; only the Player-tagged one leaving stops the
		// response.
		other.transform.position = new Vector3(9, 0, 0); World.Run(1);
		Assert.True(a.isActive);
		p.transform.position = new Vector3(9, 0, 0); World.Run(1);
		Assert.False(a.isActive);
		// With sendDeactivate false the same exit must start the response instead; a is off after
		// the first exit, so seeing it on proves this.
		vol.sendDeactivate = false;
		p.transform.position = Vector3.zero; World.Run(1);
		p.transform.position = new Vector3(9, 0, 0); World.Run(1);
		Assert.True(a.isActive);
	}

	// A body of maxMass presses the pad fully down; lighter ones in proportion above minMass.
	[Fact]
	public void PadSinksByMassOnIt() {
		World.New();
		var pad = Volume<PressurePad>(new Vector3(4, 1, 4), false);
		var button = World.Make("Button", new Vector3(0, 1, 0));
		pad.button = button.transform; pad.buttonHeight = 0.2f; pad.minMass = 1f; pad.maxMass = 5f;
		pad.gameObject.SetActive(true);
		var pts = World.Add<DamageForPoints>("Pts"); pts.pointsPerDamage = 1;
		pad.responses = new Response[] { pts };
		var light = Body("Untagged", new Vector3(9, 0, 0), 3f);
		var heavy = Body("Untagged", new Vector3(-9, 0, 0), 2f);
		World.Run(1);
		light.transform.position = Vector3.zero; World.Run(1);
		// Mass 3 is half way from minMass 1 to maxMass 5, so the button sinks by 0.5 * 0.2 = 0.1
		// from y 1 to 0.9; adding mass 2 makes 5, a full press to 0.8.
		Assert.Equal(0.9f, button.transform.position.y, 3);
		heavy.transform.position = Vector3.zero; World.Run(1);
		Assert.Equal(0.8f, button.transform.position.y, 3);
		Assert.True(pts.isActive);
		light.transform.position = new Vector3(9, 0, 0); heavy.transform.position = new Vector3(9, 0, 0); World.Run(1);
		Assert.Equal(1f, button.transform.position.y, 3);
	}

	[Fact]
	public void AThresholdPadGoesDownWhenADroppedCrateReachesIt() {
		World.New();
		World.Make("Floor", new Vector3(0, -1, 0)).AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		var pad = Volume<PressurePad>(new Vector3(4, 1, 4), false);
		var button = World.Make("Button", new Vector3(0, 1, 0));
		// With minMass equal to maxMass the 2-mass crate presses fully or not at all; buttonHeight
		// is left unset and 0.8 is expected, a drop of 0.2 from y 1.
		pad.button = button.transform; pad.minMass = 2f; pad.maxMass = 2f;
		pad.gameObject.SetActive(true);
		Body("Untagged", new Vector3(0, 3, 0), 2f).isKinematic = false;
		World.Run(100);
		Assert.Equal(0.8f, button.transform.position.y, 3);
	}

	[Fact]
	public void TrackerTurnsToWhoEntered() {
		World.New();
		var tr = Volume<TrackInVolume>(new Vector3(10, 4, 10));
		World.Run(1);
		tr.Activate();
		var b = Body("Untagged", new Vector3(3, 2, 0));
		World.Run(100);
		// The body sits 2 units up at (3, 2, 0), yet forward must be within 1 degree of +x, so the
		// turn is expected to stay level.
		Assert.True(Vector3.Angle(tr.transform.forward, Vector3.right) < 1f);
		b.transform.position = new Vector3(30, 0, 0); World.Run(1);
		var face = tr.transform.forward;
		World.Run(20);
		// Once the body has left, the facing must hold: less than 0.1 degree of drift over 20
		// steps.
		Assert.True(Vector3.Angle(tr.transform.forward, face) < 0.1f);
	}
}
