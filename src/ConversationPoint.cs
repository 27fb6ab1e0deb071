using UnityEngine;
using System;

//an object that acts as data for one node of the conversation tree.
[System.Serializable]
public class ConversationPoint {
	
	//the message the player will see during this point
	public string message = "I am a conversation point!";
	
	//array of Buttons the player will see along with message
	public ConversationButton[] buttons = new ConversationButton[0];
	
	//If this should you a different style than the default
	public bool overrideStyle = false;
	
	//style to override default uses. only uses this if overrideStyle == true
	public GUIStyle style;
	
	//if this point should override the background pic
	public Texture2D overridePic;
	
	//should override the default rect?
	public bool overrideRect = false;
	
	//overriden rect
	public FloatingRect floatingRect = new FloatingRect();
	
	//set to true to type out the text over time instead of showing it all at once.
	public bool forceRead = false;
	
	//the height of the conversation box as a percent of the screen.
	public static float screenHeight {
		// Fraction of the screen height used for the conversation box, and also reused as the
		// width fraction of each button (0.3 of a 1920-wide screen gives 576 pixels).
		get {
			return .3f;
		}
	}
	
	//private value of the time this point started
	private float _startTime = -1f;
	
	//time this conversation point should start.
	public float startTime {
		// Write-only. The tree sets this each time a point becomes current, so the typing effect
		// restarts from the beginning.
		set {
			_startTime = value;
		}
	}
	
	//Draws this conversation object, handles switching to the next
	//point in the tree, and handles conversation ends.
	//
	//param tree that this point is a member of. needed to get information about default
	//backgounrd pic style, and what the next button does. Also allows the tree to know
	//when someone wants to end the conversation.
	public ConversationPoint Draw(ConversationTree tree) {
		// Falls back to the default label style when the skin has no "SpeechBubble" style, so the
		// bubble still draws.
		GUIStyle convo = GUISkinSetter.GetStyle("SpeechBubble");
		//Fail safe
		if(convo == null)
			convo = GUI.skin.label;
		
		//retrieve the bounds of the conversation
		Rect convoRect = overrideRect ? floatingRect.GetRect() : 
						 new Rect(0f, 0f, Screen.width, Screen.height * screenHeight);
		
		// Draws only the bubble background. The text is laid out separately inside a 20-pixel
		// margin.
		GUI.Label(convoRect, string.Empty, convo);
		
		GUIStyle textStyle = GUIBits.ScaleFont(GUISkinSetter.GetStyle("SpeechMessage"));
		
		//retrieve the picture we will be using. if we're overriding, we use that pic,
		//otherwise, we use the conversation tree's pic.
		Texture2D pic = overridePic == null ? tree.defaultPic : overridePic;
			
		//check to see if we want to 'type out' the message
		//we only type it out if force read is set.
		string finalMessage = forceRead ? 
							  WordTyper.TypeWord(message, _startTime, true) : 
							  message;
		
		//was the message full?
		bool messageFull = finalMessage.Length == message.Length;
		
		//we have a defined pic, so we use it.
		if(pic != null) {
			//rectangle that encompasses conversation rect, minus pic.
			Rect messageRect = new Rect(convoRect.x + 20 + (convoRect.height - 40),
										convoRect.y + 20,
										convoRect.width - 40 - (convoRect.height - 40),
										convoRect.height - 40);
			
			//our pic is a square encompassed within the conversation rect
			//I am coding this for my needs, so this is valid
			Rect picRect = new Rect(convoRect.x + 20, 
									convoRect.y + 20,
									convoRect.height - 40, 
									convoRect.height - 40);
			
			
					
			GUI.DrawTexture(picRect, pic);
			GUI.Label(messageRect, finalMessage, textStyle);
		}
		//our pic is null. So we don't draw it
		else {
			//messageRect encompasses the whole convo rect
			Rect messageRect = new Rect(convoRect.x + 20,
										convoRect.y + 20,
										convoRect.width - 40,
										convoRect.height - 40);
			GUI.Label(messageRect, finalMessage, textStyle);
		}
		
		if(messageFull) {
			//the height of each button is 50 pixels, or a tenth of the
			//screen height, whichever is greater.
			float buttonHeight = Screen.height * .1f;
			
			//buttons are stacked at the bottom of the convo bubble.
			
			float buttonX = GUIBits.guiMirror ? 0 : Screen.width - (Screen.width * screenHeight);
			// Starts at the bottom edge of the default bubble. The x position flips to the left
			// side when the GUI is mirrored.
			Rect buttonRect = new Rect(buttonX,
									   convoRect.height, 
									   Screen.width * screenHeight, 
									   buttonHeight > 50 ? buttonHeight : 50);
									   
			GUIStyle buttonStyle = GUIBits.ScaleFont(GUISkinSetter.GetStyle("SpeechButton"));
			for(int i = 0; i < buttons.Length; i++) {
				Rect curButtonRect = buttons[i].overrideRect ? buttons[i].floatingRect.GetRect() : buttonRect;
				if(GUI.Button(curButtonRect, buttons[i].text, buttonStyle)) {
					// The click sound plays for every button, including exit buttons.
					tree.ButtonClick();
					
					if(buttons[i].isExit) {
						// An exit button leaves the loop without returning, so the remaining
						// buttons still draw this frame and this point is returned.
						tree.ConversationEnd(buttons[i].exitCode);
					}
					else {
						// The traverse path is walked from the opening point, not from this point.
						if(buttons[i].traverseToOtherPoint) {
							return tree.TraverseTree(buttons[i].traversePath);
						}
						return buttons[i].point;
					}
				}
				// Only buttons in the default layout stack downward. Buttons with their own rect
				// do not move the stack.
				if(!buttons[i].overrideRect)
					buttonRect.y += buttonRect.height; 
			}
		}
		// No button was pressed, so the conversation stays on this point.
		return this;
	}
}
