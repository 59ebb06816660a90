// Stand-in for Unity's runtime services: Time, Debug, Random, Application, PlayerPrefs, Input,
// Screen and WWW (a real HTTP GET). Values the engine would give are set by Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 s in this stub. In Unity, deltaTime is the measured duration of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public static class Debug
	{
		internal static List<string> s_Lines = new List<string>();
		public static void Log(object message) { s_Lines.Add(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { s_Lines.Add("Warning: " + message); }
		public static void LogError(object message) { s_Lines.Add("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 1 here, so every run draws the same sequence. Unity's Random starts from a
		/// seed that differs between runs.
		/// </summary>
		internal static System.Random s_Rng = new System.Random(1);
		public static float value { get { return (float)s_Rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.magnitude > 1 || v.magnitude < 1e-3f);
				return v.normalized;
			}
		}
	}

	public enum RuntimePlatform { WindowsPlayer, WindowsEditor, Android, IPhonePlayer, WP8Player }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; }
		public static bool isEditor { get; internal set; }
		public static bool isWebPlayer { get { return false; } }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static string persistentDataPath
		{
			get { string p = Path.Combine(Path.GetTempPath(), "unity-run-" + Environment.ProcessId); Directory.CreateDirectory(p); return p; }
		}
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevel(levelName); }
		public static void Quit() { Host.QuitRequested = true; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept only in memory for the process. Unity's PlayerPrefs are written to disk and survive
		/// a restart.
		/// </summary>
		internal static Dictionary<string, object> s_Prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) { return s_Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return s_Prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return s_Prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { s_Prefs[key] = value; }
		public static void SetString(string key, string value) { s_Prefs[key] = value; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
	}

	public enum KeyCode { None, Backspace, Return, Escape, Space, Backslash, A, D, S, W }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static bool s_MouseDown;
		internal static List<Touch> s_Touches = new List<Touch>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
		/// <summary>
		/// True whenever the key was given this frame, the same as GetKeyDown. In Unity, GetKeyUp
		/// is true only in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		/// <summary>What the host gave lasts one frame: a key is pressed and released within it.</summary>
		internal static void EndFrame() { s_Keys.Clear(); s_MouseDown = false; s_Touches.Clear(); }
	}

	/// <summary>A real HTTP GET, done when constructed; a coroutine that yields it resumes the next frame.</summary>
	public class WWW
	{
		static HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "", error;
		public bool isDone;
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public WWW(string url)
		{
			try
			{
				HttpResponseMessage r = s_Client.GetAsync(url).GetAwaiter().GetResult();
				text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
			isDone = true;
		}
	}
}
