/*
 * Makes an object that characters can pick up or use. On trigger entry the player gets a PickUp
 * context option, and any other object is sent an InteractableNear message. Neither happens while
 * the object is in use or while its useRequired partner is not. SetBeingUsed and ClearBeingUsed
 * switch the user, rigidbody physics and listed colliders, and only the recorded user can clear
 * the use.
 */
using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/Interactable")]
public class Interactable : Action
{
	public bool isPlayerPickup;
	public bool beingUsed;
	
	public BehaviourControl user;
	public Collider[] colliders = new Collider[0];

	public Interactable useRequired;
	public string playAnimation = string.Empty;

	/// <summary>
	/// Taken from InputContext on the first player entry and reused for every later add and remove;
	/// -1 until then.
	/// </summary>
	private int contextId = -1;
	public virtual void OnTriggerEnter(Collider other)
	{
		DoTheEnterTrigger(other);
	}
	
	protected void DoTheEnterTrigger(Collider other)
	{
		if(beingUsed)
		{
			return;
		}
		
		// An object that needs a partner can only be offered while that partner is held or used by
		// someone.
		if(useRequired != null && !useRequired.beingUsed)
		{
			return;
		}

		if(other.tag == "Player")
		{
			if(!isPlayerPickup)
			{
				return;
			}
			
			if(contextId < 0)
			{
				contextId = InputContext.GetChangeId();
			}
			InputContext.ChangeContextOption(ContextButtonType.PickUp, this, contextId);
		}
		else
			other.gameObject.SendMessage("InteractableNear", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			InputContext.RemoveContextOption(contextId);			
		}
	}
	
	public virtual void ContextButtonMessage(ContextButtonType contextType)
	{
		if(beingUsed)
		{
			return;
		}
		
		if(contextType != ContextButtonType.PickUp)
		{
			return;
		}
		
		// Destroy takes effect at the end of the frame, so removing the option afterwards still
		// runs.
		UnityEngine.Object.Destroy(gameObject);
		InputContext.RemoveContextOption(contextId);
	}
	
	public virtual void SetBeingUsed(BehaviourControl other)
	{
		beingUsed = true;
		user = other;
		
		// Making the body kinematic without collisions lets it follow the holder's transform
		// without physics pushing it.
		if(rigidbody != null)
		{
			rigidbody.isKinematic = true;
			rigidbody.detectCollisions = false;
		}
		
		if(contextId >= 0)
		{
			InputContext.RemoveContextOption(contextId);
		}
		TurnOffColliders();
	}
	
	public virtual void ClearBeingUsed(BehaviourControl other)
	{	
		// A release from any character other than the recorded user is ignored.
		if(user != other)
		{
			return;
		}
		
		beingUsed = false;
		user = null;
		
		transform.localScale = Vector3.one;
		
		if(rigidbody != null)
		{
			rigidbody.isKinematic = false;
			rigidbody.detectCollisions = true;
		}
		
		TurnOnColliders();
	}
	
	public void TurnOffColliders()
	{
		for(int i=0;i<colliders.Length;i++)
		{
			if(colliders[i] == null)
			{
				continue;
			}
			
			colliders[i].enabled = false;
		}
	}
	
	public void TurnOnColliders()
	{
		for(int i=0;i<colliders.Length;i++)
		{
			if(colliders[i] == null)
			{
				continue;
			}
			
			colliders[i].enabled = true;
		}
	}
}
