/*
 * Counts captures per CharacterType: TrackCapture applies ++ to the mark matching the victim, or
 * appends a new mark already incremented once, and Clear calls Clear on each mark but keeps them
 * all.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CaptureList {
	#region fields
	public CaptureMark[] cages = new CaptureMark[0];
	#endregion
	
	public void TrackCapture(CharacterType victim) {
		//See if we have this type
		for(int i=0; i<cages.Length; i++) {
			if (cages[i] == victim) {
				cages[i]++;
				return;
			}
		}
		List<CaptureMark> newCages = new List<CaptureMark>(cages);
		CaptureMark newMark = new CaptureMark(victim);
		++newMark;
		newCages.Add(newMark);
		cages = newCages.ToArray();
	}
	
	public void Clear() {
		for(int i = 0; i < cages.Length; i++) {
			cages[i].Clear();
		}
	}
}
