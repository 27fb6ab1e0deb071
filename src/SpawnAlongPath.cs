using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SpawnAlongPath")]
public class SpawnAlongPath : SpawnItem {
	public BezierPath bezierPath;

	/// This function will spawn the instance of the item if set.
	public override void Spawn () {
		if (item != null && bezierPath != null) {
			// Only the position and rotation are applied here. makeChild is not used by this
			// version.
			GameObject instance = (GameObject)Instantiate(item);
			if (spawnPoint != null) {
				instance.transform.position = spawnPoint.position;
				if (applyRotation) {
					instance.transform.rotation = spawnPoint.rotation;
				}
			}
			
			PathCar pathCar = instance.GetComponent<PathCar>();
			if (pathCar != null) {
				pathCar.bezierPath = bezierPath;
			}
		}
	}
}
