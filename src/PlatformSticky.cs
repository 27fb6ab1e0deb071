/*
 * Declares an Action with nothing added beyond its base class.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Behaviour/Actions/PlatformSticky")]
public class PlatformSticky : Action
{

}
