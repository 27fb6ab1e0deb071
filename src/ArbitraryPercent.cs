/*
 * Each activation adds value to the saved percentage through GameSaver.
 */
using UnityEngine;

public class ArbitraryPercent : Response {

	public int value = 1;

	public override void DoThings() {
		GameSaver.AddPercentValue(value);
	}
}
