/*
 * Destroys every tracked object still present in the trigger container, then empties the target
 * list.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/DestroyInContainer")]
public class DestroyInContainer : InContainer 
{
	public override void DoThings()
	{
		foreach (GameObject go in targets)
		{
			if (go != null)
			{
				Destroy(go);
			}
		}
		
		targets = new GameObject[0];
	}
}
