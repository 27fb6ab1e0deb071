using UnityEngine;

[AddComponentMenu("Elsatia/CasualGames/MatchThree/MatchThreeControl")]
public class MatchThreeControl : MonoBehaviour {
	/// <summary>
	/// Single instance, also used by Jewel for gravity.
	/// </summary>
	public static MatchThreeControl use;

	public GameObject[] jewels = new GameObject[0];

	// How fast stuff falls, like gravity
	public float fallGravity = 10;

	// How fast stuff switches
	public float switchSpeed = 3;

	// the amount of jewels we need to match up
	public int amtToMatch = 3;

	// where the jewels fall towards
	public Vector3 bottomCenterPos = Vector3.zero;
	// size of the jewels (for board size)
	public float jewelSize = 1;

	// board dimensions
	public int boardWidth = 9;
	public int boardHeight = 9;

	// the jewels we started with
	Jewel selectedFirst;
	Jewel selectedSecon;
	bool  preCheck = false;

	public Transform jewelParent;

	Vector3 firstPoint = Vector3.zero;
	Vector3 seconPoint = Vector3.zero;
	Vector3 switchCenter = Vector3.zero;
	float switchStartTime = -1;


	// Game board and the jewels on it
	Jewel[] gameBoard = new Jewel[0];

	// The delay before jewels disappear
	public float matchWaitLength = 2;
	float matchWaitTime = -1;

	public int score;

	public int scoreMultiplier = 1;

	int[] jewelAddHeights = new int[0];

	JewelState _gameState;
	public JewelState gameState {
		get {
			return _gameState;
		}
	}

	/// <summary>
	/// Reset every LateUpdate and set again by each falling jewel's Update, so it is true only if
	/// some jewel fell this frame.
	/// </summary>
	static bool jewelsAreFalling = false;
	public CasualGameButtons cgButtons;

	// if any jewel is falling
	// then we are probably good for a combo
	public static void JewelIsFalling (int height) {
		// so we can continue to do falling stuffs
		jewelsAreFalling = true;

		// and we are good for a combo
		if (height < lowestFallingJewel)
			lowestFallingJewel = height;
	}

	/// <summary>
	/// Board index 0 is the rightmost column: x grows leftward from bottomCenterPos, with
	/// boardWidth/2 integer-divided.
	/// </summary>
	public Vector3 BoardToWorldPos(int x, int y) {
		Vector3 pos = bottomCenterPos;
		pos.y += y*jewelSize;
		pos.x += (boardWidth/2)*jewelSize - x*jewelSize;
		return pos;
	}

	public void Awake () {
		if (use != null && use != this) {
			Debug.LogError("There can be only one MatchThreeControl!");
			Destroy(this);
			return;
		}
		use = this;

		_gameState = JewelState.Idle;
		CreateNewBoard();
	}

	/// <summary>
	/// Board is stored row-major from the bottom: index = y*boardWidth + x.
	/// </summary>
	public void CreateNewBoard() {
		gameBoard = new Jewel[boardWidth*boardHeight];

		for (int y = 0; y < boardHeight; ++y) {
			for (int x = 0; x < boardWidth; ++x) {
				int i = y*boardWidth + x;
				Vector3 pos = BoardToWorldPos(x,y);
				bool valid = false;
				Jewel j = null;
				// Rerolls until no run of amtToMatch forms to the left or below; those are the
				// only neighbours filled yet. Loops forever if jewels has a single type.
				while (!valid) {
					j = SpawnJewel(x,y,pos, JewelState.Idle);
					// effort to generate boards with no matches
					Jewel[] left = FindMatchesInDirection(x, y, -1, 0, j.type);
					Jewel[] down = FindMatchesInDirection(x, y,  0,-1, j.type);
					valid = left.Length < (amtToMatch-1)  &&  down.Length < (amtToMatch-1);
					if (!valid) {
						Destroy (j.gameObject);
					}
				}
				gameBoard[i] = j;
			}
		}
	}

