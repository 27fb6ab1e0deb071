/*
 * While active and the game is playing, draws message in a speech-bubble box at the floating rect
 * on each OnGUI pass.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DisplayMessage")]
public class DisplayMessage : Response {

	public string message = string.Empty;
	public FloatingRect rect = new FloatingRect();
	
	public void OnGUI() {
		if(!GamePauser.isPlaying)
			return;
		
		if(isActive) {
			GUI.Box(rect.GetRect(), message, GUISkinSetter.GetStyle("SpeechBubble"));
		}
	}
}
