/*
 * Holds a button rect, style, title and the menu it leads to; Draw scales the rect and font like
 * the other widgets and returns whether it was clicked.
 */
using UnityEngine;
[System.Serializable]
public class MenuButton
{
	public Menu menu;
	public Rect button = new Rect(0,0,50,50);
	public string styleName = string.Empty;
	public string buttonTitle = string.Empty;
	public bool Draw(float scale = 1)
	{
		Rect tRect = GUIBits.Mirror(MathBits.ScaleRect(button,scale));
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(styleName));
		style.fontSize = (int)(style.fontSize!=0?(style.fontSize*scale):GUIBits.baseFontSize*scale);
		return GUI.Button(tRect,buttonTitle,style);
	}
}
