/*
 * Lets the player pick a target by tapping it and keeps an indicator object on the chosen target.
 * Update sphere-casts from the camera through each touch that ends. FixedUpdate drops the target
 * once it leaves the screen, and LateUpdate creates, moves or destroys the indicator to match.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Input/TargetSelect")]
public class TargetSelect : MonoBehaviour
{
	public GameObject targetIndicator;

	public LayerMask targetLayerMask;
	public float castRadius = 1.0f;
	
	public SpriteType[] canTarget = new SpriteType[0];

	private BehaviourControl curTarget;
	public bool hasTarget{get{return curTarget != null;}}
	/// <summary>
	/// Valid only while hasTarget is true.
	/// </summary>
	public Vector3 targetPosition{get{return curTarget.position;}}
	
	private GameObject curIndicator;
	
	public void FixedUpdate()
	{
		if (!GamePauser.isPlaying) {return;}
		    
		if (hasTarget && !CheckInView(curTarget.position))
		{
			ClearTarget();
		}
	}
	
	public void Update()
	{
		if (!GamePauser.isPlaying) {return;}
		
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				if (Input.touches[i].phase != TouchPhase.Ended) {continue;}
				
				// A null result is stored too, so tapping empty space clears the target; when
				// several touches end in one frame, the last one wins.
				SetTarget(CheckForTarget(Input.touches[i]));
			}
		}
	}
	
	public void LateUpdate()
	{
		if (!GamePauser.isPlaying) {return;}
		MoveIndicator();
	}
	
	public void MoveIndicator()
	{
		if (curTarget == null)
		{
			if (curIndicator != null)
			{			
				Destroy(curIndicator);
			}
		}
		else
		{
			if (curIndicator == null)
			{
				curIndicator = Instantiate(targetIndicator) as GameObject;
			}
			
			curIndicator.transform.position = curTarget.position;
		}
	}
	
	public BehaviourControl CheckForTarget(Touch touch)
	{
		if (touch.phase != TouchPhase.Ended) {return null;}
		
		return CheckForTarget(new Vector3(touch.position.x, touch.position.y, 0.0f));
	}
	
	public BehaviourControl CheckForTarget(Vector3 screenPoint)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		
		RaycastHit rh;
		if (!Physics.SphereCast(ray, castRadius, out rh, Mathf.Infinity, targetLayerMask.value))
		{
			return null;
		}
		
		BehaviourControl bc = rh.transform.GetComponent<BehaviourControl>();
		// The hit object needs a BehaviourControl and a SpriteObject whose type is accepted.
		return IsItTargetable(bc) ? bc : null;
	}
	
	public bool IsItTargetable(BehaviourControl bc)
	{
		if (bc == null) {return false;}
		
		SpriteObject so = bc.GetComponent<SpriteObject>();
		// An empty canTarget list makes nothing targetable.
		for (int i = 0; i < canTarget.Length; ++i)
		{
			if (so != null && so.spriteType == canTarget[i]) {return true;}
		}
		
		return false;
	}
	
	public void SetTarget(BehaviourControl newTarget)
	{
		if (newTarget == null) 
		{
			curTarget = null;
			return;
		}
		
		// An off-screen candidate is ignored and the current target is kept.
		if (!CheckInView(newTarget.position)) {return;}
		
		curTarget = newTarget;
	}
	
	public void ClearTarget()
	{
		curTarget = null;
	}
	
	public bool CheckInView(Vector3 pos)
	{
		Vector3 loc = Camera.main.WorldToScreenPoint(pos);
		// Only the projected x and y are compared with the screen bounds.
		return loc.x >= 0 && loc.x < Screen.width && loc.y >= 0 && loc.y < Screen.height;
	}
}
