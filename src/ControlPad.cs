/*
 * A mutable struct: assigning it copies every field, so edits to a copy never reach the original.
 */
using UnityEngine;

public struct ControlPad
{
    public Vector2 point;
    public float angle;
    public float distance;
    public bool pressed;
    public float pressTime;
    public int lastFingerId;
}
