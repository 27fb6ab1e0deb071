using UnityEngine;

/// <summary>
/// The game's pause switch and its pause-aware clock. Time.timeScale is left alone: paused menus
/// still animate on Time.time and Time.deltaTime, and bodies are frozen through OnPauseGame.
/// </summary>
public static class GamePauser
{
	private static bool _isPlaying = true;
	public static bool isPlaying { get { return _isPlaying; } }
	
	// Seconds spent paused so far, and when the current pause began.
	private static float pausedTotal = 0f;
	private static float pauseStart = 0f;
	
	/// <summary>
	/// Game time: Time.time less every paused second, so it stands still while paused.
	/// </summary>
	public static float time
	{
		get { return (_isPlaying ? Time.time : pauseStart) - pausedTotal; }
	}
	
	/// <summary>
	/// A second pause while paused does nothing, so bodies are not frozen twice.
	/// </summary>
	public static void Pause()
	{
		if (!_isPlaying) return;
		_isPlaying = false;
		pauseStart = Time.time;
		SendToAll("OnPauseGame");
	}
	
	public static void Resume()
	{
		if (_isPlaying) return;
		_isPlaying = true;
		pausedTotal += Time.time - pauseStart;
		SendToAll("OnResumeGame");
	}
	
	private static void SendToAll(string message)
	{
		Object[] objects = Object.FindObjectsOfType(typeof(GameObject));
		for (int i = 0; i < objects.Length; i++)
		{
			GameObject go = (GameObject)objects[i];
			if (go != null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
