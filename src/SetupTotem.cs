/*
 * Wires up a stack of totem parts under marker. Each child TargetMarker, and any TargetMarker on a
 * child named Block of that marker's parent, gets marker as its parent. Totems and blocks are
 * sorted top to bottom. The top block is destroyed, each other block is enabled and aimed at a
 * totem, and only the top totem keeps its collider enabled. The totems then become marker.markers
 * and, through their parent objects, the destroyWatch targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetupTotem : Response {
	public TargetMarkerMultiPart marker;
	public MultipleDestroyed destroyWatch;

	/// This function will execute the logic.
	public override void DoThings () {
		if (marker == null) {
			return;
		}

		TargetMarker[] markers = marker.GetComponentsInChildren<TargetMarker>();
		List<ItemDestroyed> blocks = new List<ItemDestroyed>();
		List<TargetMarker> totemMarkers = new List<TargetMarker>();
		for(int i =0; i < markers.Length; i++) {
			if (markers[i] == marker) {
				continue;
			}
			markers[i].parent = marker;
			totemMarkers.Add(markers[i]);
			Transform tran = markers[i].transform.parent == null ? null : markers[i].transform.parent.Find("Block");
			if (tran != null) {
				TargetMarker tmark = tran.gameObject.GetComponent<TargetMarker>();
				if (tmark != null) {
					tmark.parent = marker;
					ItemDestroyed ib = tran.gameObject.GetComponent<ItemDestroyed>();
					if (ib != null) {
						blocks.Add(ib);
					}
				}
			}
		}

		blocks.Sort(CompareByHeight);
		totemMarkers.Sort(CompareByHeight);
		Debug.Log("all: " + markers.Length + " blocks: " + blocks.Count + " totems: " + totemMarkers.Count);
		if (blocks.Count <= 0 || totemMarkers.Count <= 0) {
			return;
		}

		Destroy(blocks[0].gameObject);
		for (int i = 1; i < blocks.Count; i++) {
			if (blocks[i] == null) {
				continue;
			}

			// Block i aims at totem i-1: with three of each, block 1 aims at totem 0 and block 2
			// aims at totem 1.
			blocks[i].target = totemMarkers[i-1].gameObject;
			blocks[i].gameObject.SetActive(true);
		}

		for (int i = 1; i < totemMarkers.Count; i++) {
			totemMarkers[i].collider.enabled = false;
		}

		marker.markers = totemMarkers.ToArray();

		if (destroyWatch != null) {
			Object[] destroyWatchObjects = new Object[totemMarkers.Count];
			for (int i = 0; i < totemMarkers.Count; i++) {
				destroyWatchObjects[i] = totemMarkers[i].transform.parent.gameObject;
			}
			destroyWatch.targets = destroyWatchObjects;
		}
	}

	/// <summary>
	/// Puts higher objects first and null entries last, so index 0 is the topmost.
	/// </summary>
	private static int CompareByHeight(MonoBehaviour f, MonoBehaviour s) {
		if (f == null) {
			if (s == null) {
				return 0;
			}
			return 1;
		}

		if (s == null) {
			return -1;
		}

		if (f.transform.position.y > s.transform.position.y) {
			return -1;
		}
		return 1;
	}
}
