using UnityEngine;

/// <summary>
/// Shows one section of the text asset for whichever trigger is active, and one trigger at a time.
/// </summary>
[AddComponentMenu("Elsatia/Interaction/Responses/DisplayMessagePart")]
public class DisplayMessagePart : Response {
    public TextAsset textAsset;
    public Rect prctFillRect = new Rect(.25f, 0, .5f, 0.5f);
    
    //index of current trigger, -1 for none
    private int activeTrigger = -1;
    
    //sections of the file delimited by the number of triggers
    private string[] textSections = new string[0];
    
    /// <summary>
    /// Splits the file into as many equal blocks of lines as there are triggers. Leftover lines at
    /// the end are dropped. For example, 10 lines and 3 triggers give 3 lines per section.
    /// </summary>
    public void Awake() {
        //were going to split file by endlines and add it to the string
        textSections = new string[triggers.Length];
        //split by endline
        string[] fromFile = textAsset.text.Split('\n');
        //lines per section
        int perSection = fromFile.Length / triggers.Length;
        for(int i = 0; i < triggers.Length; i++) {
            for(int j = 0; j < perSection; j++) {
                //add a new line char
                if(j > 0)
                    textSections[i] += "\n";
                int index = j + (perSection*i);
                // Stops filling as soon as the file runs out of lines.
                if(index >= fromFile.Length)
                    return;
                textSections[i] += fromFile[index];
            }
        }
    }
    
    /// <summary>
    /// Replaces the base behaviour. The first active trigger in array order wins, rather than
    /// requiring all triggers.
    /// </summary>
    public override void FixedUpdate() {
    	if(!GamePauser.isPlaying)
    		return;
    	
        for(int i = 0; i < triggers.Length; i++) {
            if((triggers[i] != null) && triggers[i].isActive) {
                //only do if we aren't the active trigger
                if(activeTrigger != i) {
                    // Activation happens only when the active trigger changes, not on every tick.
                    activeTrigger = i;
                    Activate();
                }
                return;
            }
        }
        //if no triggers
        if(isActive)
            Deactivate();
    }
    
    //set active trigger to -1, and therefore stop displaying stuff when onGUI is called
    public override void DoThings() { }
    /// <summary>
    /// Clearing the index hides the text in OnGUI.
    /// </summary>
    public override void StopThings() {
        activeTrigger = -1;
    }
    
    public void OnGUI() {
    	if(!GamePauser.isPlaying)
    		return;
    	
        if(activeTrigger < 0)
            return;
        
        //tip: Screen is a global variable, if you couldn't figure that out.
        Rect r = new Rect(Screen.width*prctFillRect.x, Screen.height*prctFillRect.y,
                          Screen.width*prctFillRect.width, Screen.height*prctFillRect.height);
        GUI.Box(r, "");
        GUI.Label(r, textSections[activeTrigger]);
    }
}
