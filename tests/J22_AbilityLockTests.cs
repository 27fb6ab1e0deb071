/*
 * Checks responses that switch a player's abilities: input and full character locks, toggles that
 * name actions by type name with TurnOff, TurnOn or Toggle, and MarkPlayerBusy. Box, Player and
 * Hold come from the J11 tests. Resp puts each response on its own object named after its type.
 */
using UnityEngine;
using Xunit;
using P = J11_PlayerMovementTests;

public class J22_AbilityLockTests {
	static T Resp<T>(ToggleType type) where T : ToggleCharacterAbility {
		var r = World.Add<T>(typeof(T).Name);
		r.toggleType = type;
		return r;
	}

	[Fact]
	public void LocksTurnThePlayersActionsOffByNameAndTogglesTurnThemBack() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		var bc = P.Player(Vector3.zero);
		World.Run(2);
		Resp<LockCharacterInput>(ToggleType.TurnOff).Activate();
		P.Hold(0, 30);
		World.Run(20);
		// The input lock keeps z at 0 and turns InputContext off, but the MoveController stays on.
		Assert.Equal(0f, bc.position.z);
		Assert.False(bc.GetComponent<InputContext>().isActive);
		Assert.True(bc.moveController.isActive);
		Resp<LockCharacter>(ToggleType.TurnOff).Activate();
		// LockCharacter also switches the MoveController off.
		Assert.False(bc.moveController.isActive);
		var back = Resp<ToggleCharacterAbilities>(ToggleType.Toggle);
		back.abilities = new[] { "InputMovePad", "MoveController" };
		back.Activate();
		World.Run(20);
		Assert.True(bc.position.z > 0.5f);
		var one = Resp<ToggleCharacterAbility>(ToggleType.Toggle);
		one.ability = "InputMovePad";
		// Toggle flips InputMovePad off again, so z holds still.
		one.Activate();
		float z = bc.position.z;
		World.Run(10);
		Assert.Equal(z, bc.position.z);
	}

	[Fact]
	public void ASwitchedOffMoveControllerKeepsThePlayerStillUntilItIsBackOn() {
		World.New();
		P.Box(new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
		var bc = P.Player(Vector3.zero);
		World.Run(2);
		var off = Resp<ToggleCharacterAbility>(ToggleType.TurnOff);
		off.ability = "MoveController";
		off.Activate();
		P.Hold(0, 30);
		World.Run(20);
		Assert.Equal(0f, bc.position.z);
		// The same response is reused with TurnOn to switch the MoveController back.
		off.toggleType = ToggleType.TurnOn;
		off.Activate();
		World.Run(20);
		Assert.True(bc.position.z > 0.5f);
	}

	[Fact]
	public void MarkPlayerBusyStartsAndStopsTheBusyPlayer() {
		World.New();
		var busy = World.Add<MarkPlayerBusy>("Busy");
		// With its default flag it marks the player busy; with the flag false it clears it.
		busy.Activate();
		Assert.True(PlayerMarker.isBusy);
		busy.markAsBusy = false;
		busy.Activate();
		Assert.False(PlayerMarker.isBusy);
	}
}
