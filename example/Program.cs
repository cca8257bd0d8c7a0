using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

// The start: does Unity's part for the game. It makes the scenes and prefabs that the editor would hold, runs the
// engine stand-in's player loop, takes one command a line on standard input and prints what the screen shows.
public class Example
{
	static string configUrl = "";

	public static void Main(string[] args)
	{
		// Relative to the working directory; a later --data argument replaces it.
		Application.persistentDataPath = Path.GetFullPath("data");
		// Arguments are read as flag/value pairs. An unknown flag is skipped along with its value,
		// and a lone last argument is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--config") configUrl = args[i + 1];
			else if (args[i] == "--size") {
				// --size must be "WIDTHxHEIGHT", as in 1280x800. A value without an 'x', or with a
				// part that is not a number, throws here.
				string[] wh = args[i + 1].Split('x');
				Screen.width = int.Parse(wh[0]);
				Screen.height = int.Parse(wh[1]);
			}
		}
		Directory.CreateDirectory(Application.persistentDataPath);

		Player.RegisterScene("stage0", () => BuildScene(0));
		for (int stage = 1; stage <= 35; stage++) {
			// Each lambda needs its own copy of the stage number, because the loop variable is
			// shared by every iteration.
			int n = stage;
			Player.RegisterScene("stage" + n, () => BuildScene(n));
		}
		for (int car = 0; car < 3; car++)
			Player.RegisterPrefab("Prefabs/DorvotroCar" + car, typeof(Rigidbody), typeof(Car)).GetComponent<Car>().addLife = car == 0 ? 0 : 1;
		Player.RegisterPrefab("Prefabs/CoinManager", typeof(CoinManager));
		Player.RegisterPrefab("Prefabs/StarManager", typeof(StarManager));
		// The game starts on stage0, which builds the main menu.
		Player.LoadLevel("stage0");

		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
	}

	static void BuildScene(int stage)
	{
		GameObject g = new GameObject("GameController");
		g.AddComponent<AudioSource>().clip = Clip("Sounds/button");
		MainGUI gui = g.AddComponent<MainGUI>();
		// Stage 0 is the main menu. Every other stage starts in NORMAL play.
		gui.guiMode = stage == 0 ? MainGUI.GUIMode.MAIN_MENU : MainGUI.GUIMode.NORMAL;
		if (stage == 0) g.AddComponent<GUIMenu>();
		g.AddComponent<GUIGarage>();
		g.AddComponent<GUIOption>();
		g.AddComponent<GUIGame>();
		if (stage == 0) g.AddComponent<AssetBundleManager>();
		g.AddComponent<Config>().url = configUrl;
		g.AddComponent<CarCreator>();
		GameController gc = g.AddComponent<GameController>();

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollow>();

		GameObject bgm = new GameObject("BGM");
		bgm.tag = "sound";
		bgm.AddComponent<AudioSource>().clip = Clip("Sounds/bgm");
		bgm.AddComponent<SoundBGM>();
		// The menu scene stops here. Only playable stages get the intro camera, the obstacle and
		// the coin and star values.
		if (stage == 0) return;

		gc.coin = 3;
		gc.star = 1;
		GameObject intro = new GameObject("Intro Camera");
		intro.AddComponent<Camera>();
		intro.AddComponent<Animation>();
		gc.introCamera = intro.AddComponent<CameraController>();
		GameObject obstacle = new GameObject("Obstacle");
		obstacle.tag = "sound";
		obstacle.transform.position = new Vector3(0, 0, 30);
		obstacle.AddComponent<Rigidbody>().useGravity = false;
		obstacle.AddComponent<AudioSource>().clip = Clip("Sounds/crash");
		obstacle.AddComponent<CollisionController>().demage = 1;
		obstacle.AddComponent<SoundEnvironment>();
	}

	static AudioClip Clip(string path)
	{
		return (AudioClip)Resources.Load(path, typeof(AudioClip));
	}

	static List<string> Words(string line)
	{
		List<string> words = new List<string>();
		// Splitting on '"' puts quoted text at odd indexes, so it stays one word with its spaces.
		// For example, send "Main Camera" X gives [send, Main Camera, X]. An unclosed quote runs
		// to the end of the line.
		string[] parts = line.Trim().Split('"');
		for (int i = 0; i < parts.Length; i++) {
			if (i % 2 == 1) words.Add(parts[i]);
			else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		return words;
	}

	// the argument as the type of the receiver's parameter
	static object Argument(GameObject go, string method, string s)
	{
		// The first method with this name and exactly one parameter, on any component, fixes the
		// type. If none is found, the text is passed on unchanged.
		foreach (Component c in go.GetComponents<Component>())
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length != 1) continue;
				Type t = ps[0].ParameterType;
				// Enum names must match exactly or Enum.Parse throws. The invariant culture makes
				// "0.5" read as one half in every locale.
				return t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			}
		return s;
	}

	static float Number(List<string> w, int i)
	{
		// Invariant culture, so the decimal separator is always '.'.
		return float.Parse(w[i], CultureInfo.InvariantCulture);
	}

	static void Run(string line)
	{
		List<string> w = Words(line);
		if (w.Count == 0) return;
		switch (w[0]) {
		case "tap":
			// A tap is a press and a release, with one frame after each, so it advances two
			// frames.
			Input.Feed(TouchPhase.Began, Number(w, 1), Number(w, 2));
			Player.Frame();
			Input.Feed(TouchPhase.Ended, Number(w, 1), Number(w, 2));
			Player.Frame();
			break;
		case "down":
		case "move":
		case "up":
		case "cancel":
			TouchPhase phase = w[0] == "down" ? TouchPhase.Began : w[0] == "move" ? TouchPhase.Moved : w[0] == "up" ? TouchPhase.Ended : TouchPhase.Canceled;
			// The optional fourth word is the finger id; it defaults to 0.
			Input.Feed(phase, Number(w, 1), Number(w, 2), w.Count > 3 ? int.Parse(w[3]) : 0);
			Player.Frame();
			break;
		case "key":
			Input.FeedKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
			Player.Frame();
			break;
		case "wait":
			// Seconds are turned into frames at 30 per second: "wait 1.5" runs 45 frames. A zero
			// or negative time runs none.
			for (int n = (int)Math.Round(Number(w, 1) * 30); n > 0; n--) Player.Frame();
			break;
		case "screen":
			Console.WriteLine("screen");
			foreach (string d in Player.drawn) Console.WriteLine(d);
			// the 3D view is not rendered: where the car and the camera stand instead
			foreach (string tag in new string[] { "Player", "MainCamera" })
				foreach (GameObject o in GameObject.FindGameObjectsWithTag(tag)) {
					Vector3 p = o.transform.position;
					// One decimal place for position, and the heading as whole degrees of rotation
					// about y.
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "object {0} {1:0.0} {2:0.0} {3:0.0} heading {4:0}", o.name, p.x, p.y, p.z, o.transform.rotation.eulerAngles.y));
				}
			break;
		case "prefs":
			// Sorted by key so that the output order does not depend on the store.
			SortedDictionary<string, int> prefs = new SortedDictionary<string, int>(PlayerPrefs.All);
			foreach (KeyValuePair<string, int> kv in prefs) Console.WriteLine("pref " + kv.Key + " = " + kv.Value);
			break;
		case "send":
			GameObject go = GameObject.Find(w[1]);
			if (go == null) Console.WriteLine("no object " + w[1]);
			else go.SendMessage(w[2], w.Count > 3 ? Argument(go, w[2], w[3]) : null);
			break;
		case "collide":
			GameObject a = GameObject.Find(w[1]), b = GameObject.Find(w[2]);
			// When both objects are missing, only the first name is reported.
			if (a == null || b == null) Console.WriteLine("no object " + (a == null ? w[1] : w[2]));
			else {
				// b takes a's velocity, or zero if a has no rigidbody, before either side is told.
				// Then a is notified first, then b.
				if (b.rigidbody != null) b.rigidbody.velocity = a.rigidbody != null ? a.rigidbody.velocity : Vector3.zero;
				Player.Deliver(a, "OnCollisionEnter", new Collision(b));
				Player.Deliver(b, "OnCollisionEnter", new Collision(a));
			}
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}
}
