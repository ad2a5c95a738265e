// Stand-in for the Unity engine's frame loop, scenes, input, GUI and services (UnityEngine), with its own small
// driver API (StandIn.Engine) for the host: register scene builders, start a scene, run frames, feed input,
// read the draws. Unity can't be had here; this is plain, with the members the game calls and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using UnityEngine;

namespace StandIn {
	public static class Engine {
		public const float STEP = 1 / 30f;

		private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		private static readonly HashSet<Component> s_awoken = new HashSet<Component>();
		private static readonly HashSet<Component> s_started = new HashSet<Component>();
		private static readonly List<KeyValuePair<UnityEngine.Object, float>> s_destroys = new List<KeyValuePair<UnityEngine.Object, float>>();
		private static string s_loadRequest;
		internal static AsyncOperation s_loading;
		internal static Vector2 s_touchStart;
		internal static bool s_tapTaken;

		// what the game prints as it happens: scene, sound, url, leaderboard, quit
		public static readonly List<string> Printed = new List<string>();
		public static Action<string> OnPrint;
		// the last frame's draws: "tex NAME x y w h" or "button NAME x y w h", in 960x640 units, origin top-left
		public static readonly List<string> Draws = new List<string>();
		public static string Scene { get; private set; }
		public static bool Quitted { get; internal set; }

		public static void Register(string scene, Action build) { s_builders[scene] = build; }

		// starts afresh in a scene, with PlayerPrefs kept in prefsFile (none: in memory only)
		public static void Start(string scene, string prefsFile) {
			foreach (GameObject go in s_objects.ToArray()) {
				DestroyNow(go);
			}
			s_awoken.Clear();
			s_started.Clear();
			s_destroys.Clear();
			s_loadRequest = null;
			Printed.Clear();
			Draws.Clear();
			Quitted = false;
			Time.s_time = 0;
			Time.s_frame = 0;
			UnityEngine.Random.s_rand = new System.Random(1);
			AudioListener.volume = 1;
			Input.s_touches = new Touch[0];
			Input.s_keys.Clear();
			Input.s_buttons.Clear();
			Input.acceleration = Vector3.zero;
			Social.s_boards.Clear();
			PlayerPrefs.Open(prefsFile);
			Load(scene);
		}

		public static void Run(float seconds) {
			for (int i = Mathf.RoundToInt(seconds / STEP); i > 0 && !Quitted; i--) {
				Frame();
			}
		}

