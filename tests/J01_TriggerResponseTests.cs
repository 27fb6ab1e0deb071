using UnityEngine;
using Xunit;

public class J01_TriggerResponseTests {
	[Fact]
	public void TriggerActivatesItsResponses() {
		World.New();
		var door = World.Make("Door", Vector3.zero);
		door.SetActive(false);
		var response = World.Add<ActivateGameObject>("OpenDoor");
		response.target = door;
		var trigger = World.Add<Trigger>("Switch");
		trigger.responses = new Response[] { response };
		World.Run(1);
		trigger.Activate();
		World.Run(1);
		Assert.True(door.activeSelf);
		Assert.True(response.isActive);
	}
}
