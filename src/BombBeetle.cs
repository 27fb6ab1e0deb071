/*
 * Declares an Action subclass with no members of its own.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/BombBeetle")]
public class BombBeetle : Action {

}
