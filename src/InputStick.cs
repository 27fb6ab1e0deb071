using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/InputStick")]
public class InputStick : Action
{
}
