/*
 * VirtButton with added stick and maximum angle fields; touch handling is inherited.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/GUI/VirtJoyStick")]
public class VirtJoyStick : VirtButton
{
	public Transform stick;
	public float maxAngle = 50.0f;
}
