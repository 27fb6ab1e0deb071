using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/LoadLevel")]
public class LoadLevel : Response
{
	public LoadType loadType;
	public string levelName = string.Empty;
	
	public bool dontReload = true;
	
	public override void DoThings()
	{
		if (levelName.Length > 0)
		{
			// With dontReload set, triggering from inside the named level does nothing.
			if (!dontReload || Application.loadedLevelName != levelName)
			{
				LoadMyLevel();
			}
		}
	}
	
	private void LoadMyLevel()
	{
		switch (loadType)
		{
		case LoadType.Normal:
		case LoadType.Async:
			// Normal loads go through the loading screen; additive loads bypass it. Each async type
			// loads as its plain one.
			LoadingScreen.LoadLevel(levelName);
			break;
			case LoadType.Additive:
			case LoadType.AdditiveAsync:
			Application.LoadLevelAdditive(levelName);
			break;
		}
	}
}
