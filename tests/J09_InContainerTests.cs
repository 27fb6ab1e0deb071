/*
 * Exercises responses that act on whatever stands inside a 6×4×6 trigger box at the origin:
 * healing, poison, state change, destroying by tag and repelling. Monkey builds a KnockOut
 * character one unit up. Crate builds a kinematic body with a box collider.
 */
using UnityEngine;
using Xunit;

public class J09_InContainerTests {
	static T Zone<T>() where T : InContainer {
		var go = World.Make("Zone", Vector3.zero);
		var box = go.AddComponent<BoxCollider>(); box.isTrigger = true; box.size = new Vector3(6, 4, 6);
		World.Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
		return go.AddComponent<T>();
	}
	static KnockOut Monkey(Vector3 pos) {
		var go = World.Make("Monkey", pos + Vector3.up);
		var bc = go.AddComponent<BehaviourControl>();
		bc.controller = go.AddComponent<CharacterController>();
		bc.moveController = go.AddComponent<MoveController>(); bc.moveController.behaviourControl = bc;
		var ko = go.AddComponent<KnockOut>(); ko.behaviourControl = bc;
		bc.actions = new Action[] { ko };
		return ko;
	}
	static Rigidbody Crate(Vector3 pos) {
		var go = World.Make("Crate", pos); go.AddComponent<BoxCollider>();
		var rb = go.AddComponent<Rigidbody>(); rb.isKinematic = true;
		return rb;
	}

	[Fact]
	public void HealZoneHealsWhoStandsInIt() {
		World.New();
		var heal = Zone<HealInContainer>(); heal.healing = 10f;
		var inside = Monkey(new Vector3(1, 0, 0)); var outside = Monkey(new Vector3(20, 0, 0));
		World.Run(2);
		inside.AddSomeHealth(-50); outside.AddSomeHealth(-50);
		var t = World.Add<Trigger>("Spring"); t.responses = new Response[] { heal };
		// From 50 health, 100 frames (2 s) at 10 per second give 70 inside. The monkey at x 20 is
		// outside the box and untouched.
		t.Activate(); World.Run(100);
		Assert.Equal(70, inside.health); Assert.Equal(50, outside.health);
		// With burst set, a fresh activation adds the full 10 at once. After the occupant leaves,
		// a burst adds nothing.
		heal.burst = true; t.Deactivate(); t.Activate(); World.Run(1);
		Assert.Equal(80, inside.health);
		inside.transform.position = new Vector3(20, 0, 0); World.Run(1);
		t.Deactivate(); t.Activate();
		Assert.Equal(80, inside.health);
	}

	[Fact]
	public void PoisonStateAndDestroyReachOnlyOccupants() {
		World.New();
		var poison = Zone<PoisonInContainer>(); poison.poison = 10f; poison.length = 1f;
		var state = poison.gameObject.AddComponent<ChangeStateInContainer>(); state.state = CharacterState.Stun;
		var kill = poison.gameObject.AddComponent<DestroyInContainer>(); kill.trackTag = "Crate";
		var ko = Monkey(Vector3.zero);
		var crate = Crate(new Vector3(0, 1, 1)); crate.tag = "Crate";
		var other = Crate(new Vector3(1, 1, 0));
		World.Run(2);
		// After 100 frames, the poison of 10 over a 1 s length leaves 90 or 91 health. Only the
		// crate with the matching tag is destroyed.
		poison.Activate(); state.Activate(); kill.Activate(); World.Run(100);
		Assert.InRange(ko.health, 90, 91);
		Assert.Equal(CharacterState.Stun, ko.behaviourControl.state);
		Assert.True(crate == null); Assert.True(other != null && ko != null);
		// No assertion follows: activating again after an occupant was destroyed must run a frame
		// without throwing.
		kill.Activate(); poison.Activate(); World.Run(1);
	}

	// Occupants are pushed straight away from the repel point; one destroyed inside is skipped.
	[Fact]
	public void RepelPushesOccupantsAway() {
		World.New();
		var repel = Zone<RepelInContainer>(); repel.strength = 4f;
		var ko = Monkey(new Vector3(1, 0, 0));
		var gone = Monkey(new Vector3(-1, 0, 0));
		World.Run(2);
		repel.Activate();
		Object.Destroy(gone.gameObject);
		World.Run(10);
		Assert.True(ko.transform.position.x > 1.3f);
		// Pushed from x 1 along +x only, so z stays at 0.
		Assert.Equal(0f, ko.transform.position.z, 3);
	}
}
