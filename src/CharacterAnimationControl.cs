/*
 * Declares an Action subclass whose only member is an empty Start.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/CharacterAnimationControl")]
public class CharacterAnimationControl : Action
{
    public void Start () {
    }
}
