using UnityEngine;

[AddComponentMenu("Elsatia/CasualGames/MemoryMatch/MemoryMatchControl")]
public class MemoryMatchControl : MonoBehaviour
{
	/// <summary>
	/// Singleton slot; Awake destroys any second component so only the first instance keeps
	/// running.
	/// </summary>
	private static MemoryMatchControl use;
	public int numberToMatch = 2; //ussually this will be two, like with memory match. But, this could be made to be any number
	
	public Texture2D backImage; //an image to use for covering up what the match really is.
	public MatchItem[] matchItems = new MatchItem[0]; //obviously this is a list of items to match. They can include match actions.
	public MatchItem[] extraItems = new MatchItem[0]; //these are items that do something else, like randomize the board again
	private LayoutLocation[] matchLocations = new LayoutLocation[0]; //keeps track of where the items are located.
	public LayoutArrangement layoutArrangement = new LayoutArrangement(); //this handles the layout of the boxes
	private int[] flipped; //keeps track of what you have flipped
	private int flipIndex;
	private int flipCount; //keeps track of how many times you have tried to find cards
	private int matchCount; //keeps track of the number of times a match has been made
	private float startTime; //keeps track of when you started the game
	private float matchTime; //how long it took you to find all the matches
	public CasualGameButtons cgButtons;
	
	public void Awake()
	{
		//this sets up the instance of this class for being used as a singleton
		if(use != null && use != this) {
			
			Debug.Log("There can be only one Memory Match Control!");
			Object.Destroy(this);
			return;
		}
		
		use = this;
	}
	
	public void Start()
	{
		//starts the game
		StartGame();
	}
	
	public void OnGUI()
	{
		//don't show anything if the game has not started. This is just to keep from showing the placeholder images.
		if(!GamePauser.isPlaying) {
			return;
		}
		
		if( cgButtons != null && cgButtons.drawHowTo ) {
			// Do not draw anything when the how to is being drawn.
			return;
		}
		
		//if you find all the matches, the matchCount will equal the number of match items, otherwise draw the cards
		if(matchCount < matchItems.Length) {
			DrawCards();
		}else {
			//if you did find all the matches, then show the win screen
			DrawWinScreen();
		}
	}
	
	void	StartGame()
	{
		LayoutItems(); //get the locations of all the match items
		ResetFlipped(); //clear the flipped items
		startTime = GamePauser.time; //set when the game started
		matchCount = 0; //clear the number of matches found
		flipCount = 0; //clear the number of cards you have found searching for matches
	}
	
	public void ResetFlipped()
	{
		flipped = new int[numberToMatch]; //create the array for flipped items
		flipIndex = 0;
	}
	
	void	DrawWinScreen()
	{
		GUI.Label(new Rect(0, 0, Screen.width, 50), "You Found All The Matches!");
		GUI.Label(new Rect(0, 50, Screen.width, 50), "Your Time: "+matchTime+" Card Flips: "+flipCount);
		if(GUI.Button(new Rect(0, 100, Screen.width, 50), "Play Again?")) {
			ResetGame();
		}
	}
	
	void 	ResetGame()
	{
		StartGame();
	}
	
	void 	GameWon()
	{
		// Truncates the elapsed time to two decimals, e.g. 12.3456 seconds becomes 12.34.
		matchTime = (int)((GamePauser.time-startTime)*100.0f)/100.0f; //gets how long it took the player to finish the game
	}
	
	void 	DrawCards()
	{
		for(int i = 0; i < matchLocations.Length; i++) {
			Rect cardPos = layoutArrangement.GetCardPosition(i); //get the location of where the card should go according to the Boxing System
			Texture2D drawMatch = (matchLocations[i].isExtra) ? extraItems[matchLocations[i]] : matchItems[matchLocations[i]];
			if(CheckFlipped(i)) { //if this card was flipped over, draw it, otherwise check if it's already been flipped, and flip it if it has not
				GUI.Box(cardPos, drawMatch);
			}else if(!matchLocations[i].matchFound) {
				if(GUI.Button(cardPos, backImage)) {
					DidFlip(i);
				}
			}else {
				//the match is already found (making this prevents the flipping of items already found
				GUI.enabled = false; //turns off the GUI so these buttons can't be pressed
				GUI.Box(cardPos, drawMatch); //draws the match, because it's been found
				GUI.enabled = true; //turns the GUI back on
			}
		}
	}
	
