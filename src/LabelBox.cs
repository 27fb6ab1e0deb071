/*
 * Draws a scaled text label; the style's font size, or the base size when it is 0, is multiplied
 * by the scale, so 20 at 1.5 becomes 30.
 */
using UnityEngine;
[System.Serializable]
public class LabelBox
{
	public string text = string.Empty;
	public Rect rect = new Rect(0,0,50,50);
	public string styleName = string.Empty;
	public void Draw(float scale = 1)
	{
		Rect tRect = GUIBits.Mirror(MathBits.ScaleRect(rect,scale));
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(styleName));
		style.fontSize = (int)(style.fontSize!=0?(style.fontSize*scale):GUIBits.baseFontSize*scale);
		GUI.Label(tRect,text,style);
	}
}
