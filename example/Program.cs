// The host: does the Unity engine's part for Crazy Ox on the engine stand-in of stubs/. It builds each scene in
// code with just what the scripts look up, starts in a scene and runs frames from commands read one a line.
//   dotnet run --project example -- [--prefs FILE] [SCENE] < commands
using System;
using System.Globalization;
using StandIn;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		string prefs = null;
		string scene = "scnLoading";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) {
				prefs = args[++i];
			} else {
				scene = args[i];
			}
		}

		Engine.OnPrint = Console.WriteLine;
		try {
			Host.Start(scene, prefs);
		}
		catch (ArgumentException e) {
			Console.Error.WriteLine(e.Message);
			return 1;
		}
		string line;
		while (!Engine.Quitted && (line = Console.ReadLine()) != null) {
			try {
				Host.Run(line);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.Error.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
		}
		return 0;
	}
}

public static class Host {
	public static void Start(string scene, string prefsFile) {
		Scenes.Register();
		Engine.Start(scene, prefsFile);
	}

	// positions in 960x640 screen units, origin top-left, as the game draws
	public static void Run(string line) {
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) {
			return;
		}
		switch (a[0]) {
		case "wait":
			Engine.Run(F(a[1]));
			break;
		case "tap":
			Stroke(F(a[1]), F(a[2]), F(a[1]), F(a[2]), 0, TouchPhase.Stationary);
			break;
		case "hold":
			Stroke(F(a[1]), F(a[2]), F(a[1]), F(a[2]), Frames(F(a[3])), TouchPhase.Stationary);
			break;
		case "drag":
			Stroke(F(a[1]), F(a[2]), F(a[3]), F(a[4]), Frames(F(a[5])), TouchPhase.Moved);
			break;
		case "key":
			Engine.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1]));
			Engine.Frame();
			break;
		case "button":
			Engine.Button(a[1], true);
			Engine.Run(F(a[2]));
			Engine.Button(a[1], false);
			break;
		case "tilt":
			Engine.Tilt(new Vector3(F(a[1]), F(a[2]), F(a[3])));
			break;
		case "screen":
			Engine.Draws.ForEach(Console.WriteLine);
			break;
		case "prefs":
			foreach (string pref in Engine.Prefs()) {
				Console.WriteLine(pref);
			}
			break;
		default:
			throw new ArgumentException("unknown command");
		}
	}

	private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	private static int Frames(float seconds) { return Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.STEP)); }

	// a touch begun at x1,y1, then n frames in the given phase on the way to x2,y2, where it ends
	private static void Stroke(float x1, float y1, float x2, float y2, int n, TouchPhase phase) {
		Touch(TouchPhase.Began, x1, y1);
		for (int i = 1; i <= n; i++) {
			Touch(phase, x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n);
		}
		Touch(TouchPhase.Ended, x2, y2);
		Engine.Untouch();
	}

	private static void Touch(TouchPhase phase, float x, float y) {
		if (!Engine.Quitted) {
			Engine.Touch(phase, new Vector2(x, Screen.height - y));
			Engine.Frame();
		}
	}
}
