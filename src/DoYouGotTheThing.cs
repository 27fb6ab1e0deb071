using UnityEngine;

/// <summary>
/// Passes itemType to the player's GotTheThing with false. ItemType.Unknown does nothing.
/// </summary>
public class DoYouGotTheThing : Response {
	public ItemType itemType;
	
	public override void DoThings() {
		if(itemType == ItemType.Unknown)
			return;
		
		if(PlayerMarker.player == null)
			return;
		
		GotTheThing gotTheThing = PlayerMarker.player.GetComponentInChildren<GotTheThing>();
		if(gotTheThing == null)
			return;
		
		gotTheThing.DoThing(itemType, false);
	}
}
