using UnityEngine;

/// <summary>
/// Conversation shown through the interact context button. A null current point ends the
/// conversation.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/ConversationTree")]
public class ConversationTree : InteractWith {
	
	//points on the conversation tree that, for obvious reasons, is the first point the player sees
	public ConversationPoint openingPoint;
	
	//the current point that is being shown.
	private ConversationPoint curPoint;
	private AudioSource audioSource;
	
	//Acts like Conversation Point, but since we don't tell tree what it's default pic IS
	public Texture2D defaultPic;
	
	//this should never be empty
	private string _lastExitCode = string.Empty;
	
	//context click sound
	public string clickSFXName = "ConversationButtonClick";
	
	/// <summary>
	/// Shared by every tree. Setting it false pauses drawing and advancing for all conversations.
	/// </summary>
	public static bool isVisible = true;
	
	public string lastExitCode {
		get {
			return _lastExitCode;
		}
	}
	
	//sets the tree into a state where it is activated, and displays the Opening tree.
	public override void DoContextThings() {
		// Always restarts from the opening point and resets the typing timer.
		curPoint = openingPoint;
		curPoint.startTime = GamePauser.time;
	}
	
	public override void DrawGUI() {
		if(HideGUI.hide)
			return;
		if(curPoint == null) {
			// "0000" is the exit code reported when there is no point to show.
			ConversationEnd("0000");
			return;
		}
		
		if(isVisible) {
			ConversationPoint shownPoint = curPoint;
		
			//Give the tree to the current point to retrieve info about the buttons and what the user can do
			curPoint = curPoint.Draw(this);
			
			//if curPoint retrieved the next point, we set it's ttime otherwise it will instantly draw the first button
			if((curPoint != null) && (curPoint != shownPoint)) {
				curPoint.startTime = GamePauser.time;
			}
		}
	}
	
	//conversation should end, send message
	public void ConversationEnd(string code) {
		// The code is stored before the message is sent, so receivers of EndedConversation can
		// read lastExitCode.
		_lastExitCode = code;
		Deactivate();
		SendMessage("EndedConversation", this, SendMessageOptions.DontRequireReceiver);
	}
	
	//takes in an array of ints representing the direction to go in the tree. Ex: [0 1 0] would
	//be less than an ideal error handling wise, but I trust you to be good.
	
	//returns the conversation point that the path ends on
	public ConversationPoint TraverseTree(int[] path) {
		ConversationPoint point = openingPoint;
		for(int i = 0; i < path.Length; i++) {
			if(point == null)
				break;
			
			//if our path index is less than 0, or more than the buttonIndex list, break
			if((path[i] < 0) || (path[i] >= point.buttons.Length))
				break;
		
			point = point.buttons[path[i]].point;
		}
		
		return point;
	}
	
	public void ButtonClick() {
		// The audio source is added lazily on the first click.
		if(audioSource == null)
			CreateAudioSource();
		AudioClip sfx = SFXHolder.GetSFX(clickSFXName);
		if((audioSource != null) && (sfx != null)) {
			audioSource.PlayOneShot(sfx);
		}
	}
	
	private void CreateAudioSource() {
		audioSource = gameObject.AddComponent<AudioSource>();
	}
}
