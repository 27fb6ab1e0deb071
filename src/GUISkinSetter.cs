/*
 * Holds the one GUISkin whose named styles GetStyle returns, falling back to the default button
 * style when there is no instance or no such style.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/GUI/GUISkinSetter")]
public class GUISkinSetter : MonoBehaviour
{
	public GUISkin skin;
	private static GUISkinSetter use;

	public void Awake()
	{
		if (use != null && use != this)
		{
			Debug.LogError("Only one!");
			Destroy(this);
			return;
		}
		use = this;
	}

	public void Update()
	{
		if (use == null)
			Awake();
	}

	public static GUIStyle GetStyle(string name)
	{
		if (use == null)
		{
			return GUI.skin.button;
		}

		GUIStyle ret = use.skin.FindStyle(name);
		return ret == null ? GUI.skin.button : ret;
	}
}
