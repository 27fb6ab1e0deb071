/*
 * Sets the match target to the player's transform at start when a player exists.
 */
using UnityEngine;

public class MatchPlayerPosRot : MatchPositionRotation {

    public void Start() {
        if (PlayerMarker.player != null)
            target = PlayerMarker.player.transform;
    }
}
