using UnityEngine;

/// @ingroup Responses
[AddComponentMenu("Elsatia/Interaction/Responses/SpawnItem")]
public class SpawnItem : Response {
	public GameObject item;
	public Transform spawnPoint;
	public bool applyRotation;
	public bool makeChild;
	
	/// This function will execute the logic.
	public override void DoThings () {
		Spawn();
	}

	/// This function will spawn the instance of the item if set.
	public virtual void Spawn () {
		if (item != null) {
			GameObject instance = (GameObject)Instantiate(item);
			// Without a spawn point the copy keeps the prefab's own position, and makeChild is
			// ignored.
			if (spawnPoint != null) {
				instance.transform.position = spawnPoint.position;
				if (applyRotation) {
					instance.transform.rotation = spawnPoint.rotation;
				}

				if (makeChild) {
					instance.transform.parent = transform;
				}
			}
		}
	}
}
