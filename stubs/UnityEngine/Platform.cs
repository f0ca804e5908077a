// Stand-in for the engine's platform services: Input (state the host sets each frame), Screen,
// Camera, Application, PlayerPrefs (a file in the data folder), Debug (standard error), scenes,
// the splash screen, and the data folder that GAME_DATA_DIR names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	/// <summary>
	/// The host sets the pointer and keys before each frame; Runtime clears the one-frame parts. As
	/// on a touch screen, a held pointer is also touch 0 (until the frame it is released in ends).
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static bool s_Down, s_Up, s_Held;

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }

		/// <summary>Host: a key pressed this frame.</summary>
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }
		/// <summary>Host: the pointer goes down this frame at the given screen position.</summary>
		public static void PointerDown(Vector2 pos) { s_Down = true; s_Held = true; PointerMove(pos); }
		/// <summary>Host: the held pointer moves.</summary>
		public static void PointerMove(Vector2 pos)
		{
			mousePosition = pos;
			if (s_Held || s_Up) touches = new[] { new Touch { fingerId = 0, position = pos } };
		}
		/// <summary>Host: the pointer is released this frame.</summary>
		public static void PointerUp(Vector2 pos) { s_Up = true; s_Held = false; PointerMove(pos); }

		internal static void ResetFrame()
		{
			s_KeysDown.Clear();
			s_Down = false;
			if (s_Up) touches = new Touch[0];
			s_Up = false;
		}
	}

	public static class Screen
	{
		public static int width { get { return 540; } }
		public static int height { get { return 960; } }
	}

	/// <summary>
	/// A plain orthographic camera: the centre of its viewport rect (a fraction of the screen) looks
	/// at the camera's position, and orthographicSize world units span half the viewport's height.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 480f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				var go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / (rect.height * Screen.height);
			float cx = (rect.x + rect.width / 2f) * Screen.width, cy = (rect.y + rect.height / 2f) * Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - cx) * unit, c.y + (p.y - cy) * unit, c.z + p.z);
		}
	}

	/// <summary>The languages the game tells apart, with the engine's numbers.</summary>
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.game";

		/// <summary>From LANG, as a device reports its language: ja, zh_CN, zh_TW, en, ...</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
				if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
				if (lang.StartsWith("zh_tw") || lang.StartsWith("zh_hk") || lang.StartsWith("zh-tw") || lang.StartsWith("zh_hant")) return SystemLanguage.ChineseTraditional;
				if (lang.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
				if (lang.StartsWith("en") || lang.Length == 0 || lang.StartsWith("c.") || lang == "c" || lang == "posix") return SystemLanguage.English;
				return SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) { Runtime.Print("url " + url); }

		/// <summary>The data folder: GAME_DATA_DIR, default data/ under the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				dir = Path.GetFullPath(dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
	}

	/// <summary>Int and float settings kept in prefs.txt in the data folder, one "type key value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = new Dictionary<string, object>();
					s_LoadedFrom = path;
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							string[] p = line.Split('\t');
							if (p.Length < 3) continue;
							string key = Uri.UnescapeDataString(p[1]);
							if (p[0] == "i") s_Values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
							else s_Values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
						}
					}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => (p.Value is int ? "i\t" : "f\t") + Uri.EscapeDataString(p.Key) + "\t"
				+ (p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : ((int)p.Value).ToString(CultureInfo.InvariantCulture))));
		}
	}

	/// <summary>Logs go to standard error, so that standard output stays the player's view.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}

	public enum FilterMode { Point, Bilinear }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { Runtime.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = Runtime.s_SceneName }; }
	}
}

namespace UnityEngine.Rendering
{
	public static class SplashScreen
	{
		public static bool isFinished { get { return true; } }
	}
}
