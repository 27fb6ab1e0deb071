using UnityEngine;
	
[AddComponentMenu("Banonkey/Behaviour/Actions/Wander")]
public class Wander : Action {

	//#
	#region fields
	public bool shouldRun = false;
	/// <summary>
	/// x and y are the lower and upper bounds of each idle in seconds.
	/// </summary>
	public Vector2 minIdleTime = new Vector2(3, 4);
	
	public float comfortDistance = 1.0f;
	public float comfortRadius = 0.7f;
	public LayerMask avoidLayers;
	
	//Chance they'll try to idle
	public float chanceToPause = .3f;
	//How fast they try and idle
	public float pauseRate = 2.0f;
	
	private Vector3 facing = Vector3.forward;
	
	private float idleTime = -1;
	private float idleCheck = -1;
	#endregion

	//#
	#region monkey
	public float randIdleTime { get { return Random.Range(minIdleTime.x, minIdleTime.y); } }
	public bool isIdle { get { return behaviourControl.state == CharacterState.Idle; } }
	#endregion
	
	//#
	#region unity
	public void Start() {
		// Wandering is hidden in dodge and stun states.
		hideStates = new CharacterState[] { CharacterState.DodgeLeft, CharacterState.DodgeRight, CharacterState.DodgeFront, CharacterState.DodgeBack, CharacterState.Stun };
		BeginWander();
	}
	
	public override void Activate() {
		base.Activate();
		BeginWander();
	}
	public void BeginWander() {
		if (isActive) GetRandomFacing();
	}
	
	public void Update() {
		if (!CanDoAction()) return;
		
		//If I'm idle, keep that rate nice n' fresh
		if (isIdle && idleTime > GamePauser.time) {
			idleCheck = GamePauser.time + pauseRate;
		}
		else {
			//If I think I should be idle, try and be idle
			if (idleCheck < GamePauser.time) {
				if (TryToIdle()) return;
			}
		
			//If we cannot move forward anymore idle
			if (!HasValidFacing()) {
				StartIdling();
			}
			//Otherwise, keep moving forward
			else MoveForward();
		}
	}
	#endregion
	
	//#
	#region game
	public bool TryToIdle() {
		idleCheck = GamePauser.time + pauseRate;
		// E.g. chanceToPause 0.3 gives a 30% chance each pauseRate seconds.
		if (Random.value < chanceToPause) {
			StartIdling();
			GetRandomFacing();
			return true;
		}
		return false;
	}
	
	public void StartIdling() {
		behaviourControl.ChangeState(CharacterState.Idle);
		idleTime = GamePauser.time + randIdleTime;
	}
	//If we find something it may hit in the concerned direction, we cannot move
	public bool CheckFacing() {
		// The sphere starts one radius behind and one radius up, so a wall right beside the feet
		// is still found.
		return Physics.SphereCast(new Ray(transform.position + (Vector3.up * comfortRadius) - (facing * comfortRadius), facing), comfortRadius, comfortDistance, avoidLayers);
	}
	public bool HasValidFacing() {
		if (!CheckFacing()) return true;

		// A blocked direction is swapped for a new one and this frame idles.
		GetRandomFacing();
		return false;
	}
	
	public void GetRandomFacing() {
		if (!isActive) return;
		// Any angle above 360 wraps around, so the range reduces to a full turn.
		float randAngle = Random.Range(0.0f, 360.0f * 100);
		Quaternion randRot = Quaternion.AngleAxis(randAngle, Vector3.up);
		facing = randRot * transform.forward;
	}
	
	public void MoveForward() {
		behaviourControl.moveController.MoveCharacter(facing, shouldRun, true, false);
	}
	#endregion
}