	/// <summary>
	/// Returns null and destroys the object if the prefab has no Jewel component.
	/// </summary>
	public Jewel SpawnJewel (int x, int y, Vector3 pos, JewelState state = JewelState.Fall, JewelType type = JewelType.Unknown) {
		int newDex = (int)type;
		if (type == JewelType.Unknown)
			newDex = GetRandomJewel();

		GameObject newJewelObj = Instantiate(jewels[newDex], pos, Quaternion.identity) as GameObject;
		newJewelObj.transform.parent = jewelParent;

		Jewel newJewel = newJewelObj.GetComponent<Jewel>();
		if (newJewel == null) {
			Destroy(newJewelObj);
			return null;
		}

		newJewel.SetPosition(x,y);

		// Falling jewels spawn at pos and fall to their slot's world position.
		if (state == JewelState.Fall) {
			Vector3 goalPos = bottomCenterPos;
			goalPos.y += y*jewelSize;
			goalPos.x += (boardWidth/2)*jewelSize - x*jewelSize;

			newJewel.StartFalling(goalPos);
		}
		else {
			newJewel.ChangeState(state);
		}

		return newJewel;
	}

	public int GetRandomJewel () {
		// Result is always in 0..jewels.Length-1.
		return Random.Range(0, jewels.Length*1000)%jewels.Length;
	}

	public void OnGUI () {
		if (!GamePauser.isPlaying) return;

		GUI.Box(new Rect(Screen.width-150,0,150,30),"Score: "+score);
		GUI.Box(new Rect(Screen.width-150,30,150,30),"Muli: "+scoreMultiplier);
	}

	public void Update () {
		if (!GamePauser.isPlaying) return;
		// Board ignores input and stops advancing while the help panel is open.
		if (cgButtons != null && cgButtons.drawHowTo) return;

		switch (gameState) {

		case JewelState.Idle:
			if (hasInput)
				SelectJewel();
			break;

		case JewelState.Switch:
			DoSwitch();
			break;

		case JewelState.Fall:
			// if  no more jewels are falling
			// then our board is settled into a fallen state
			if (!jewelsAreFalling) {
				// set the state
				_gameState = JewelState.Idle;
				// check for loosing points
				CheckFallingMatches();
			}
			break;

		case JewelState.Match:
			// after the wait
			if (GamePauser.time > matchWaitTime) {
				// Fill in the holes
				ShiftBoard();
				// fill in the blanks
				RefillBoard();
				// start the falling so we can find new matches
				_gameState = JewelState.Fall;
			}
			break;

		default:
			Debug.LogError("I don't know what I am doing! Danger Will Robinson! Danger! State: "+gameState);
			break;
		}
	}

	// How high a jewel has to fall to matter
	static int lowestFallingJewel = 10000;
	/// <summary>
	/// Runs after every Update, so flags reflect only this frame's jewels.
	/// </summary>
	public void LateUpdate () {
		if (!GamePauser.isPlaying) return;

		// nothig falling top
		jewelsAreFalling = false;
		// nothing is in combo range
		lowestFallingJewel = boardHeight*1000;				// higher than max height = bad combos
	}

