/*
 * Swaps the renderer's shared material with the stored one, so each call alternates between the
 * two; with toggle off, only the first swap happens.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/SwitchTexture")]
public class SwitchTexture : Response
{
	public Renderer target;
	public Material material;
	public bool toggle = true;
	private bool didChange = false;
	
	override public void DoThings()
	{
		ChangeMaterial();
	}
	
	override public void StopThings()
	{
		if (toggle) ChangeMaterial();
	}
	
	public void ChangeMaterial()
	{
		if (target == null || material == null) return;
		if (!toggle && didChange) return;
		
		didChange = true;
		
		// The displaced material is stored in material, so the next call swaps back.
		Material temp = target.sharedMaterial;
		target.sharedMaterial = material;
		material = temp;
	}
}