		public static void Frame() {
			Time.s_time += STEP;
			Time.s_frame++;
			Draws.Clear();
			s_tapTaken = false;

			// Awake and Start run here, at the start of the first frame after a component is
			// added, whereas Unity calls Awake as the component is created.
			List<MonoBehaviour> live = Live().ToList();
			foreach (MonoBehaviour b in live) {
				if (IsLive(b) && s_awoken.Add(b)) {
					Call(b, "Awake", null);
				}
			}
			foreach (MonoBehaviour b in live) {
				if (IsLive(b) && s_started.Add(b)) {
					Call(b, "Start", null);
				}
			}
			// FixedUpdate runs exactly once a frame, before Update, whereas Unity runs it on its
			// own fixed clock, zero or more times a frame.
			foreach (string message in new[] { "FixedUpdate", "Update", "LateUpdate", "OnGUI" }) {
				foreach (MonoBehaviour b in live) {
					if (IsLive(b)) {
						Call(b, message, null);
					}
				}
			}

			foreach (KeyValuePair<UnityEngine.Object, float> d in s_destroys.Where(d => d.Value <= Time.time).ToList()) {
				s_destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.s_keys.Clear();

			if (s_loadRequest != null) {
				string scene = s_loadRequest;
				s_loadRequest = null;
				foreach (GameObject go in s_objects.Where(go => !go.transform.root.gameObject.m_keepOnLoad).ToList()) {
					DestroyNow(go);
				}
				Load(scene);
			}
		}

		private static void Load(string scene) {
			if (!s_builders.ContainsKey(scene)) {
				throw new ArgumentException("no scene named " + scene);
			}
			Scene = scene;
			Time.s_levelLoaded = Time.s_time;
			Print("scene " + scene);
			s_builders[scene]();
			if (s_loading != null) {
				s_loading.isDone = true;
				s_loading = null;
			}
		}

		internal static void RequestLoad(string scene) {
			if (!s_builders.ContainsKey(scene)) {
				throw new ArgumentException("no scene named " + scene);
			}
			s_loadRequest = scene;
		}

		private static IEnumerable<MonoBehaviour> Live() { return s_components.OfType<MonoBehaviour>().Where(IsLive); }
		private static bool IsLive(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		// a message by name, public or not, with 0 or 1 parameter
		internal static void Call(Component c, string name, object value) {
			Type type = c.GetType();
			if (!s_methods.TryGetValue((type, name), out MethodInfo method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				s_methods[(type, name)] = method;
			}
			if (method == null) {
				return;
			}
			try {
				method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void ScheduleDestroy(UnityEngine.Object obj, float time) { s_destroys.Add(new KeyValuePair<UnityEngine.Object, float>(obj, time)); }

		internal static void KeepOnLoad(UnityEngine.Object obj) {
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.m_keepOnLoad = true;
		}

		private static void DestroyNow(UnityEngine.Object obj) {
			if (obj == null) {
				return;
			}
			obj.m_destroyed = true;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.m_children.ToArray()) {
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.m_components) {
					c.m_destroyed = true;
					s_components.Remove(c);
				}
				s_objects.Remove(go);
				go.transform.parent = null;
			}
			else if (obj is Component c) {
				c.gameObject.m_components.Remove(c);
				s_components.Remove(c);
			}
		}

		internal static void Print(string line) {
			Printed.Add(line);
			if (OnPrint != null) {
				OnPrint(line);
			}
		}

		internal static void Draw(string kind, string name, Rect r) {
			Draws.Add(kind + " " + (string.IsNullOrEmpty(name) ? "-" : name) + " " + Mathf.RoundToInt(r.x) + " " + Mathf.RoundToInt(r.y) + " " + Mathf.RoundToInt(r.width) + " " + Mathf.RoundToInt(r.height));
		}

		// input for the next frames, in Unity's screen pixels (origin bottom-left)
		public static void Touch(TouchPhase phase, Vector2 position) {
			Vector2 delta = Input.s_touches.Length > 0 && phase != TouchPhase.Began ? position - Input.s_touches[0].position : new Vector2(0, 0);
			if (phase == TouchPhase.Began) {
				s_touchStart = position;
			}
			Input.s_touches = new[] { new Touch { position = position, deltaPosition = delta, phase = phase } };
		}

		public static void Untouch() { Input.s_touches = new Touch[0]; }
		public static void KeyDown(KeyCode key) { Input.s_keys.Add(key); }
		public static void Button(string name, bool held) { if (held) Input.s_buttons.Add(name); else Input.s_buttons.Remove(name); }
		public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static IEnumerable<string> Prefs() { return PlayerPrefs.s_values.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "=" + kv.Value); }
	}
}

namespace UnityEngine {
	public enum RuntimePlatform { IPhonePlayer }
	public enum SystemLanguage { Chinese, English }
	public enum ThreadPriority { Low }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape }

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Time {
		internal static float s_time, s_levelLoaded;
		internal static int s_frame;
		public static float time { get { return s_time; } }
		/// <summary>
		/// Every frame lasts exactly 1/30 s here; Unity's deltaTime is the measured time of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return StandIn.Engine.STEP; } }
		public static int frameCount { get { return s_frame; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoaded; } }
	}

	public static class Screen {
		/// <summary>
		/// The screen is always 960 by 640 here, unlike Unity, which gives the device's resolution.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout;
	}

	public struct Touch {
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		internal static Touch[] s_touches = new Touch[0];
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> s_buttons = new HashSet<string>();
		public static Vector3 acceleration { get; internal set; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
	}

	public class AsyncOperation {
		public bool isDone { get; internal set; }
	}

	public static class Application {
		static Application() {
			// the iOS plugin's "__Internal" functions are the App Store stand-in library
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
				name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libiap.so")) : IntPtr.Zero;
		}

		/// <summary>
		/// These are always iPhone and English here, whatever the machine, whereas Unity reports
		/// the running platform and the system language.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static ThreadPriority backgroundLoadingPriority;

		public static void LoadLevel(string name) { StandIn.Engine.RequestLoad(name); }

		public static AsyncOperation LoadLevelAsync(string levelName) {
			StandIn.Engine.RequestLoad(levelName);
			return StandIn.Engine.s_loading = new AsyncOperation();
		}

		/// <summary>
		/// Only prints the url here, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { StandIn.Engine.Print("url " + url); }

		/// <summary>
		/// Prints and sets Quitted so the host stops running frames, whereas Unity closes the
		/// application.
		/// </summary>
		public static void Quit() {
			StandIn.Engine.Print("quit");
			StandIn.Engine.Quitted = true;
		}
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
	}

	// every draw is recorded; a button is clicked by a tap begun and released inside it, the first drawn there takes it;
	// a group clips: a draw wholly outside it is not recorded, and a tap outside it clicks nothing
	public static class GUI {
		private static readonly Stack<Rect> s_groups = new Stack<Rect>();
		public static Color color = Color.white;

