/*
 * Destroys every game object in the scene on trigger, sparing objects under this object's root
 * unless killMyRoot is set.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Interaction/Responses/KillEverything")]
public class KillEverything : Response 
{
	public bool killMyRoot = false;
	
	public override void DoThings()
	{
		GameObject[] allGo = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		for (int i = 0; i < allGo.Length; i++)
		{
			if (!killMyRoot)
			{
				if (allGo[i].transform.root != transform.root)
				{
					Destroy(allGo[i]);
				}
			}
			else
			{
				Destroy(allGo[i]);
			}
		}
	}
}
