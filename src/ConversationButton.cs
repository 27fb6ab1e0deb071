/*
 * Serializable data for one conversation button: its label, an exit code or a conversation point,
 * an optional index path to another point, and optional style and rect overrides.
 */
using UnityEngine;

[System.Serializable]
public class ConversationButton {
    public bool isExit = false;
    public string text = "Button";
    public string exitCode = "0000";
    public ConversationPoint point;

    public bool traverseToOtherPoint = false;
    public int[] traversePath = new int[0];
    
    public FloatingRect floatingRect = new FloatingRect();

    public bool overrideStyle = false;
    public GUIStyle style;

    public bool overrideRect = false;
}
