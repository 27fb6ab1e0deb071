/*
 * Draws a health bar for a KnockOut while it is active and the GUI isn't hidden. A background
 * label is drawn, then the full-width bar label inside a group whose width is the health fraction,
 * so the group clips the bar. For example, health 30 of 120 shows a quarter of the bar; the
 * fraction is clamped to 0..1, and multiplying by 1f keeps the division from being an integer
 * division.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/DisplayHealth")]
public class DisplayHealth : Action 
{
    public KnockOut knockOut;
    
    public FloatingRect bkgRect = new FloatingRect();
    public FloatingRect barRect = new FloatingRect();
    
    public string barStyleName = string.Empty;
    public string bkgStyleName = string.Empty;
    
    public void OnGUI()
    {
        if (HideGUI.hide)
            return;
        
        if (!CanDoAction())
            return;
        
        if (knockOut == null || !knockOut.isActive)
            return;
        
        GUI.Label(bkgRect.GetRect(), string.Empty, GUISkinSetter.GetStyle(bkgStyleName));
        
        Rect targetRect = barRect.GetRect();
        Rect groupRect = targetRect;
        groupRect.width = targetRect.width * Mathf.Clamp01(knockOut.health / (knockOut.maxHealth*1f));
        
        GUI.BeginGroup(groupRect, string.Empty, GUISkinSetter.GetStyle("Blank"));
        GUI.Label(new Rect(0f, 0f, targetRect.width, targetRect.height), string.Empty, 
                  GUISkinSetter.GetStyle(barStyleName));
        GUI.EndGroup();
    }
}
