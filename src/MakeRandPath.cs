/*
 * Picks the next interactable in a chain from nextLinks, in order or at random, and falls back to
 * followingInteractable when the list is empty.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/MakeRandPath")]
public class MakeRandPath : MakeMonkeyDo
{
	protected override Interactable nextChainLink { get { return GetNextLink(); } }
	
	public bool isRandom = true;
	private int index = -1;
	
	public Interactable[] nextLinks = new Interactable[0];
	
	private Interactable GetNextLink()
	{
		if (nextLinks.Length <= 0)
			return followingInteractable;
		
		if (nextLinks.Length == 1)
			return nextLinks[0];
		
		if (!isRandom) {
			// Starting from -1, the first call returns entry 0, then entries follow in order and
			// wrap around.
			index = (index + 1) % nextLinks.Length;
			return nextLinks[index];
		}
		
		index = Random.Range(0, nextLinks.Length * 1000) % nextLinks.Length;
		return nextLinks[index];
	}
}
