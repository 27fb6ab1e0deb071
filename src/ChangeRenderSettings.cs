using UnityEngine;

/// <summary>
/// Each group of settings is applied only when its flag is set. An unset flag leaves that group
/// unchanged.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/ChangeRenderSettings")]
public class ChangeRenderSettings : Response {
	
	//flags that tell us what the hell we're updating
	//currently everything requires a true flag to work. feel free to change that
	//so that doing false does something.
	public bool changeFog = false, changeSky = false, changeHalo = false;
	
	public Color fogColor = Color.gray;
	public bool fog = false;
	public FogMode fogMode = FogMode.ExponentialSquared;
	public float fogDensity = .01f;
	public float fogStartDistance = 0f;
	public float fogEndDistance = 300f;
	
	public Color ambientLight = Color.gray;
	public Material skyboxMaterial;
	
	public float haloStrength = .5f;
	public float flareStrength = 1;
	
	public override void DoThings() {
		if(changeFog)
			ChangeFog();
		
		if(changeSky)
			ChangeSky();
		
		if(changeHalo)
			ChangeHalo();
	}
	
	private void ChangeFog() {
		RenderSettings.fog = fog;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
	}
	
	private void ChangeSky() {
		RenderSettings.ambientLight = ambientLight;
		// Also sets ambient light, so the sky flag controls both values.
		RenderSettings.skybox = skyboxMaterial;
	}
	
	private void ChangeHalo() {
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}
}
