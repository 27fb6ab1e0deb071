/*
 * Opens the story book at the configured page when triggered.
 */
using UnityEngine;

public class ForceOpenBook : Response 
{
	public int page = -1;
	
	public override void DoThings()
	{
		StoryBook.ForceOpenPage(page);
	}
}
