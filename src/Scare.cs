/*
 * Sends CharacterApproach, with this character's control, to characters that meet its trigger
 * sphere: at once on entering, and afterwards whenever this character's positionTransform lies
 * within comfortStareAngle of their facing. Stay events are collected, handled in the next Update
 * and then cleared, and Deactivate empties them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Scare: Scare other characters that this character passes by.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/Actions/Scare")]
[RequireComponent(typeof(SphereCollider))]
public class Scare : Action
{
	public Transform positionTransform;
	public float comfortStareAngle = 90f;
	
	public override void Deactivate()
	{
		base.Deactivate();
		stillInRange.Clear();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (isActive)
		{
			ScareTheOffender(other.gameObject);
		}
	}
	
	private List<Collider> stillInRange = new List<Collider>();
	
	public void OnTriggerStay(Collider other)
	{
		if (isActive)
		{
			// Several physics steps between frames can add one collider more than once, and each
			// entry is handled.
			stillInRange.Add(other);
		}
	}
	
	public void Update()
	{
		if (!CanDoAction()) return;
		ProcessStillInRange();
	}
	
	private void ProcessStillInRange()
	{
		stillInRange.ForEach(DontLookAtMe);
		stillInRange.Clear();
	}
	
	private void DontLookAtMe(Collider eyes)
	{
		if (eyes != null)
		{
			BehaviourControl bc = eyes.gameObject.GetComponent<BehaviourControl>();
			if (bc == null)
			{
				return;
			}
			// Offset to this character in the other one's local axes, so an angle of 90 accepts
			// anything in its front half.
			Vector3 localPosOffender = bc.transform.InverseTransformDirection(positionTransform.position - bc.transform.position);
			if (Vector3.Angle(Vector3.forward, localPosOffender) < comfortStareAngle)
			{
				ScareTheOffender(bc);
			}
		}
	}
	
	private void ScareTheOffender(GameObject go)
	{
		ScareTheOffender(go.GetComponent<BehaviourControl>());
	}
	
	private void ScareTheOffender(BehaviourControl bc)
	{
		if (bc == null)
		{
			return;
		}
		bc.SendMessage("CharacterApproach", behaviourControl, SendMessageOptions.DontRequireReceiver);
	}
}
