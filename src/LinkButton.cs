/*
 * Draws a scaled button that opens webAddress with Application.OpenURL when clicked and does
 * nothing when the address is empty; the font scales as in LabelBox.
 */
using UnityEngine;
[System.Serializable]
public class LinkButton
{
	public Rect button = new Rect(0,0,50,50);
	public string buttonTitle = string.Empty;
	public string styleName = string.Empty;
	public string webAddress = string.Empty;
	public void Draw(float scale = 1)
	{
		Rect tRect = GUIBits.Mirror(MathBits.ScaleRect(button,scale));
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(styleName));
		style.fontSize = (int)(style.fontSize!=0?(style.fontSize*scale):GUIBits.baseFontSize*scale);
		if(GUI.Button(tRect,buttonTitle,style))
			if(webAddress.Length>0)
			Application.OpenURL(webAddress);
	}
}
