// Stand-in for Unity's Time, Application, Screen, Resources, PlayerPrefs, Debug, SystemInfo and Handheld.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, OSXEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static string persistentDataPath = ".";
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// OpenURL and Quit only report here, unlike Unity, which opens the link or ends the
		/// player.
		/// </summary>
		public static void OpenURL(string url) { Player.report("url: " + url); }
		public static void Quit() { Player.report("quit"); }
		public static AsyncOperation LoadLevelAsync(string name) { return Player.QueueLevel(name); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public static class Handheld
	{
		public static int vibrations;
		public static void Vibrate() { vibrations++; Player.report("vibrate"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.report("log: " + message); }
		public static void LogError(object message) { Player.report("error: " + message); }
	}

	public static class Resources
	{
		public const int PlaceholderSize = 64;
		static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		/// <summary>
		/// Only a Texture2D here, unlike Unity, which returns an asset of any type.
		/// </summary>
		public static Object Load(string path) { return Load(path, typeof(Texture2D)); }

		// A registered asset; missing art is a blank placeholder; a missing prefab is null.
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (Player.assets.TryGetValue(path, out asset)) return type.IsInstanceOfType(asset) ? asset : null;
			// Unity gives null for any missing asset; here only Prefabs/ paths do.
			if (path.StartsWith("Prefabs/")) return null;
			if (type != typeof(AudioClip)) type = typeof(Texture2D);
			string key = type.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out asset)) {
				asset = type == typeof(AudioClip) ? (Object)new AudioClip() : new Texture2D(PlaceholderSize, PlaceholderSize);
				asset.name = path;
				placeholders[key] = asset;
			}
			return asset;
		}
	}

	// Kept in a file under Application.persistentDataPath, written at each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, int>();
				loadedFrom = FilePath;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						int tab = line.LastIndexOf('\t');
						if (0 < tab) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		public static Dictionary<string, int> All { get { return new Dictionary<string, int>(Values); } }
	}
}
