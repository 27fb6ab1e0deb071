/*
 * Behaves exactly like FullDeactivate; its Start and Update are empty.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/FullDeactivatePlayerCamera")]
public class FullDeactivatePlayerCamera : FullDeactivate
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
