/*
 * Returns the part of a string typed so far, at a fixed character rate since a start time.
 */
using UnityEngine;

public class WordTyper
{
	public static float charPerSec = 40.0f;

	public static string TypeWord(string orig, float startTime, bool useGamePauser = true)
	{
		return TypeWord(orig, startTime, charPerSec, useGamePauser);
	}

	public static string TypeWord(string orig, float startTime, float speed, bool useGamePauser = true)
	{
		float diff = (useGamePauser ? GamePauser.time : Time.time) - startTime;
		// At 40 characters per second, 0.5 s gives the first 20 characters.
		int amount = (int)(diff * speed);

		if (amount <= 0) return string.Empty;
		if (amount >= orig.Length) return orig;

		return orig.Substring(0, amount);
	}
}
