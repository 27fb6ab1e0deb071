// Stand-in for the Unity engine (not the engine itself): Application (level loads), PlayerPrefs, WWW, Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { IPhonePlayer }

	public static class Application {
		// Host-facing: the builder makes a level's scene in code (null builds nothing); levelNames gives the
		// level indices (an unknown name is appended); a URL opened and a quit are recorded.
		public static Action<string> levelBuilder;
		public static List<string> levelNames = new List<string>();
		public static string lastOpenedURL;
		public static bool quitRequested;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		public static bool genuine { get { return true; } }
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		static string s_Pending;
		static bool s_Additive;

		// A load happens at the end of the frame; the last call of the frame wins.
		public static void LoadLevel(string name) { s_Pending = name; s_Additive = false; }
		public static void LoadLevelAdditive(string name) { s_Pending = name; s_Additive = true; }
		public static void OpenURL(string url) { lastOpenedURL = url; }
		public static void Quit() { quitRequested = true; }

		// A full load destroys all but the kept objects, builds the level and sends OnLevelWasLoaded(index);
		// an additive load only builds.
		internal static void ProcessPendingLoad() {
			if(s_Pending == null) return;
			string name = s_Pending;
			bool additive = s_Additive;
			s_Pending = null;
			int index = levelNames.IndexOf(name);
			if(index < 0) { index = levelNames.Count; levelNames.Add(name); }
			if(!additive) {
				Engine.DestroyAllExceptKept();
				loadedLevelName = name;
				loadedLevel = index;
			}
			if(levelBuilder != null) levelBuilder(name);
			if(!additive) Engine.BroadcastAll("OnLevelWasLoaded", index);
		}

		internal static void ResetState() {
			loadedLevelName = ""; loadedLevel = 0;
			s_Pending = null; s_Additive = false;
			lastOpenedURL = null; quitRequested = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			platform = RuntimePlatform.IPhonePlayer;
			levelBuilder = null;
			RenderSettings.ResetState();
			LightmapSettings.ResetState();
		}
	}

	// In memory; kept across Engine.Reset (a test calls DeleteAll). A key read as another type gives the default.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static T Get<T>(string key, T def) { return s_Values.TryGetValue(key, out object v) && v is T t ? t : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value ?? ""; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		public static void Save() { }
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}

	// A real HTTP request (GET, or a url-encoded POST of the form) run in the background; isDone flips when it ends.
	public class WWW {
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_Done;
		string m_Text = "", m_Error;

		public WWW(string url, WWWForm form) {
			Task.Run(async () => {
				try {
					using HttpResponseMessage r = form == null ? await s_Client.GetAsync(url)
						: await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
					m_Text = await r.Content.ReadAsStringAsync();
					if(!r.IsSuccessStatusCode) m_Error = "HTTP " + (int)r.StatusCode;
				}
				catch(Exception e) { m_Error = e.Message; }
				m_Done = true;
			});
		}
		public bool isDone { get { return m_Done; } }
		public string text { get { return m_Done ? m_Text : ""; } }
		public string error { get { return m_Done ? m_Error : null; } }
	}

	public static class Debug {
		// Host-facing: how often Break was called.
		public static int breakCount;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void Break() { breakCount++; }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
	}

	// Editor drawing: nothing to draw here.
	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
