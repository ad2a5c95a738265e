/*
 * Runs a game scene in-process and resets it between runs so each run behaves like a fresh launch.
 * Start creates an empty temporary prefs file and writes the given prefs into it. Restart sets
 * every writable static field in the game assembly back to its first-seen value and clears the
 * store's bought flags, then hands the scene and prefs file to Host. Do forwards script commands
 * to Host. The query helpers read what Engine recorded, or look up private fields and components
 * by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using StandIn;
using UnityEngine;

// Runs the game from a scene as the example's start command does, each time as a fresh process would.
static class Play {
	/// <summary>
	/// Holds the static values taken on the first Restart, before any scene has run; each later
	/// Restart writes these same values back.
	/// </summary>
	private static Dictionary<FieldInfo, object> s_statics;

	public static string Prefs { get; private set; }

	// prefs: "key=value" saved before the scene starts
	public static void Start(string scene, params string[] prefs) {
		// A new empty file on each Start, so no prefs carry over from an earlier test; Restart
		// reuses it.
		Prefs = Path.GetTempFileName();
		Restart(scene);
		// "money=100" splits to ["money","100"] and is saved with SetInt; a non-numeric value is
		// saved with SetString. An entry with no '=' throws at kv[1].
		foreach (string[] kv in prefs.Select(p => p.Split('='))) {
			if (int.TryParse(kv[1], out int i)) {
				PlayerPrefs.SetInt(kv[0], i);
			} else {
				PlayerPrefs.SetString(kv[0], kv[1]);
			}
		}
	}

	// a second run with the same prefs file
	public static void Restart(string scene) {
		if (s_statics == null) {
			// Open generic types are skipped because their static fields can't be read without
			// type arguments; const and readonly fields are skipped because they can't be set
			// back.
			s_statics = typeof(GD).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> s in s_statics) {
			s.Key.SetValue(null, s.Value);
		}
		// Clears the bought flags before the scene starts, so no purchase leaks in from an earlier
		// test.
		SetBought(null);
		Host.Start(scene, Prefs);
	}

	public static void Do(params string[] commands) {
		foreach (string c in commands) {
			Host.Run(c);
		}
	}

	public static bool Saw(string line) { return Engine.Printed.Contains(line); }
	public static int Count(string line) { return Engine.Printed.Count(p => p == line); }
	/// <summary>
	/// Draw entries are space-separated with the name second, such as "tex is01 5 5 ...".
	/// </summary>
	public static bool Drawn(string name) { return Engine.Draws.Any(d => d.Split(' ')[1] == name); }
	/// <summary>
	/// Matches a texture or button with that name at exactly x,y; the trailing space keeps x 37
	/// from matching 372.
	/// </summary>
	public static bool Drawn(string name, int x, int y) { return Engine.Draws.Any(d => d.StartsWith("tex " + name + " " + x + " " + y + " ") || d.StartsWith("button " + name + " " + x + " " + y + " ")); }
	public static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o); }
	/// <summary>
	/// jsXOX is found on the "pfXOX" object; every other script is found on the object named after
	/// the current scene.
	/// </summary>
	public static T Script<T>() where T : Component { return GameObject.Find(typeof(T) == typeof(jsXOX) ? "pfXOX" : Engine.Scene).GetComponent<T>(); }

	// marks products as bought in the App Store stand-in (null: none)
	public static void SetBought(string bundle) {
		// Clears every store item and the three consumable bundles, then sets only the one given.
		foreach (StoreItem item in jsScnStore.items) {
			StandIn_SetBought(item.bundle, 0);
		}
		foreach (string b in new[] { jsScnStore.FOOD_BID, jsScnStore.CHILLI_BID, jsScnStore.SANDGLASS_BID }) {
			StandIn_SetBought(b, 0);
		}
		if (bundle != null) {
			StandIn_SetBought(bundle, 1);
		}
	}

	[DllImport("iap")]
	private static extern void StandIn_SetBought(string itemID, int bought);
}
