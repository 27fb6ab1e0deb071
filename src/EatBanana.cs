/*
 * Lets an active character eat food whose sprite type is in eatItems. CanEat also requires a size
 * step left in Grow. Either EatIt overload grows the character one step, and one also destroys the
 * food's object.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/EatBanana")]
public class EatBanana:Action
{
	
	public Grow grow;
	public SpriteType[] eatItems = new SpriteType[0];
	
	public bool CanEat(SpriteType food)
	{
		if(!isActive)
		{
			return false;
		}
		
		if(grow.CanGrow() == false)
		{
			return false;
		}
		
		for(int i=0;i<eatItems.Length;i++)
		{
			if(eatItems[i] == food)
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// CanEat is not checked here, so callers should check it first; otherwise GetBigger can index
	/// past the end of sizeScales.
	/// </summary>
	public void EatIt(BehaviourControl food)
	{
		grow.GetBigger();
		DestroyTheFood(food);
	}	
	
	public void EatIt()
	{
		grow.GetBigger();
	}
	
	private void DestroyTheFood(BehaviourControl food)
	{
		Object.Destroy(food.gameObject);
	}
}
