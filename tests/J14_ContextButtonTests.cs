/*
 * Context-button tests. A trigger, a ChangeContextButton or a Smashable sets what the player's
 * InputContext offers, and an Interact press or a click on the drawn button then carries out that
 * action. Scene gives each test a floor and a settled player.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J14_ContextButtonTests {
	/// <summary>
	/// Holding the button for one frame and releasing it for the next gives one press edge and
	/// leaves the button up.
	/// </summary>
	static void Interact() { Input.SetButton("Interact", true); World.Run(1); Input.SetButton("Interact", false); World.Run(1); }
	static BehaviourControl Scene() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		var bc = P.Player(Vector3.zero);
		World.Run(2);
		return bc;
	}

	[Fact]
	public void SignPostShowsItsIconAndATapOpensThenClosesTheSign() {
		var bc = Scene();
		var icon = new Texture2D(8, 8);
		var ctx = bc.GetComponent<InputContext>();
		// Icons are indexed by ContextButtonType, so the array needs a slot at least as high as
		// each type used.
		ctx.contextImages = new Texture2D[12];
		ctx.contextImages[(int)ContextButtonType.Interact] = icon;
		var sign = World.Add<SignPost>("Sign");
		sign.changeTo = ContextButtonType.Interact; sign.signText = "Bridge out";
		var trigger = World.Add<Trigger>("Near");
		trigger.responses = new Response[] { sign };
		World.Run(1);
		Assert.Null(GUI.drawn.Find(d => d.image == icon));
		trigger.Activate();
		World.Run(1);
		var button = GUI.drawn.Find(d => d.image == icon);
		// The same drawn button first opens the sign and then closes it.
		World.Click(button.rect);
		Assert.NotNull(GUI.Find("Bridge out"));
		World.Click(button.rect);
		Assert.Null(GUI.Find("Bridge out"));
		trigger.Deactivate();
		World.Run(1);
		Assert.Null(GUI.drawn.Find(d => d.image == icon));
	}

	[Fact]
	public void WalkingIntoAPickupAndPressingInteractTakesIt() {
		var bc = Scene();
		var item = P.Box(new Vector3(0, 1, 2), Vector3.one * 2);
		// The item is a 2-unit trigger centred at z 2. A second pickup 10 units behind must stay
		// when the first one is taken.
		item.collider.isTrigger = true; item.layer = 8;
		var pick = item.AddComponent<Interactable>();
		pick.isPlayerPickup = true;
		var other = P.Box(new Vector3(0, 1, -10), Vector3.one * 2);
		other.collider.isTrigger = true;
		other.AddComponent<Interactable>().isPlayerPickup = true;
		Interact();
		// Unity's object bool is true until the object is destroyed, so the first press from the
		// start position takes nothing.
		Assert.True(pick);
		P.Drive(bc, Vector3.forward, 20);
		Interact();
		Assert.False(pick);
		Assert.True(other.GetComponent<Interactable>());
	}

	[Fact]
	public void ContextButtonResponsePressReachesContextActivateOnItsObject() {
		Scene();
		var door = World.Make("Door", Vector3.zero);
		var open = World.Add<ActivateGameObject>("Open");
		open.target = door; door.SetActive(false);
		var lever = World.Make("Lever", Vector3.zero);
		var button = lever.AddComponent<ChangeContextButton>();
		button.changeTo = ContextButtonType.Open;
		lever.AddComponent<ContextActivate>().responses = new Response[] { open };
		// Activating the button selects Open, and the press then reaches the ContextActivate on
		// the lever, which runs its responses.
		button.Activate();
		Interact();
		Assert.True(door.activeSelf);
	}

	[Fact]
	public void SmashReplacesTheObjectWithItsSmashedVersion() {
		Scene();
		var broken = World.Make("Broken", Vector3.down * 50);
		var crate = World.Add<Smashable>("Crate", new Vector3(1, 0, 1));
		crate.smashedVersion = broken;
		crate.Activate();
		Interact();
		Assert.False(crate);
		var pieces = GameObject.Find("Broken(Clone)");
		// The clone is placed at the crate's position rather than at the template's (0, -50, 0).
		Assert.Equal(new Vector3(1, 0, 1), pieces.transform.position);
		// The second press comes after the crate is gone. It has no assertion, so the test fails
		// only if it throws.
		Interact();
	}
}
