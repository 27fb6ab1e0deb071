/*
 * A MoveController that only adds a reference to the player's PlayerBehaviour.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Interaction/PlayerMoveController")]
public class PlayerMoveController : MoveController { // Exclusively for player interaction
    
    public PlayerBehaviour playerBehaviour;
}
