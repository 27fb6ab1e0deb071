/*
 * Turns a renderer and collider on or off, or flips them; in toggle mode stopping flips again,
 * undoing the start.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/EnableObject")]
public class EnableObject : Response
{
	public Renderer rend;
	public Collider col;
	
	public ToggleType toggleType;
	
	public override void DoThings()
	{
		if (toggleType == ToggleType.Toggle)
		{
			Toggle();
		}
		else
		{
			SetEnable(toggleType == ToggleType.TurnOn);
		}
	}
	
	public override void StopThings()
	{
		if (toggleType == ToggleType.Toggle)
		{
			Toggle();
		}
	}
	
	protected virtual void Toggle()
	{
		// The renderer decides the toggle and the collider is read only without one; both are then
		// set to the same value.
		if (rend != null)
		{
			SetEnable(!rend.enabled);
		}
		else if (col != null)
		{
			SetEnable(!col.enabled);
		}
	}
	
	protected virtual void SetEnable(bool toWhat)
	{
		if (rend != null)
		{
			rend.enabled = toWhat;
		}
		
		if (col != null)
		{
			col.enabled = toWhat;
		}
	}
}
