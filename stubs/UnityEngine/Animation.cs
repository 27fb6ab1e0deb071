// Stand-in for the Unity engine (not the engine itself): Animation with named clip states, queues and a clock.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default, Once, Clamp = Once, Loop, PingPong, ClampForever }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum QueueMode { CompleteOthers, PlayNow }

	// A clip's timing only; there are no curves. The host sets length and wrapMode.
	public class AnimationClip : Object {
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState {
		internal AnimationClip m_Clip;
		internal List<Transform> m_Mixing = new List<Transform>();
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public void AddMixingTransform(Transform mix, bool recursive = true) { m_Mixing.Add(mix); }
		internal AnimationState Copy() {
			var s = (AnimationState)MemberwiseClone();
			s.m_Mixing = new List<Transform>(m_Mixing);
			return s;
		}
	}

	public class Animation : Behaviour {
		List<AnimationState> m_States = new List<AnimationState>();
		List<KeyValuePair<AnimationState, PlayMode>> m_Queue = new List<KeyValuePair<AnimationState, PlayMode>>();
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] {
			get {
				foreach(AnimationState s in m_States) if(s.name == name) return s;
				return null;
			}
		}

		// The host gives the component its clips; a clip under an existing name replaces that state's clip.
		public void AddClip(AnimationClip clip, string newName) {
			AnimationState s = this[newName];
			if(s == null) m_States.Add(s = new AnimationState { name = newName });
			s.m_Clip = clip;
		}
		public AnimationState AddClip(string newName, float length) {
			AddClip(new AnimationClip { name = newName, length = length }, newName);
			return this[newName];
		}

		public bool isPlaying {
			get {
				foreach(AnimationState s in m_States) if(s.enabled) return true;
				return false;
			}
		}
		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play(string animation) { return Start(animation, PlayMode.StopSameLayer) != null; }
		// Fades are instant: the new state gets full weight at once and the others stop.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Start(animation, mode); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) {
			AnimationState s = Find(animation);
			if(s == null) return null;
			if(queue == QueueMode.PlayNow) return Start(animation, mode);
			m_Queue.Add(new KeyValuePair<AnimationState, PlayMode>(s, mode));
			RunQueue();
			return s;
		}

		public void Stop() {
			foreach(AnimationState s in m_States) Halt(s);
			m_Queue.Clear();
		}
		public void Rewind() { foreach(AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) {
			AnimationState s = this[name];
			if(s != null) s.time = 0f;
		}

		AnimationState Find(string name) {
			AnimationState s = this[name];
			if(s == null) Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}
		// Playing a state stops the others of its layer (or all) and drops their queued entries; its time is kept.
		AnimationState Start(string name, PlayMode mode) {
			AnimationState s = Find(name);
			if(s == null) return null;
			m_Queue.RemoveAll(q => mode == PlayMode.StopAll || q.Key.layer == s.layer);
			Begin(s, mode);
			return s;
		}
		void Begin(AnimationState s, PlayMode mode) {
			foreach(AnimationState o in m_States)
				if(o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Halt(o);
			s.enabled = true;
			s.weight = 1f;
		}
		static void Halt(AnimationState s) {
			s.enabled = false;
			s.weight = 0f;
			s.time = 0f;
		}
		// A queued state starts once nothing else plays.
		void RunQueue() {
			if(m_Queue.Count == 0 || isPlaying) return;
			var q = m_Queue[0];
			m_Queue.RemoveAt(0);
			Begin(q.Key, q.Value);
		}

		WrapMode Wrap(AnimationState s) {
			if(s.wrapMode != WrapMode.Default) return s.wrapMode;
			if(s.m_Clip != null && s.m_Clip.wrapMode != WrapMode.Default) return s.m_Clip.wrapMode;
			return wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode;
		}

		// Time of a playing state runs by dt*speed. Once/Clamp stop (and rewind) at the end, or at 0 when
		// played backwards; Loop, PingPong and ClampForever play on, their time growing as in the engine.
		internal override void EngineTick(float dt) {
			if(!enabled) return;
			foreach(AnimationState s in m_States) {
				if(!s.enabled) continue;
				s.time += dt * s.speed;
				if(Wrap(s) == WrapMode.Once && (s.speed > 0f ? s.time >= s.length : s.speed < 0f && s.time <= 0f)) Halt(s);
			}
			RunQueue();
		}

		internal override void OnCloned(Component original) {
			var src = (Animation)original;
			m_States = new List<AnimationState>();
			foreach(AnimationState s in src.m_States) m_States.Add(s.Copy());
			m_Queue = new List<KeyValuePair<AnimationState, PlayMode>>();
			foreach(var q in src.m_Queue) m_Queue.Add(new KeyValuePair<AnimationState, PlayMode>(m_States[src.m_States.IndexOf(q.Key)], q.Value));
		}
	}
}
