/*
 * Enables or disables a set of renderers and colliders together, skipping null entries.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/EnableMultiple")]
public class EnableMultiple : EnableObject
{
	public Renderer[] rends = new Renderer[0];
	public Collider[] cols = new Collider[0];
	
	protected override void Toggle()
	{
		// Toggle reads the first non-null renderer, else the first non-null collider; with
		// neither, everything is set off.
		Renderer r = System.Array.Find(rends, x => x != null);
		Collider c = System.Array.Find(cols, x => x != null);
		SetEnable(r != null ? !r.enabled : c != null && !c.enabled);
	}
	
	protected override void SetEnable(bool toWhat)
	{
		for (int i = 0; i < rends.Length; i++)
		{
			if (rends[i] != null)
			{
				rends[i].enabled = toWhat;
			}
		}
		
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i] != null)
			{
				cols[i].enabled = toWhat;
			}
		}
	}
}
