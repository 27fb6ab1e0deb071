/*
 * Lets a character hold items offered by the InteractableNear message. SearchItems finds the
 * ItemAnimation entry for the item's sprite type and partner need, and Interact parents the item
 * to a head, hand or base point. One held item and one clothing item can be kept at once: a new
 * item moves the current one into the clothing slot, and RemoveItem drops the current item and
 * makes the clothing item current again. An item with a useRequired partner works the other way
 * round, with the character parenting itself to the item.
 */
using System;
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/ItemInteract")]
public class ItemInteract : Action
{
	public KnockOut knockOut;
	public Wander wander;
	public Charge charge;
	
	public Transform headPoint;
	
	public Transform leftHand;
	public Transform rightHand;
	public Transform basePoint;
	
	public ItemAnimation[] items = new ItemAnimation[0];
	
	public Interactable curItem;
	/// <summary>
	/// Index into items for curItem; -1 means none.
	/// </summary>
	public int curIndex = -1;
	
	public bool curIsClothing;
	private Interactable clothingItem;
	private int clothingIndex = -1;
	
	/// <summary>
	/// Lets a head item rest in the right hand for putOnLength before LateUpdate moves it to the
	/// head.
	/// </summary>
	private bool doDelay;
	private float delayTime = -1;
	
	private bool isSecondary;
	
	public bool hasItem
	{
		get
		{
			return curItem != null || clothingItem != null;	
		}
	}
	
	public void FixedUpdate()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		
		// While riding a partner item, the character is pinned to the item's origin on each
		// physics step.
		if(isSecondary && curItem != null && curItem.beingUsed)
		{
			behaviourControl.transform.localPosition = Vector3.zero;
		}
	}
	
	public void LateUpdate()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		if(curItem == null)
		{
			return;
		}
		
		// Held items are dropped when the character is knocked down or when the partner item is no
		// longer in use.
		if(knockOut != null && knockOut.isDown)
		{
			RemoveItem();
			return;
		}
		
		if(curItem.useRequired != null && !curItem.useRequired.beingUsed)
		{
			RemoveItem();
			return;
		}

		
		if(doDelay && delayTime < GamePauser.time)
		{
			doDelay = false;
			AttachItem(curItem.transform, items[curIndex].attachPoint);
		}
	}
	
	// Lets go of everything and takes nothing until Fear activates it again.
	public void BeAfraid()
	{
		RemoveAllItems();
		Deactivate();
	}
	
	public void InteractableNear(Interactable other)
	{
		// A held non-clothing item blocks new items; a clothing item still allows one more.
		if(curItem != null && !curIsClothing)
		{
			return;
		}
		
		if(!isActive || (knockOut != null && knockOut.isDown))
		{
			return;
		}
		
		SpriteObject so = other.GetComponent<SpriteObject>();
		// The secondary flag is whether the item needs a partner, so items with and without one
		// can have separate entries for the same sprite type.
		int index = so == null ? -1 : SearchItems(so.spriteType, other.useRequired != null);
		if(index < 0)
		{
			return;
		}
		
		Interact(other, index);
		if(curItem == other)
		{
			// Only ItemHat counts as wearable, and the flag is set only when Interact actually
			// took the item.
			curIsClothing = CheckWearable(so.spriteType);
		}
	}
	
	public int SearchItems(SpriteType check, bool secondary = false)
	{
		for(int i=0;i<items.Length;i++)
		{
			if(items[i].spriteType == check && items[i].isSecondaryPosition == secondary)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public void Interact(Interactable item, int index)
	{
		if(curItem != null)
		{
			// Whatever is held moves to the clothing slot before the new item is attached.
			clothingItem = curItem;
			clothingIndex = curIndex;
		}
		
		if(items[index].attachPoint == ItemAttachPoint.Head)
		{
			// The right-hand attach always succeeds, so a head item first goes to the hand and
			// reaches the head after putOnLength.
			if(!AttachItem(item.transform, ItemAttachPoint.RightHand))
			{
				if(!AttachItem(item.transform, items[index].attachPoint))
				{
					return;
				}
			}
			else
			{
				DelayedAttach(items[index].putOnLength);
			}
		}
		else if(items[index].attachPoint == ItemAttachPoint.Base)
		{
			if(item.useRequired != null)
			{
				// The character parents itself to the partner item instead, and wandering stays
				// off until RemoveItem.
				wander.Deactivate();
				AttachSelf(item.transform);
			}
			else
			{
				AttachItem(item.transform, items[index].attachPoint);
			}
		}
		else if(!AttachItem(item.transform, items[index].attachPoint))
		{
			return;
		}
		
		item.SetBeingUsed(behaviourControl);
		curItem = item;
		
		curIndex = index;
	}
	
	public void RemoveItem()
	{
		if(curItem == null)
		{
			return;
		}
		
		// Undoes whichever parenting Interact used: the item's own for normal items, the
		// character's for partner items.
		if(curItem.useRequired == null)
		{
			curItem.transform.parent = null;
		}
		else
		{
			behaviourControl.transform.parent = null;
			wander.Activate();
		}
		
		curItem.ClearBeingUsed(behaviourControl);
		// The clothing item, if any, becomes current again, so a second call drops it as well.
		curItem = clothingItem;
		curIndex = clothingIndex;
		curIsClothing = clothingItem != null;
		
		clothingItem = null;
		clothingIndex = -1;
		
		isSecondary = false;
	}
	
	public void RemoveAllItems()
	{
		int safe = 0;
		// Each pass empties the clothing slot, so holding an item and a clothing item ends after
		// two passes.
		while(curItem != null)
		{
			RemoveItem();
			if(++safe > 1000)
			{
				throw new Exception("Trying to remove all the items but over 1000: "+safe);
			}
		}
	}
	
	public void AttachSelf(Transform item)
	{
		behaviourControl.transform.parent = item;
		behaviourControl.transform.localPosition = Vector3.zero;
		behaviourControl.transform.localRotation = Quaternion.identity;
		isSecondary = true;
	}
	
	public bool AttachItem(Transform item, ItemAttachPoint attachPoint)
	{
		switch(attachPoint)
		{
		case ItemAttachPoint.Head:
		{
			item.parent = headPoint;
			break;
		}
		case ItemAttachPoint.LeftHand:
		{
			item.parent = leftHand;
			break;
		}
		case ItemAttachPoint.RightHand:
		{
			item.parent = rightHand;
			break;
		}
		case ItemAttachPoint.Base:
		{
			item.parent = basePoint;
			break;
		}
		default:
			return false;
		}
		
		// Snaps the item to the attach point's origin and orientation.
		item.localPosition = Vector3.zero;
		item.localRotation = Quaternion.identity;
		return true;
	}
	
	public void DelayedAttach(float delay)
	{
		doDelay = true;
		delayTime = GamePauser.time+delay;
	}
	
	public bool CheckWearable(SpriteType spriteType)
	{
		switch(spriteType)
		{
		case SpriteType.ItemHat:
			return true;
		}
		
		return false;
	}
}
