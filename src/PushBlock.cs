/*
 * Moves a pushable block and keeps it on the ground. A grabber registers with StartGrabbing;
 * StartPushing sphere-casts along the push and, if clear, stretches moveBlocker over the path;
 * Move shifts the block while moving the blocker back by the same offset; SetPosition ends the
 * push, collapses the blocker and lets go if nothing lies below. LateUpdate runs dust and sound
 * while the block moves and probes the ground when it is still, and Update drops it while
 * unsupported.
 */
using UnityEngine;
/// <summary>
/// Push block.
/// </summary>
[AddComponentMenu("Elsatia/Behaviour/Actions/PushBlock")]
public class PushBlock : Action
{
	public ParticleSystem dustParticles;
	
	public BoxCollider moveBlocker;
	
	public AudioSource audioSource;
	public AudioClip landSound;
	
	private Vector3 lastPosition;
	
	private bool isFalling;
	private float fall;
	
	public float gravity = 10f;
	public LayerMask blocksPush = ~0;

	public void Start()
	{
		lastPosition = this.transform.position;
	}
	
	private BlockGrabber pusher;
	public void StartGrabbing(BlockGrabber grabber)
	{
		this.pusher = grabber;
	}
	
	public void StopGrabbing()
	{
		this.pusher = null;
	}
	
	/// <summary>
	/// Prevents the "Move" blocker from being placed within a wall.
	/// </summary>
	/// <returns><c>true</c>, for setup, <c>false</c> for a wall is too close.</returns>
	/// <param name="dirc">Direction to be pushed.</param>
	/// <param name="dist">Distance of push.</param>
	public bool StartPushing(Vector3 dirc, float dist)
	{
		dirc.Normalize();
		float tmpCheckRadius = BlockGrabber.blockSize * 0.5f;
		float tmpWallRadius = tmpCheckRadius * 0.98f;
		// Extra length is added only when the push points toward the pusher, within 90 degrees, as
		// in a pull where the character walks behind the block; pushing away adds nothing.
		float tmpAddDist = (Vector3.Angle(dirc, this.pusher.behaviourControl.position - this.transform.position) < 90f) ? BlockGrabber.characterSize : 0f;
		if (Physics.SphereCast(new Ray(this.transform.position + Vector3.up * tmpCheckRadius, dirc), tmpWallRadius, dist + tmpAddDist, blocksPush.value))
		{
			return false;
		}
		// Centres the box half a block plus half the push past the block's position; with
		// blockSize 2 and dist 2 the centre is 2 out and the box spans 1 to 3.
		moveBlocker.transform.position = this.transform.position + dirc * (tmpCheckRadius + dist/2f);
		moveBlocker.size = new Vector3(BlockGrabber.blockSize, BlockGrabber.blockSize, dist);
		// Turned so its length runs along the push direction in the world.
		this.moveBlocker.transform.rotation = Quaternion.LookRotation(dirc);
		return true;
	}
	
	public void LateUpdate()
	{
		if (!CanDoAction()) return;
		
		if (Vector3.Distance(lastPosition, transform.position) > float.Epsilon)
		{
			PlayEffects();
		}
		else
		{
			StopEffects();
			CheckDown();
		}
		
		lastPosition = transform.position;
	}
	
	public void PlayEffects()
	{
		dustParticles.Play();
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}
	
	public void StopEffects()
	{
		dustParticles.Stop();
	}

	public void Update()
	{
		if (!CanDoAction()) return;
		if (!isFalling) return;
		// fall grows by gravity each frame and is the step taken; with gravity 10 and 0.02 s
		// frames the block moves 0.2, then 0.4. The cast looks one step ahead, and a hit shortens
		// the step to the ground and ends the fall.
		fall += gravity * Time.deltaTime;
		Vector3 dir = -Vector3.up;
		float blockRadius = BlockGrabber.blockSize * 0.5f * 0.9f;
		RaycastHit hit;
		if (Physics.SphereCast(this.transform.position, blockRadius, dir, out hit, fall, blocksPush.value))
		{
			if (hit.distance < fall)
			{
				fall = this.transform.position.y - hit.point.y;
				isFalling = false;
				if (audioSource != null && landSound != null)
				{
					audioSource.PlayOneShot(landSound);
				}
			}
		}
		this.transform.position += dir * fall;
	}

public bool Move(Vector3 offset)
	{
		this.transform.position += offset;
		this.moveBlocker.transform.position -= offset;
		return true;
	}
	
	public bool SetPosition(Vector3 pos)
	{
		this.transform.position = pos;
		this.moveBlocker.transform.localPosition = Vector3.zero;
		this.moveBlocker.size = new Vector3(0.01f, 0.01f, 0f);
		if (!CheckDown())
		{
			pusher.ReleaseBlock();
		}
		return true;
	}
	
	public bool CheckDown()
	{
		float blockRadius = BlockGrabber.blockSize * 0.5f;
		RaycastHit hit;
		Vector3 down = -Vector3.up;
		if (Physics.SphereCast(new Ray(this.transform.position + Vector3.up * blockRadius, down), blockRadius * 0.9f, out hit, BlockGrabber.blockSize, blocksPush.value))
		{
			// A hit within radius plus 0.1 counts as support; a BehaviourControl found there is
			// sent a large negative AddSomeHealth, and the block snaps to the hit height.
			if (hit.distance < blockRadius + 0.1f)
			{
				BehaviourControl trgt = hit.transform.gameObject.GetComponent<BehaviourControl>();
				if (trgt != null)
				{
					trgt.BroadcastMessage("AddSomeHealth", -1000000, SendMessageOptions.DontRequireReceiver);
				}
				this.transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
				return true;
			}
		}
		isFalling = true;
		fall = 0;
		return false;
	}
}
