/*
 * Empty Action subclass, listed in the input section of the component menu.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/InputArrows")]
public class InputArrows : Action
{
}