	public bool CheckFlipped(int check)
	{
		//cycle through the flipped items and if we flipped this item already, return true
		for(int i = 0; i < flipIndex; i++) {
			if(flipped[i] == check) {
				return true;
			}
		}
		
		return false;
	}
	
	void 	DidFlip(int index)
	{
		flipCount++; //add to the number of cards you have flipped over
		// When a full set was already checked without a match, the next flip wraps to the start,
		// so the old set is overwritten one card at a time.
		if(flipIndex >= flipped.Length) {
			flipIndex = 0;
		}
		flipped[flipIndex] = index; //add the flip to the array
		flipIndex++;
		
		if(CheckExtraFlip(index)) {
			DoMatchAction(extraItems[matchLocations[index]].matchAction);
			return;
		}
		
		
		if(flipIndex >= flipped.Length) { //we have found a set, so check to see if it matches
			if(CheckMatch()) {
				// The action of the first flipped card is used; all cards of a match share one
				// item, so any would do.
				DoMatchAction(matchItems[matchLocations[flipped[0]]].matchAction); //do the match action, if there is one
				matchCount++; //increase the number of matches you have found
				if(matchCount >= matchItems.Length) {
					//all matches have been found, so GameWon()
					GameWon();
				}
			}
		}
	}
	
	bool 	CheckExtraFlip(int index)
	{
		if(matchLocations[index].isExtra) {
			matchLocations[index].matchFound = true;
			//throw away all current flipped if this is an extra.
			while(flipIndex < flipped.Length) {
				flipped[flipIndex] = -1;
				flipIndex++;
			}
			return true;
		}
		
		return false;
	}
	
	bool 	CheckMatch()
	{
		//cycle from the second flipped to the last one, checking to see if they are the same as the first one
		for(int i = 1; i < flipped.Length; i++) {
			// Compares each card with the one before it, so a set matches only when all cards
			// share the same item index.
			if(matchLocations[flipped[i]].index != matchLocations[flipped[i-1]].index) {
				//if any of the items don't have the same location, then it's not a match
				return false;
			}
		}
		
		//if we made it this far, then they are all the same, so we have a match.
		for(int i = 0; i < flipped.Length; i++) {
			matchLocations[flipped[i]].matchFound = true;
		}
		
		return true;
	}
	
	void 	DoMatchAction(MatchAction act)
	{
		if(act == MatchAction.None) {
			return;
		}
		
		switch(act) {
			case MatchAction.Shuffle:
				ShuffleItems();
				// Flips are cleared after a shuffle because the stored positions no longer point
				// at the same cards.
				ResetFlipped ();
				break;
		}
	}
	
	void 	ShuffleItems()
	{
		// The shuffle builds a fresh array and places each existing location at a random free
		// spot, keeping found flags and extra markers with their cards.
		LayoutLocation[] newLocs = new LayoutLocation[matchLocations.Length];
		for(int i = 0; i < newLocs.Length; i++) {
			int loc = FindRandomSpot(newLocs);
			newLocs[loc] = matchLocations[i];
		}
		
		matchLocations = newLocs;
	}
	
	void 	LayoutItems()
	{
		// Board size is every match item times numberToMatch plus one slot per extra item, e.g. 6
		// items, sets of 2 and 2 extras gives 14 cards.
		matchLocations = new LayoutLocation[matchItems.Length*numberToMatch + extraItems.Length]; //make an array to hold all the locations of the items
		for(int i = 0; i < matchItems.Length; i++) {
			for(int j = 0; j < numberToMatch; j++) {
				int loc = FindRandomSpot(matchLocations);
				matchLocations[loc] = new LayoutLocation(i);
			}
		}
		
		for(int i = 0; i < extraItems.Length; i++) {
			int loc = FindRandomSpot(matchLocations);
			matchLocations[loc] = new LayoutLocation(i, true);
		}
	}
	
	int 	FindRandomSpot(LayoutLocation[] locs)
	{
		int foundLoc = -1;
		int loops = 0;
		while(foundLoc < 0) {
			int tmpLoc = Random.Range(0, locs.Length);
			// A spot counts as free when it is null or holds a negative index, so every slot must
			// be filled before the array is full.
			if(locs[tmpLoc] == null || locs[tmpLoc].index < 0) {
				foundLoc = tmpLoc;
			}
			loops++;
			//this is only here just in case I made a logic error somewhere. We foundloc, or the game will be caught in an infinite loop.
			if(loops > 10000) {
				throw new System.Exception("Looping too many times to find random spot! Array might be full!");
			}
		}
		
		return foundLoc;
	}
}
