using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Elsatia/CasualGames/ShootingGallery/ShootingGalleryControl")]
public class ShootingGalleryControl : MonoBehaviour {
	
	bool isPlaying = false;
	
	public Transform[] startPoints = new Transform[0];
	
	public GameObject[] ducks = new GameObject[0];
	ShootDuck[] outDucks = new ShootDuck[0];
	public float spawnRate = 1.5f;
	public float decreasePerSec = 0.01f;
	float startTime = -1;
	float nextTime = -1;
	
	public CasualGameButtons cgButtons;
	
	int score = 0;
	public int basketCount = 10;
	int _curBasketCount = 0;
	public int curBasketCount {
		get {
			return _curBasketCount;
		}
	}
	public GameObject basket;
	public Transform basketPile;
	public Transform allTherePosition;
	public Transform allGonePosition;
	
	public FloatingRect stateRect = new FloatingRect();
	public FloatingRect basketRect = new FloatingRect();
	public FloatingRect scoreRect = new FloatingRect();
	public FloatingRect timeRect = new FloatingRect();
	public FloatingRect knockOutRect = new FloatingRect();
	int knockOutScore = 0;
	
	public float sphereCastRadius = 2.0f;
	
	bool hasInput
	{
		get {
			// A touch counts only on release, as does the mouse, so one tap gives one poke.
			return  (Input.touchCount > 0 &&
					Input.touches[0].fingerId >= 0 &&
					Input.touches[0].phase == TouchPhase.Ended) ||
					Input.GetMouseButtonUp(0);
		}
	}
	Vector3 inputPosition
	{
		get {
			return Input.touchCount > 0 ? new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0.0f) : Input.mousePosition;
		}
	}
	
	public void StartGame()
	{
		startTime = GamePauser.time;
		nextTime = GamePauser.time + spawnRate;
		isPlaying = true;
		_curBasketCount = basketCount;
		PositionBasketPile();
		ClearDucks();
		knockOutScore = 0;
	}
	public void ClearDucks()
	{
		for(int i=0; i<outDucks.Length; i++)
		{
			if(outDucks[i] != null)
			{
				Destroy(outDucks[i].gameObject);
			}
		}
	}

	public void OnGUI()
	{
		if(!GamePauser.isPlaying)
		{
			return;
		}
		
		GUI.Box( stateRect.GetRect(), isPlaying ? "Poke the monkeys to stop them" : "Touch screen to play");
		GUI.Box( scoreRect.GetRect(), "Score: "+score );
		
		GUI.Box( basketRect.GetRect(), "Baskets: "+curBasketCount );
		GUI.Box( timeRect.GetRect(), "Time: " + (isPlaying ? (int)(GamePauser.time-startTime) : 0));
		
		GUI.Box( knockOutRect.GetRect(), "Knock Outs: "+knockOutScore );
	}

	public void Update()
	{
		if(!GamePauser.isPlaying)
		{
			return;
		}
		
		if( cgButtons != null && cgButtons.drawHowTo ) {
			// Do not handle input when the how to is being drawn.
			return;
		}
		
		// See if it is playing
		if(!isPlaying)
		{
			// Turn it on if they screen is tapped
			if(hasInput)
			{
				StartGame();
			}
			return;
		}
		
		// Do the normal gameplay stuffs
		// If it's time for a new duck, spawn one
		if(GamePauser.time > nextTime)
		{
			SpawnDuck();
		}

		PokeDucks();
		MoveDucks();
	}
	
	public void PokeDucks()
	{
		// See if the screen in poked
		if(!hasInput)
		{
			return;
		}
		
		// See if they poked a duck
		RaycastHit hit;
		// A sphere cast with sphereCastRadius makes small moving targets easier to hit than a thin
		// ray would.
		if(!Physics.SphereCast(Camera.main.ScreenPointToRay(inputPosition), sphereCastRadius, out hit))
		{
			return;
		}
		ShootDuck d = hit.transform.gameObject.GetComponent<ShootDuck>();
		if(d == null)
		{
			return;
		}
		
		// If it's already dead, don't keep killing it
		if(d.isDead)
		{
			return;
		}
		
		// It was a duck, hurt it, see if it dies
		d.Hit();
		if(!d.isDead)
		{
			return;
		}
		d.KnockOut();
		
		// If it has a basket, add a basket
		if(d.hasBasket)
		{
			// Knocking out a carrier returns its basket to the pile count; the basket object
			// itself stays in the duck's hand.
			AddBasket();
		}

		// The duck's value is added when it is knocked out.
		knockOutScore += d.value;
	}
	public void MoveDucks()
	{
		// Go through them all each duck
		for(int i=0; i<outDucks.Length; i++)
		{
			// Make sure it's valid
			if(outDucks[i] == null)
			{
				continue;
			}
			// Make sure it isn't dead
			if(outDucks[i].isDead)
			{
				continue;
			}
			
			// See if it's going towards the basket, or away to get more baskets
			if(outDucks[i].direction > 0)
			{
				// Going towards
				// See if it is at it's goal
				if(outDucks[i].Move(basketPile.position))
				{
					// If there are baskets left, it gets one
					if(curBasketCount > 0)
					{
						// Give the duck a basket
						GiveDuckBasket(outDucks[i]);
					}
					// The direction is swapped even when no basket is left, so empty-handed ducks
					// still turn back.
					outDucks[i].SwapDirection();
				}
			}
			else
			{
				// Going away, see if it wandered off
				if(outDucks[i].Move(startPoints[outDucks[i].goalDex].position))
				{
					DuckGotAway(outDucks[i]);
				}
			}
		}
	}
	public void GiveDuckBasket(ShootDuck d)
	{
		GameObject go = Instantiate( basket ) as GameObject;
		RemoveBasket();
		d.SetBasket(go.transform);
	}
	public void DuckGotAway(ShootDuck d)
	{
		// Kill it
		d.KnockOut();
		// Kill after KnockOut makes isDead true, so the loop below skips this duck when looking
		// for other carriers.
		d.Kill();
		
		// If it had a basket, it counts
		if(d.hasBasket)
		{
			// See if there are any baskets left
			if(curBasketCount <= 0)
			{
				// See if there are any more duck with baskets
				for(int i=0; i<outDucks.Length; i++)
				{
					// Make sure it's valid
					if(outDucks[i] == null)
					{
						continue;
					}
					// Make sure it isn't dead
					if(outDucks[i].isDead)
					{
						continue;
					}
					// See if it has a basket
					if(outDucks[i].hasBasket)
					{
						// Still need this duck
						return;
					}
				}
				
				// If it got here, no ducks are left with baskets
				this.GameOver();
			}
		}
	}
	public void GameOver()
	{
		isPlaying = false;
		
		// Add to the score
		score += (int)(GamePauser.time-startTime) + knockOutScore;
		
		// Kill all the ducks
		for(int i=0; i<outDucks.Length; i++)
		{
			// Make sure it's valid
			if(outDucks[i] == null)
			{
				continue;
			}
			// Make sure it isn't dead
			if(outDucks[i].isDead)
			{
				continue;
			}
			outDucks[i].Kill();
			outDucks[i].KnockOut();
		}
	}

	public void SpawnDuck()
	{
		// Spawn a duck at a random place, going towards a different place
		int duckDex = Random.Range(0, ducks.Length);
		int fromDex = Random.Range(0, startPoints.Length);
		int toDex = Random.Range(0, startPoints.Length);
		
		// Empty prefab or start point slots simply skip this spawn, and nextTime is not advanced,
		// so another attempt follows next frame.
		if(ducks[duckDex] == null || startPoints[fromDex] == null || startPoints[toDex] == null)
		{
			return;
		}
		
		// Make the duck
		GameObject go = Instantiate( ducks[duckDex], startPoints[fromDex].position, startPoints[fromDex].rotation ) as GameObject;
		ShootDuck sd = go.GetComponent<ShootDuck>();
		
		// Set his goal
		sd.SetGoal(toDex);
		// Add him to the list
		AddDuck(sd);
		// Get the new next spawn time, small decrease based upon runtime
		nextTime = GamePauser.time + spawnRate - (GamePauser.time-startTime)*decreasePerSec;
	}
	public void AddDuck(ShootDuck d)
	{
		// See if there is a blank spot in the current one
		for(int i=0; i<outDucks.Length; i++)
		{
			if(outDucks[i] == null)
			{
				outDucks[i] = d;
				return;
			}
		}
		// If it got here, append a new array
		List<ShootDuck> temp = new List<ShootDuck>(outDucks);
		temp.Add(d);
		outDucks = temp.ToArray();
	}
	public void AddBasket()
	{
		_curBasketCount++;
		PositionBasketPile();
	}
	public void RemoveBasket()
	{
		_curBasketCount--;
		PositionBasketPile();
	}
	public void PositionBasketPile()
	{
		if(basketCount == 0)
		{
			return;
		}
		// The pile slides from the full position to the empty one as baskets leave, e.g. 7 of 10
		// left puts it 30 percent of the way; a zero basketCount returns early to avoid dividing
		// by zero.
		basketPile.position = Vector3.Lerp( allTherePosition.position, allGonePosition.position, (1)-(1.0f*curBasketCount/basketCount));
	}
}