		private static Rect Abs(Rect r) {
			if (s_groups.Count > 0) {
				r.x += s_groups.Peek().x;
				r.y += s_groups.Peek().y;
			}
			return r;
		}

		// records a draw unless it lies wholly outside a group; false when it does
		private static bool Draw(string kind, Texture image, Rect r) {
			if (!s_groups.All(g => r.x < g.x + g.width && g.x < r.x + r.width && r.y < g.y + g.height && g.y < r.y + r.height)) {
				return false;
			}
			StandIn.Engine.Draw(kind, image == null ? null : image.name, r);
			return true;
		}

		// a point inside the button and inside its groups
		private static bool Hit(Rect r, Vector2 p) { return r.Contains(p) && s_groups.All(g => g.Contains(p)); }

		public static void BeginGroup(Rect position) { s_groups.Push(Abs(position)); }
		public static void EndGroup() { s_groups.Pop(); }

		/// <summary>
		/// texCoords is ignored and the whole rect is recorded, whereas Unity draws only that part
		/// of the texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { Draw("tex", image, Abs(position)); }

		private static Vector2 GuiPos(Vector2 screen) { return new Vector2(screen.x, Screen.height - screen.y); }

		/// <summary>
		/// text is ignored and only the normal background is named, whereas Unity draws the label
		/// and switches styles while the button is pressed.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			Rect r = Abs(position);
			if (!Draw("button", style.normal.background, r)) {
				return false;
			}
			if (StandIn.Engine.s_tapTaken || Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Ended) {
				return false;
			}
			if (!Hit(r, GuiPos(Input.GetTouch(0).position)) || !Hit(r, GuiPos(StandIn.Engine.s_touchStart))) {
				return false;
			}
			StandIn.Engine.s_tapTaken = true;
			return true;
		}

		public static bool RepeatButton(Rect position, string text, GUIStyle style) {
			Rect r = Abs(position);
			return Draw("button", style.normal.background, r) && Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Hit(r, GuiPos(Input.GetTouch(0).position));
		}
	}

	// text resources from the copied Resources folder; missing art is a blank placeholder, one object per path
	public static class Resources {
		private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance) {
			string key = systemTypeInstance.Name + ":" + path;
			if (s_loaded.TryGetValue(key, out Object obj)) {
				return obj;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(TextAsset)) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				obj = File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
			}
			else if (typeof(Texture).IsAssignableFrom(systemTypeInstance)) {
				// Any texture path gives a blank texture here, whether the art exists or not,
				// whereas Unity gives null for a path with no asset.
				obj = new Texture2D { name = name };
			}
			else if (systemTypeInstance == typeof(AudioClip)) {
				obj = new AudioClip { name = name };
			}
			else if (systemTypeInstance == typeof(GameObject)) {
				obj = new GameObject(name, false);
			}
			return s_loaded[key] = obj;
		}
	}

	public static class PlayerPrefs {
		internal static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
		private static string s_file;

		internal static void Open(string file) {
			s_file = file;
			s_values.Clear();
			if (file != null && File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) {
						s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				}
			}
		}

		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value.ToString(); }
		public static void SetString(string key, string value) { s_values[key] = value ?? string.Empty; }

		/// <summary>
		/// Without a prefs file, Save does nothing and values last only until the next Start,
		/// whereas Unity writes them to persistent storage.
		/// </summary>
		public static void Save() {
			if (s_file != null) {
				File.WriteAllLines(s_file, s_values.Select(kv => kv.Key + "\t" + kv.Value));
			}
		}
	}

	// Game Center stand-in: keeps each board's best score
	public static class Social {
		internal static readonly Dictionary<string, long> s_boards = new Dictionary<string, long>();

		/// <summary>
		/// The callback runs at once with success here, whereas Unity calls it once Game Center
		/// answers, with false on failure.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback) {
			s_boards[board] = s_boards.ContainsKey(board) ? Math.Max(s_boards[board], score) : score;
			StandIn.Engine.Print("leaderboard " + board + " " + score);
			callback(true);
		}

		public static void ShowLeaderboardUI() {
			foreach (KeyValuePair<string, long> board in s_boards) {
				StandIn.Engine.Print("board " + board.Key + " " + board.Value);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public enum TimeScope { AllTime }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public class GameCenterPlatform {
		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) {
			Social.s_boards.TryGetValue(leaderboardID, out long best);
			StandIn.Engine.Print("board " + leaderboardID + " " + best);
		}
	}
}
