/*
 * Moves the player along a chain of climb points when the climb context button is pressed. The
 * player is parented to a hook that slides between points at constant speed, so the whole climb
 * takes climbTime, and is released at the last point. Movement control is switched off for the
 * climb and back on at the end.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/Ladder")]
public class Ladder : ChangeContextButton 
{
	public Transform climberHook;
	
	public Transform[] climbPoints = new Transform[0];
	public float climbTime = 1f;
	
	private float[] climbDistances = new float[0];
	private float totalClimbDistance = -1f;
	
	private int climbIndex;
	private float climbProgress;
	
	private float climbSpeed;
	
	private bool doClimb;
	
	private Transform player;
	private Transform playerParent;
	private MoveController playerMoveController;
	
	public override void Awake()
	{
		base.Awake();
		
		CalculateClimbDistance();
	}
	
	public override void ChangeContextOption()
	{
		InputContext.ChangeContextOption(ContextButtonType.Climb, this, id);
	}
	
	public void ContextButtonMessage(ContextButtonType contextType)
	{
		// A press during a climb is ignored, so the hook is never taken for the player's own parent.
		if (contextType == ContextButtonType.Climb && !doClimb)
		{
			StartClimb();
		}
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) return;
		
		if (doClimb)
		{
			Climb();
		}
	}
	
	private void CalculateClimbDistance()
	{
		totalClimbDistance = 0f;
		
		// One point leaves an empty distance array, so Climb ends the climb where it starts.
		if (climbPoints.Length < 1) return;
		
		// Each entry is the gap between neighbouring points, e.g. points at heights 0, 2 and 5
		// give 2 and 3, total 5.
		climbDistances = new float[climbPoints.Length - 1];
		
		for (int i = 1; i < climbPoints.Length; i++)
		{
			climbDistances[i-1] = Vector3.Distance(climbPoints[i-1].position, climbPoints[i].position);
			totalClimbDistance += climbDistances[i-1];
		}
	}
	
	private void StartClimb()
	{
		doClimb = true;
		
		climberHook.position = climbPoints[0].position;
		
		climbIndex = 0;
		climbProgress = 0f;
		// Speed spreads the total path over climbTime, e.g. 5 units over 1 second is 5 units per
		// second.
		climbSpeed = totalClimbDistance/climbTime;
		
		player = PlayerMarker.player.transform;
		
		playerParent = player.parent;
		player.parent = climberHook;
		
		// Zeroing the local position snaps the player onto the hook, so it follows the hook
		// exactly.
		player.localPosition = Vector3.zero;
		player.rotation = climbPoints[0].rotation;
		
		playerMoveController = player.gameObject.GetComponent<MoveController>();
		if (playerMoveController != null)
		{
			playerMoveController.Deactivate();
		}
	}
	
	private void StopClimb()
	{
		doClimb = false;
		climberHook.position = climbPoints[climbPoints.Length-1].position;
		
		player.parent = playerParent;
		
		if (playerMoveController != null)
		{
			playerMoveController.Activate();
		}
		
		Deactivate();
	}
	
	private void Climb()
	{
		if (climbDistances.Length <= 0)
		{
			StopClimb();
			return;
		}
		climbProgress += climbSpeed*Time.deltaTime;
		
		// Leftover progress carries into the next segment, so speed stays even across points.
		if (climbProgress > climbDistances[climbIndex])
		{
			climbProgress -= climbDistances[climbIndex];
			climbIndex++;
			
			if (climbIndex >= climbDistances.Length)
			{
				StopClimb();
				return;
			}
		}
		
		float lerp = climbProgress/climbDistances[climbIndex];
		
		climberHook.position = Vector3.Lerp(climbPoints[climbIndex].position,
											climbPoints[climbIndex+1].position, lerp);
	}
}
