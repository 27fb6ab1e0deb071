/*
 * Plays a footstep each time a short downward ray first lands on a different GroundMarker object.
 * The clip is a random one from the StepSound entry for that ground type, or defaultClip if none
 * matches. lastStep remembers the object last hit, so standing still on one object plays only
 * once.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Behaviour/Actions/FootSteps")]
public class FootSteps:Action
{
	public AudioSource audioSource;
	public AudioClip defaultClip;
	public StepSound[] stepSounds = new StepSound[0];
	public float dist = 0.15f;
	public LayerMask layerMask = ~0;
	
	private Transform lastStep;
	
	public void Update()
	{
		if(!CanDoAction())
		{
			return;
		}
		
		CheckFootStep();
	}
	
	private void CheckFootStep()
	{
		RaycastHit hit;
		if(!Physics.Raycast(transform.position, -transform.up, out hit, dist, layerMask))
		{
			// Leaving the ground forgets the last object, so landing again on the same one plays a
			// step.
			lastStep = null;
			return;
		}
		
		GroundMarker gm = hit.transform.gameObject.GetComponent<GroundMarker>();
		if(gm != null && hit.transform != lastStep)
		{
			PlayFootStep(SelectSound(gm.groundType));
		}
		
		lastStep = hit.transform;		
	}
	
	private AudioClip SelectSound(GroundType ground)
	{
		for(int i=0;i<stepSounds.Length;i++)
		{
			if(stepSounds[i].groundType == ground)
			{
				return stepSounds[i].GetRandomClip();
			}
		}
		
		return defaultClip;
	}
	
	private void PlayFootStep(AudioClip clip)
	{
		if(clip == null)
		{
			return;
		}
		
		audioSource.PlayOneShot(clip);
	}
}
