using UnityEngine;

public class SetDoorLevelSave : Response {
	public string doorCode = string.Empty;
	public int levelIndex;

	/// This function will execute the logic.
	public override void DoThings () {
		// Negative level indices are clamped to 0, and the field itself is changed.
		if (levelIndex < 0) {
			levelIndex = 0;
		}
		GameSaver.SpecialDoorSave (doorCode, levelIndex);
	}
}
