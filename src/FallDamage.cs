/*
 * Declares no members, so only inherited Action behaviour applies.
 */
using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/FallDamage")]
public class FallDamage : Action
{
}
