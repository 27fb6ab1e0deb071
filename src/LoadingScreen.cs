using UnityEngine;

/// <summary>
/// Loads a level behind a full-screen loading box. The box lives on a kept object, which clears
/// isLoading and removes itself once the new level is up.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	private static LoadingScreen use;
	
	private static bool _isLoading = false;
	public static bool isLoading { get { return _isLoading; } }
	
	public string message = "Loading...";
	
	public static void LoadLevel(string levelName)
	{
		_isLoading = true;
		// Called again before the load lands (OnGUI passes), the same screen is kept.
		if (use == null)
		{
			GameObject go = new GameObject("LoadingScreen");
			use = go.AddComponent<LoadingScreen>();
			DontDestroyOnLoad(go);
		}
		Application.LoadLevel(levelName);
	}
	
	public void OnLevelWasLoaded(int level)
	{
		_isLoading = false;
		if (use == this) use = null;
		Destroy(gameObject);
	}
	
	public void OnGUI()
	{
		GUI.Box(GUIBits.screenRect, message);
	}
}
