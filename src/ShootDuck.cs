using UnityEngine;

[AddComponentMenu("Elsatia/CasualGames/ShootingGallery/ShootDuck")]
public class ShootDuck : MonoBehaviour {

	// Animations
	public Animation anim;
	public string knockOut = "KnockOut";
	public string run = "Run";

	// Amount of hits that can be taken.
	// The amount of hits the object can take
	public int health = 1;
	// The amount of hits this object has left to take
	int _myHealth = -1;
	public int myHealth {
		get {
			return _myHealth;
		}
	}
	// If the object has taken too many hits to survive
	public bool isDead {
		get {
			// Zero or below means dead, so Kill's -1 stays dead even if Hit is called afterwards.
			return myHealth <= 0;
		}
	}

	// Basket
	public Transform hand;
	Transform basket;
	// If this has a basket it will drop it
	public bool hasBasket {
		get {
			return basket != null;
		}
	}

	// Movement
	public float speed = 4.0f;
	// The direction this should be moving
	int _direction = 1;
	public int direction {
		get {
			return _direction;
		}
	}
	// The point this is going after
	int _goalDex = -1;
	public int goalDex {
		get {
			return _goalDex;
		}
	}

	// Points
	public int value = 10;


	// Just set variables
	public void Awake()
	{
		_myHealth = health;
	}
	public void Hit()
	{
		_myHealth--;
	}
	public void Kill()
	{
		_myHealth = -1;
	}

	// Killy Stuff
	public void KnockOut()
	{
		anim.CrossFade( knockOut );
		// The object is destroyed only after the knock-out clip has played its full length.
		Destroy( gameObject, anim[knockOut].length );
	}

	// Basket Stuff
	public void SetBasket(Transform newBasket)
	{
		basket = newBasket;
		basket.parent = hand;
		basket.localPosition = Vector3.zero;
		basket.localRotation = Quaternion.identity;
	}
	public Transform GetBasket()
	{
		return basket;
	}
	public void ClearBasket()
	{
		// Unparents the basket before dropping the reference so it stays in the scene instead of
		// following the duck.
		basket.parent = null;
		basket = null;
	}

	// Movement Stuff
	public void SetGoal(int i)
	{
		_goalDex = i;
	}
	public bool Move(Vector3 goal)
	{
		// Get the movement vector
		Vector3 mover = goal - transform.position;
		// Get rid of the y.
		mover.y = 0.0f;

		// See if it reached the goal, get the step vector
		float moveDist = speed * Time.deltaTime;
		// Counts as reached when the remaining flat distance is shorter than this frame's step,
		// which stops the mover from overshooting back and forth.
		bool reached = mover.sqrMagnitude < moveDist*moveDist;
		mover.Normalize();

		// Move the mover;
		transform.position += mover * moveDist;
		// Turn it
		MathBits.SmoothLookAt( transform, mover, 10.0f );

		// Do the animation
		anim.CrossFade( run );

		// Return if it reached it's destination
		return reached;
	}

	public void SwapDirection()
	{
		// The direction flips between 1 and -1; positive heads to the basket pile, negative heads
		// back to the goal point.
		_direction *= -1;
	}
}
