/*
 * Any instance, once awake, sets the static hide flag other GUI code checks.
 */
using UnityEngine;

public class HideGUI : MonoBehaviour {
	public static bool hide = false;
	public void Awake()
	{
		hide = true;
	}
}
