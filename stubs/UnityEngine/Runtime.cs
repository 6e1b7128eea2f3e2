// Stand-in for the Unity 5 engine API (UnityEngine): Time, Debug, PlayerPrefs, Resources, Screen, Application, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		static void Write(string prefix, object message) => EngineLoop.Log.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
	}

	public static class PlayerPrefs
	{
		sealed class Saved { public Dictionary<string, int> i { get; set; } public Dictionary<string, float> f { get; set; } public Dictionary<string, string> s { get; set; } }
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		internal static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		internal static string file;

		internal static void Open(string path)
		{
			file = path;
			store.Clear();
			if (path == null || !File.Exists(path)) return;
			Saved d = JsonSerializer.Deserialize<Saved>(File.ReadAllText(path), json);
			foreach (var kv in d.i) store[kv.Key] = kv.Value;
			foreach (var kv in d.f) store[kv.Key] = kv.Value;
			foreach (var kv in d.s) store[kv.Key] = kv.Value;
		}
		static Dictionary<string, T> Of<T>() => store.Where(kv => kv.Value is T).ToDictionary(kv => kv.Key, kv => (T)kv.Value);
		public static void Save()
		{
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(new Saved { i = Of<int>(), f = Of<float>(), s = Of<string>() }, json));
		}
		/// <summary>
		/// Every write is saved to the file at once here, while Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { store[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => store.ContainsKey(key);
		public static void DeleteKey(string key) { if (store.Remove(key)) Save(); }
		public static void DeleteAll() { store.Clear(); Save(); }
	}

	public static class Resources
	{
		public static Object Load(string path) => EngineLoop.assets.TryGetValue(path, out Object o) && o ? o : null;
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadUnusedAssets() { }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		public static bool isEditor => false;
		/// <summary>
		/// Both values are fixed here: always Android and never the editor, whatever machine runs
		/// the code, whereas Unity reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		public static int touchCount => current.Length;
		public static Touch[] touches => (Touch[])current.Clone();
		public static Touch GetTouch(int index) => current[index];
		/// <summary>
		/// Mouse and accelerometer input are fixed in this stub: the position and acceleration are
		/// always zero and no button is ever pressed, unlike Unity, which reads the device.
		/// </summary>
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButtonDown(int button) => false;
		public static Vector3 acceleration => Vector3.zero;
	}
}
