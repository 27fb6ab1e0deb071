/*
 * One tab of the options menu: Draw draws its tab button and returns whether it was clicked, and
 * DrawPage draws its text boxes and link buttons. An empty styleName argument makes the tab fall
 * back to its own buttonStyleName.
 */
using UnityEngine;
[System.Serializable]
public class OptionScreen
{
	public Rect button = new Rect(0,0,50,50);
	public string buttonTitle = string.Empty;
	public string buttonStyleName = string.Empty;
	public LabelBox[] textBoxes = new LabelBox[0];
	public LinkButton[] linkButtons = new LinkButton[0];
	public bool Draw(float scale = 1, string styleName = "")
	{
		if(styleName.Length <= 0)styleName = buttonStyleName;
		Rect tRect = GUIBits.Mirror(MathBits.ScaleRect(button,scale));
		GUIStyle style = new GUIStyle(GUISkinSetter.GetStyle(styleName));
		style.fontSize = (int)(style.fontSize!=0?(style.fontSize*scale):GUIBits.baseFontSize*scale);
		return GUI.Button(tRect,buttonTitle,style);
	}
	public void DrawPage(float scale = 1)
	{
		for(int i=0;i<textBoxes.Length;i++)textBoxes[i].Draw(scale);
		for(int i=0;i<linkButtons.Length;i++)linkButtons[i].Draw(scale);
	}
}
