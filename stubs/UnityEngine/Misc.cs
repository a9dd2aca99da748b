// Stand-in for the engine's services (UnityEngine): time, level loading, the prefs file, the log,
// input and screen fed by the host, the script attributes, and the social sign-in service.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		internal static double exactTime, fixedTime;
		static float _timeScale = 1;

		public static float time { get { return (float)exactTime; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		/// <summary>0 freezes time, FixedUpdate and WaitForSeconds.</summary>
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

		internal static void Reset()
		{
			exactTime = fixedTime = 0;
			deltaTime = unscaledDeltaTime = smoothDeltaTime = 0;
			_timeScale = 1;
		}

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * _timeScale;
			smoothDeltaTime = smoothDeltaTime == 0 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
			exactTime += deltaTime;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Always false in this stub; in Unity it is true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>Loads the level after the current frame.</summary>
		public static void LoadLevel(int index) { Engine.LoadLevel(index); }

		/// <summary>
		/// Only logs the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application > open URL " + url); }
	}

	/// <summary>Kept in a text file, one key a line; the file's path comes from PLAYERPREFS_FILE.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		public static string path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Path.GetTempPath(), "game-playerprefs.txt"); }
		}

		internal static void Reload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(GetString(key), out v) ? v : defaultValue; }
		/// <summary>
		/// Each set writes the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value.Replace("\n", "\\n"));
			File.WriteAllLines(path, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Mouse, axes and buttons as the host sets them; presses and releases last one frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool mouseDown, mouseUp;

		public static void PressMouse(Vector3 position) { mousePosition = position; mouseDown = true; }
		public static void ReleaseMouse(Vector3 position) { mousePosition = position; mouseUp = true; }
		internal static void EndFrame() { mouseDown = mouseUp = false; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		/// <summary>
		/// Always 0 in this stub, and GetButton and GetButtonDown are always false; Unity reads
		/// them from the input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return 0; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields here; in Unity they are read-only values from the real
		/// screen.
		/// </summary>
		public static int width = 800;
		public static int height = 480;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	/// <summary>Sign-in stand-in: there is no game service here, so signing in and reporting a score always fail.</summary>
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string userName { get { return string.Empty; } }
			public string id { get { return string.Empty; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { Debug.Log("Social > sign-in service not available"); callback(false); }
		}

		static readonly ILocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void ShowLeaderboardUI() { Debug.Log("Social > show leaderboard UI"); }
		public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
	}
}