	// redtect your input touches
	bool hasInput {
		get {
			// Selection happens on release of touch or left mouse button.
			return ((Input.touchCount > 0 && 
		      		 Input.touches[0].fingerId >= 0 && 
		      		 Input.touches[0].phase == TouchPhase.Ended) ||
		      		 Input.GetMouseButtonUp(0));
		}
	}
	// Where you are touching
	Vector3 inputPosition {
		get {
			return ((Input.touchCount > 0) ? new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0) : Input.mousePosition);
		}
	}

	/// <summary>
	/// Pulls the nearest live jewel down each column into empty or dead slots.
	/// </summary>
	public void ShiftBoard () {
		// for each spot on the board (from the bottem up, left to right)
		// if that space is empty, move the jewel from above it, to here
		// (since this goes left to right and bottom up, each falling piece will fall farther than it might be able
		// although, it should immediatly get a check for falls and when we do fall to the end of that cycle it will 
		// reorder the order of falling to accomidate)
		for (int y = 0; y < boardHeight; ++y) {
			for (int x = 0; x < boardWidth; ++x) {
				int i = y*boardWidth + x;
				if (gameBoard[i] != null && !gameBoard[i].isDead)
					continue;
				
				int nextDex = i+boardWidth;
				while (nextDex < gameBoard.Length) {
					if (gameBoard[nextDex] != null && !gameBoard[nextDex].isDead)
						break;
					nextDex += boardWidth;
				}
				if (nextDex >= gameBoard.Length)
					continue;
				if (gameBoard[nextDex] == null || gameBoard[nextDex].isDead)
					continue;
				
				Vector3 goalPos = BoardToWorldPos(x,y);

				gameBoard[i] = gameBoard[nextDex];
				gameBoard[nextDex] = null;
				gameBoard[i].SetPosition(x,y);
				gameBoard[i].StartFalling(goalPos);
			}
		}
	}

	/// <summary>
	/// Spawns new jewels for the remaining holes, stacking them above the board per column so they
	/// fall in order.
	/// </summary>
	public void RefillBoard () {
		jewelAddHeights = new int[boardWidth];
		for (int y = 0; y < boardHeight; ++y) {
			for (int x = 0; x < boardWidth; ++x) {
				int i = y*boardWidth + x;
				if (gameBoard[i] != null && !gameBoard[i].isDead)
					continue;
				
				// The k-th new jewel in a column starts k rows above the top of the board.
				Vector3 goalPos = BoardToWorldPos(x,boardHeight+jewelAddHeights[x]);

				jewelAddHeights[x]++;

				gameBoard[i] = SpawnJewel(x,y,goalPos);
			}
		}
	}
	
	public void SelectJewel() {
		RaycastHit hit;
		// dont select what you do not touch - it is not your jewel
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(inputPosition), out hit))
			return;

		// I am not a jewel, I am a free man.
		Jewel jewel = hit.collider.gameObject.GetComponent<Jewel>();
		if (jewel == null)
			return;
		
		// if you haven't selected anything first, you are first
		if (selectedFirst == null) {
			selectedFirst = jewel;
		}
		// if your first selection is the same, then unselect
		else if (selectedFirst == jewel) {
			selectedFirst.ChangeState(JewelState.Idle);
			selectedFirst = null;
		}
		// if your first selection is not nearby, select this jewel as first instead
		else if (Vector3.Distance(selectedFirst.transform.position, jewel.transform.position) > jewelSize*1.1f) {
			selectedFirst.ChangeState(JewelState.Idle);
			selectedFirst = jewel;	
		}
		else {
			selectedSecon = jewel;	
		}

		if (selectedFirst != null)
			selectedFirst.ChangeState(JewelState.Selected);
		
		// if you have one of each, switch em back and forth
		if (selectedFirst != null && selectedSecon != null)
			StartSwitching();
	}
	
	public void StartSwitching() {
		if (selectedFirst == null || selectedSecon == null)
			return;
		
		// set game state to switch
		_gameState = JewelState.Switch;

		// mark jewels as switching
		selectedFirst.ChangeState(JewelState.Switch);
		selectedSecon.ChangeState(JewelState.Switch);

		// for rotating
		firstPoint  = selectedFirst.transform.position;
		seconPoint  = selectedSecon.transform.position;
		// Swapping rotates both jewels about their midpoint.
		switchCenter = (firstPoint + seconPoint)/2;
		switchStartTime = GamePauser.time;

		// we may change the values back
		preCheck = true;
	} 
	
	public void EndSwitching () {
		// back to normal
		selectedFirst.ChangeState( JewelState.Idle);
		selectedSecon.ChangeState(JewelState.Idle);

		// put away your toys
		selectedFirst = null;
		selectedSecon = null;

		// you are idle once more
		_gameState = JewelState.Idle;
	}
	
	public void DoSwitch () {
		if (gameState != JewelState.Switch)
			return;

		// distance my be too short for rotation, lets use straight lines
		float switchPercent = ((GamePauser.time - switchStartTime)*switchSpeed);

		// get our swap values
		Vector3 lastPos = firstPoint - switchCenter;
		Vector3 currPos = seconPoint - switchCenter;

		selectedFirst.transform.position = switchCenter + Vector3.Slerp(lastPos, currPos, switchPercent);
		selectedSecon.transform.position = switchCenter + Vector3.Slerp(currPos, lastPos, switchPercent);

		if (switchPercent >= 1) {
			// Board slots follow the visual swap only after it finishes.
			SwapJewelPositions(selectedFirst, selectedSecon);

			if (preCheck) {
				CheckMatch();
			}
			else {
				// we are done switching
				EndSwitching();
			}
		}
	}
	
	public void SwapJewelPositions(Jewel one, Jewel two) {
		// swap the positions of two jewels
		int x = one.x;
		int y = one.y;
		one.SetPosition(two.x, two.y);
		two.SetPosition(x, y);

		gameBoard[boardWidth*one.y + one.x] = one; 
		gameBoard[boardWidth*two.y + two.x] = two; 
	}

	public void CheckMatch () {
		// if both are the same, just switch back
		if (selectedFirst.type == selectedSecon.type)
			MatchFailed();

		// if either of the two jewels have matches, its a success!
		bool firstMatched = CheckForMatches(selectedFirst);
		bool seconMatched = CheckForMatches(selectedSecon);
		if (firstMatched || seconMatched) {
			// call things into action
			EndSwitching();
			MatchSuccess();
		}
		else {
			// start switching back
			MatchFailed();
		}
	}

	/// <summary>
	/// Swaps first and second so StartSwitching animates the pair back; also resets the combo.
	/// </summary>
	public void MatchFailed () {
		// swap the two jewels
		Jewel tmp = selectedFirst;
		selectedFirst = selectedSecon;
		selectedSecon = tmp;

		// start switching again
		StartSwitching();
		// dont check for match again
		preCheck = false;

		scoreMultiplier = 1;
	}

	/// <summary>
	/// Each success raises the multiplier, so chained cascades score more.
	/// </summary>
	public void MatchSuccess () {
		// timing for the wait
		matchWaitTime = GamePauser.time + matchWaitLength;

		// set the state
		_gameState = JewelState.Match;

		scoreMultiplier++;
	}

	// check for loosing points/chain
	public void CheckFallingMatches () {
		// mark if we had a chain
		bool goodChain = false;

		// check each jewel for a chain
		for (int i = 0; i < gameBoard.Length; ++i) {
			if (gameBoard[i] != null && !gameBoard[i].isDead)
				if (CheckForMatches(gameBoard[i]))
					goodChain = true;
		}

		// send some success if got a chain
		if (goodChain)
			MatchSuccess();
		else
			scoreMultiplier = 1;
	}

	// checks if our jewels have any matches
	public bool CheckForMatches (Jewel check) {
		// Check for matches to the left
		Jewel[] leftList = FindMatchesInDirection(check.x, check.y, -1, 0, check.type);
		// and to the right
		Jewel[] rihtList = FindMatchesInDirection(check.x, check.y, 1, 0, check.type);
		// and above
		Jewel[] topsList = FindMatchesInDirection(check.x, check.y, 0, 1, check.type);
		// and below
		Jewel[] botsList = FindMatchesInDirection(check.x, check.y, 0, -1, check.type);

		bool anyMatch = false;
		// remove any incidents of those matches and add jewels found that need to be removed
		if (leftList.Length + rihtList.Length >= (amtToMatch-1)) {
			anyMatch = true;
			
			for (int i = 0; i < leftList.Length; ++i)
				JewelMatched(leftList[i]);
			for (int i = 0; i < rihtList.Length; ++i)
				JewelMatched(rihtList[i]);
			// check can be matched twice for cross shapes, scoring its value twice.
			JewelMatched(check);
		}
		if (topsList.Length + botsList.Length >= (amtToMatch-1)) {
			anyMatch = true;
			
			for (int i = 0; i < topsList.Length; ++i)
				JewelMatched(topsList[i]);
			for (int i = 0; i < botsList.Length; ++i)
				JewelMatched(botsList[i]);
			JewelMatched(check);
		}

		// return if we matched on this jewel
		return anyMatch;
	}

	// new state, destruction, score
	public void JewelMatched (Jewel j) {
		j.ChangeState(JewelState.Match);
		j.Kill();
		Destroy (j.gameObject, matchWaitLength);
		// Points use the multiplier at the time of matching.
		score += (j.value * scoreMultiplier);
	}

	// returns a list of jewels in a direction that match the given type
	public Jewel[] FindMatchesInDirection (int startX, int startY, int dircX, int dircY,  JewelType check) {

		// our return value
		System.Collections.Generic.List<Jewel> matches = new System.Collections.Generic.List<Jewel>();

		// Walks until off the board or a different type; adjacent matching jewels only, not
		// counting the start.
		for (int i = 1; i < boardWidth || i < boardHeight; ++i) {
			// the next position in the direction we want to go
			int nextX = startX + dircX*i;
			int nextY = startY + dircY*i;
			// if the next position is off the board, stop checking
			if (nextX < 0 || nextX >= boardWidth)
				break;
			if (nextY < 0 || nextY >= boardHeight)
				break;

			// get the position at this point
			int nextDex = boardWidth*nextY + nextX;

			// if we have a match continu, otherwise stop
			if (gameBoard[nextDex].type == check)
				matches.Add(gameBoard[nextDex]);
			else
				break;
		}

		// return the matches
		return matches.ToArray();
	}
}
