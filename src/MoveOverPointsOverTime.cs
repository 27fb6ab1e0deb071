/*
 * Moves this object along a chain of point transforms at speed units per second, optionally
 * reversing at each end and facing the next point. progress is the distance travelled into the
 * current segment from points[startIndex]. SetPosition turns it into a segment and a fraction, and
 * Awake places the object once at the start.
 */
using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/MoveOverPointsOverTime")]
public class MoveOverPointsOverTime : Response {
	public float speed = 1.0f;
	public float progress;
	public int startIndex;
	public int direction = 1;
	public Transform[] points = new Transform[0];
	public bool pingPong = true;
	public bool doRotate = true;
	
	private bool _reachedEnd;
	
	public bool reachedEnd {
		get {
			return _reachedEnd;
		}
	}
	
	public void Awake() {
		if (direction >= 0) {
			direction = 1;
		}
		else {
			direction = -1;
		}
		SetPosition();
	}
	
	public void Update() {
		if (!GamePauser.isPlaying) {
			return;
		}
		if (!isActive) {
			return;
		}
		
		if (reachedEnd && !pingPong) {
			return;
		}
		
		if (points.Length < 2) {
			return;
		}
		
		progress += speed * Time.deltaTime;
		
		SetPosition();
	}
	
	private void SetPosition() {
		if (points.Length < 2) {
			return;
		}

		int endIndex = 0;
		float totalLength = 1;
		
		// Consumes whole segments: while progress is longer than the current segment, its length
		// is subtracted and startIndex advances. For example, segments of 3 and 4 with progress 5
		// end one index further on, with progress 2, halfway along.
		while (true) {
			endIndex = startIndex + direction;
			if (endIndex >= points.Length || endIndex < 0) {
				direction *= -1;
				_reachedEnd = true;
				if (pingPong) {
					endIndex = startIndex + direction;
				}
				else {
					transform.position = points[startIndex].position;
					return;
				}
			}
			
			totalLength = Vector3.Distance(points[startIndex].position, points[endIndex].position);
			
			if (totalLength < progress) {
				progress -= totalLength;
				startIndex += direction;
			}
			else {
				break;
			}
		}
		
		// Two points in the same place give a length of 0; the fraction is then 0, as both ends are
		// the same place.
		float prog = totalLength > 0 ? progress / totalLength : 0;
		
		transform.position = Vector3.Lerp(points[startIndex].position, points[endIndex].position, prog);
		
		if (doRotate) {
			transform.LookAt(points[endIndex].position);
		}
	}
}
