using UnityEngine;

[AddComponentMenu("Elsatia/Extra/CopyrightControl")]
public class CopyrightControl: MonoBehaviour
{
    public static CopyrightControl use = null;
    public static bool hideGUI
    {
        get
        {
            // With no instance only globalToggle counts.
            return use == null ? globalToggle : globalToggle || use.hideAllGUI;
        }
    }
	public static bool globalToggle = false;
	public bool hideAllGUI = false;
	public FloatingRect rect = new FloatingRect();
	public GUIStyle style = new GUIStyle();
    public string message = "Copyright";
    public void Awake()
    {
        // Keeps a single instance; a later copy logs an error and removes itself.
        if (use != null && use != this)
        {
            Debug.LogError("There can be only one CopyrightControl!");
            Destroy(this);
            return;
        }
        use = this;
    }
	
	public void OnGUI()
    {
        if (!GamePauser.isPlaying) return;
        GUI.depth = 0;
        GUI.Label(rect.GetRect(), message, style);
	}
}
