using UnityEngine;

/// <summary>
/// Replaces the scene lightmaps. Textures are read in pairs: even indices are far, odd indices are
/// near.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/ChangeLightmaps")]
public class ChangeLightmaps : Response {
	
	//Lightmaps to change to. They're composed of twos, near and far.
	public Texture2D[] lightmaps = new Texture2D[0];
	
	//Temporary variable to store lightmaps once they are made into a list of lightmap data
	//to be ressigned to renderingsettings.
	private LightmapData[] lmData = new LightmapData[0];
	
	public override void DoThings() {
		LightmapSettings.lightmaps = GenerateLightmapData(lightmaps);
	}
	
	//Destroys lightmap textures in the list of lightmapdatas given
	private void DestroyLightmaps(LightmapData[] maps) {
		for(int i = 0; i < maps.Length; i++) {
			if(maps[i].lightmapFar != null)
				Destroy(maps[i].lightmapFar);
			if(maps[i].lightmapNear != null)
				Destroy(maps[i].lightmapNear);
		}
	}
	
	//Creates a list of lightmapdata from an unorganized list of textures
	private LightmapData[] GenerateLightmapData(Texture2D[] texs) {
		//quick check to prevent generating data twice
		if(lmData.Length > 0)
			return lmData;
		
		//Build the list
		lmData = new LightmapData[Mathf.CeilToInt(texs.Length / 2f)];
		
		//data interleaves between near and far.
		for(int i = 0; i < lmData.Length; i++) {
			lmData[i] = new LightmapData();
			lmData[i].lightmapFar = texs[i * 2];
			lmData[i].lightmapNear = (i * 2) + 1 < texs.Length ? texs[(i * 2) + 1] : null;
		}
		
		return lmData;
	}
}
