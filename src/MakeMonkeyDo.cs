/*
 * Carries each character that uses this interactable along a polyline of points, one segment at a
 * time, then releases it. SetBeingUsed adds a tracker and blocks new trigger entries for
 * timeBetweenUsers. Update advances every tracker, placing and turning the character. At the last
 * point, TriggerClearUser removes the tracker or hands the character's item on to the next chain
 * link.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Banonkey/Behaviour/Actions/MakeMonkeyDo")]
public class MakeMonkeyDo : Interactable
{
	/// <summary>
	/// Overridable so subclasses can choose which interactable comes next.
	/// </summary>
	virtual protected Interactable nextChainLink { get { return followingInteractable; } }
	
	public float doSpeed = 0;
	public Interactable followingInteractable = null;
	public Transform[] points = new Transform[0];
	public float timeBetweenUsers = 3;
	private float nextUserTime = -1;
	
	public float rotationSmoothing = 10;
	
	/// <summary>
	/// Array with null holes; AddUser refills holes before it grows the array.
	/// </summary>
	private MoveMonkeyTrack[] users = new MoveMonkeyTrack[0];
	
	public void Update()
	{
		if (!CanDoAction())
			return ;
		
		if (GamePauser.isPlaying == false)
			return ;
		
		MoveUsers();
	}
	
	private void MoveUsers()
	{
		for (int i=0; i<users.Length; i++)
			if (users[i] != null)
				SetUserPositionAndLookAt(users[i]);
	}
	
	private void SetUserPositionAndLookAt(MoveMonkeyTrack user)
	{
		float dist = Vector3.Distance(points[user.position].position,
		                              points[user.position + 1].position);
		// Progress is a fraction of the current segment, so speed is in world units per second.
		// Worked example: speed 2, a segment 4 long and a 0.5 second frame add 0.25.
		user.progress += ((doSpeed <= 0 ? user.speed : doSpeed) * Time.deltaTime) /
			dist;
		
		if (user.progress >= 1) {
			// Leftover progress carries into the next segment instead of being lost.
			user.progress -= 1;
			user.position++;

			// Reaching the last point snaps the character to it and ends the ride.
			if (user.position >= points.Length - 1) {
				user.behaviourControl.transform.position = points[points.Length - 1].position;
				TriggerClearUser(user);
				return ;
			}
		}
		
		user.behaviourControl.transform.position =
			Vector3.Lerp(points[user.position].position,
			             points[user.position + 1].position,
			             user.progress);

		LookAt(user.behaviourControl.transform,
		       points[user.position + 1].position - user.behaviourControl.position);
	}
	
	private void LookAt(Transform trans, Vector3 lookAt)
	{
		// Very short look directions are skipped, so no rotation is taken from a near-zero vector.
		if (lookAt.sqrMagnitude > 0.01) {
			trans.rotation = Quaternion.Slerp(trans.rotation, Quaternion.LookRotation(lookAt),
		                                   Time.deltaTime * rotationSmoothing);
		}
	}
	
	// Clear the user completely.
	private void TriggerClearUser(MoveMonkeyTrack user)
	{
		ItemInteract curItemInt = user.behaviourControl.GetAction(typeof(ItemInteract)) as ItemInteract;
		
		// Without an ItemInteract the tracker is removed here; with one, the item is removed and
		// the character is pointed at the next link.
		if (curItemInt == null)
			RemoveUser(user.behaviourControl);
		else {
			curItemInt.RemoveItem();
			Interactable next = nextChainLink;
			if (next != null)
				curItemInt.InteractableNear(next);
		}
	}
	
	public override void OnTriggerEnter(Collider other)
	{
		// New entries are ignored until timeBetweenUsers has passed since the last user was added.
		if (nextUserTime < GamePauser.time)
			DoTheEnterTrigger(other);
	}
	
	public override void SetBeingUsed(BehaviourControl other)
	{
		AddUser(other);
		nextUserTime = GamePauser.time + timeBetweenUsers;
	}
	public override void ClearBeingUsed(BehaviourControl other)
	{
		RemoveUser(other);
	}
	
	private void AddUser(BehaviourControl other)
	{
		for (int i=0; i<users.Length; i++) {
			if (users[i] == null) {
				users[i] = new MoveMonkeyTrack(other);
				return;
			}
		}
		
		List<MoveMonkeyTrack> newList = new List<MoveMonkeyTrack>(users);
		newList.Add(new MoveMonkeyTrack(other));
		users = newList.ToArray();
	}
	private void RemoveUser(BehaviourControl other)
	{
		for (int i=0; i<users.Length; i++) {
			if (users[i] != null && users[i].behaviourControl == other) {
				users[i] = null;
				return ;
			}
		}
	}
}
