/*
 * Each GUI pass while playing hands the stored angle to GUISpinner.Spinner with both rectangles
 * and styles, and keeps the angle it returns for the next pass.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/RadioSpinner/Radio")]
public class Radio : MonoBehaviour {
	public float angle = 0f;
	public Rect displayRect = new Rect(100f, 100f, 300f, 100f);
	public Rect spinnerRect = new Rect(0f, 0f, 300f, 300f);
	
	public GUIStyle displayGUIStyle;
	public GUIStyle spinnerGUIStyle;
	
	public void OnGUI() {
		if (!GamePauser.isPlaying) return;
				
		angle = GUISpinner.Spinner(displayRect, spinnerRect, angle, displayGUIStyle, spinnerGUIStyle);
	}
}
