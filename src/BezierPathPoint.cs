/*
 * A node of a branching path graph: each entry in connections is one curve segment from this
 * point's position and control to that neighbour's. Awake measures every segment with ten chords
 * and caches the lengths by index; later edits to connections are not re-measured. The add, remove
 * and clean methods keep the lock flags in _pathLocked index-aligned with connections. PathCar
 * reads lengths, locks and positions by that same index.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elsatia/RailShooter/Bezier/BezierPathPoint")]
public class BezierPathPoint : MonoBehaviour {
	public Vector3 point { get { return transform.position; } set { transform.position = value; } }
	public Vector3 control = Vector3.right;
	public BezierPathPoint[] connections = new BezierPathPoint[0];
	
	/// <summary>
	/// Indexed parallel to connections and filled by Awake; out-of-range reads give 0.
	/// </summary>
	public float[] _distanceToNext = new float[0];
	public bool[] _pathLocked = new bool[0];
	
	public int defaultDirection = 0;
	
	public void Awake() {
		_distanceToNext = new float[connections.Length];
		for (int i = 0; i < connections.Length; i++) {
			// A null connection keeps length 0.
			if (connections[i] == null) continue;
			BezierPoint b = new BezierPoint { point = point, control = control };
			b.CalculateDistance(new BezierPoint { point = connections[i].point, control = connections[i].control }, 10);
			_distanceToNext[i] = b.distanceToNext;
		}
	}
	
	public float GetDistanceToNext(int index) {
		if (index < 0 || index >= _distanceToNext.Length) return 0f;
		
		return _distanceToNext[index];
	}
	
	public bool CheckIfLocked(int index) {
		// An index with no lock flag counts as locked, so PathCar will not pick it as open.
		if (index < 0 || index >= _pathLocked.Length) return true;
		
		return _pathLocked[index];
	}
	
	public Vector3 GetSegmentPosition(int path, float progress) {
		// An invalid or null connection yields this point's own position.
		if (path < 0 || path >= connections.Length || connections[path] == null) return point;
		return MathBits.BezierPoint(point, connections[path].point, control, connections[path].control, progress);
	}
	
	/// <summary>
	/// Turns a distance along a segment into 0..1 progress.
	/// </summary>
	public Vector3 GetPosition(int path, float distance) {
		// With a 20-unit segment, distance 5 gives progress 0.25.
		float p = distance/GetDistanceToNext(path);
		return GetSegmentPosition(path, p);
	}
	
	public int ConnectsTo(BezierPathPoint check) {
		for (int i = 0; i < connections.Length; i++) {
			// Returns the first matching index, or -1 when absent, which RemoveConnection then
			// ignores through its range check.
			if (connections[i] == check) return i;
		}
		return -1;
	}
	
	public void RemoveConnection(BezierPathPoint remove) {
		RemoveConnection(ConnectsTo(remove));
	}
	
	public void RemoveConnection(int index) {
		if (index < 0 || index >= connections.Length) return;
		
		// Both arrays drop the same index so later locks still line up with their connections.
		System.Collections.Generic.List<BezierPathPoint> connectionList = new System.Collections.Generic.List<BezierPathPoint>(connections);
		connectionList.RemoveAt(index);
		connections = connectionList.ToArray();
		
		System.Collections.Generic.List<bool> lockList = new System.Collections.Generic.List<bool>(_pathLocked);
		lockList.RemoveAt(index);
		_pathLocked = lockList.ToArray();
	}
	
	public void AddConnection(BezierPathPoint connect) {
		if (connect == this) return;
		// Self-links and duplicates are refused; a new connection starts unlocked.
		if (ConnectsTo(connect) >= 0) return;
		
		System.Collections.Generic.List<BezierPathPoint> connectionList = new System.Collections.Generic.List<BezierPathPoint>(connections);
		connectionList.Add(connect);
		connections = connectionList.ToArray();
		
		System.Collections.Generic.List<bool> lockList = new System.Collections.Generic.List<bool>(_pathLocked);
		lockList.Add(false);
		_pathLocked = lockList.ToArray();
	}
	
	public void CleanConnections() {
		System.Collections.Generic.List<BezierPathPoint> connectionList = new System.Collections.Generic.List<BezierPathPoint>();
		System.Collections.Generic.List<bool> lockList = new System.Collections.Generic.List<bool>();
		
		for (int i = 0; i < connections.Length; i++) {
			// Null connections are dropped along with their flags; connections without a flag get
			// an unlocked one.
			if (connections[i] == null) continue;
			connectionList.Add(connections[i]);
			if (i < _pathLocked.Length) {
				lockList.Add(_pathLocked[i]);
			}
			else {
				lockList.Add(false);
			}
		}
		
		connections = connectionList.ToArray();
		_pathLocked = lockList.ToArray();
	}
	
	public void LockPath(int index) {
		if (index < 0 || index >= connections.Length) return;
		
		_pathLocked[index] = true;
	}
	
	public void UnlockPath(int index) {
		if (index < 0 || index >= connections.Length) return;
		
		_pathLocked[index] = false;
	}
}
