using UnityEngine;

[AddComponentMenu("Elsatia/RadioSpinner/RealSpinner")]
public class RealSpinner : MonoBehaviour {
	public Camera spinnerCamera;
	public Rect spinnerRect = new Rect(100f, 100f, 300f, 100f);
	
	public Transform dial;
	private bool isTracking;
	private int touchTrack;
	
	/// <summary>
	/// Keeps the spinner camera's viewport matched to the touch area, so raycasts and drawing line
	/// up.
	/// </summary>
	public void OnGUI() {
		if (!GamePauser.isPlaying) return;
		
		spinnerCamera.pixelRect = spinnerRect;
	}
	
	public void Update() {
		if (!GamePauser.isPlaying) return;
		
		if (ShouldTrack()) {
			LookAt(ShootRaycast(Input.touches[touchTrack].position));
		}
		else {
			StopTracking();
		}
	}
	
	/// <summary>
	/// Only the first touch inside the rectangle starts tracking, and its index is taken afresh each
	/// frame.
	/// </summary>
	private bool ShouldTrack() {
		if (Input.touches.Length <= 0) return false;
		
		for (int i = 0; i < Input.touches.Length; i++) {
			if (spinnerRect.Contains(Input.touches[i].position)) {
				
				if (!isTracking) {
					isTracking = true;
				
					CalculateOffset(ShootRaycast(Input.touches[i].position));
				}
				// A touch index can shift as other fingers lift, so the first touch inside the
				// rectangle is followed.
				touchTrack = i;
				
				return true;
			}
		}
		
		return false;
	}
	
	private void StopTracking() {
		isTracking = false;
	}
	
	private void LookAt(Vector3 goal) {
		goal.y = transform.position.y;
		transform.LookAt(goal);
	}
	
	/// <summary>
	/// A miss returns the world origin, so the dial turns toward it.
	/// </summary>
	private Vector3 ShootRaycast(Vector2 touch) {
		RaycastHit HITFO;
		if (Physics.Raycast(spinnerCamera.ScreenPointToRay(new Vector3(touch.x, touch.y, 0f)), out HITFO)) {
			return HITFO.point;
		}
		return Vector3.zero;
	}
	
	private Vector3 ShootRaycast() {
		RaycastHit HITFO;
		if (Physics.Raycast(spinnerCamera.ScreenPointToRay(Input.mousePosition), out HITFO)) {
			return HITFO.point;
		}
		return Vector3.zero;
	}
	
	
	/// <summary>
	/// Unparents the dial while turning this object to face the touch, then reparents it, so the
	/// dial keeps its rotation and the grab point becomes the zero angle.
	/// </summary>
	private void CalculateOffset(Vector3 toPos) {
		dial.transform.parent = null;		
		toPos.y = transform.position.y;
		transform.LookAt(toPos);		
		dial.transform.parent = transform;
	}
}
