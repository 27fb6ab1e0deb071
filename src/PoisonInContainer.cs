/*
 * Poisons every tracked object once per trigger through the knock-out action on its behaviour
 * control, for the given amount and length.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/PoisonInContainer")]
public class PoisonInContainer : InContainer 
{
	public float poison = 3f;
	public float length = 5f;
	
	public override void DoThings()
	{
		for (int i = 0; i < targets.Length; i++)
		{
			PoisonTarget(targets[i]);
		}
	}
	
	private void PoisonTarget(GameObject t)
	{
		if (t == null) return;
		
		BehaviourControl bc = t.GetComponent<BehaviourControl>();
		
		if (bc == null) return;
		
		KnockOut ko = bc.GetAction(typeof(KnockOut)) as KnockOut;
		
		if (ko == null) return;
		
		ko.Poison(poison, length);
	}
}
