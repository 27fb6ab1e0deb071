// Stand-in for the Unity engine (not the engine itself): AudioSource, AudioClip and AudioListener (timing and counters, no sound).
namespace UnityEngine {
	// Only a duration; the host sets length (seconds).
	public class AudioClip : Object {
		public float length { get; set; } = 1f;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		// Host-facing: one-shots played so far, and the last clip played that way.
		public int oneShotCount;
		public AudioClip lastOneShot;
		bool m_Playing;
		float m_Time;

		// True from Play() until the clip's length has passed (for ever when looping).
		public bool isPlaying { get { return m_Playing && clip != null; } }
		public void Play() {
			m_Playing = clip != null;
			m_Time = 0f;
		}
		public void Stop() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
			if(clip == null) return;
			oneShotCount++;
			lastOneShot = clip;
		}

		internal override void EngineTick(float dt) {
			if(!isPlaying) return;
			m_Time += dt;
			if(m_Time >= clip.length) {
				if(loop) m_Time -= clip.length;
				else m_Playing = false;
			}
		}
	}
}
