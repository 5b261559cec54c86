// Stand-in for UnityEngine's services: Time, Debug, Input, Screen, Application, PlayerPrefs, Resources,
// GUI, Gizmos and AndroidJavaClass (calls into plugin stand-ins registered with EngineHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; }
		/// <summary>
		/// Each step here advances a fixed sixtieth of a second times timeScale; Unity measures the
		/// real time between frames.
		/// </summary>
		internal static void Advance()
		{
			deltaTime = 1f / 60 * timeScale;
			time += deltaTime;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Print("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Print("Error: " + message); }
		public static void LogException(Exception e) { EngineHost.Print("Exception: " + e); }
	}

	public enum KeyCode { Escape = 27, A = 97 }
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static List<object[]> next = new List<object[]>();
		static bool down, up, held;
		static Vector3 pos;
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
		internal static void Reset() { next.Clear(); down = up = held = false; pos = Vector3.zero; keysDown.Clear(); keysHeld.Clear(); }
		internal static void BeginFrame()
		{
			foreach (object[] e in next)
			{
				int kind = (int)e[0];
				if (kind == 0) { down = held = true; pos = (Vector3)e[1]; }
				else if (kind == 1) { up = true; held = false; pos = (Vector3)e[1]; }
				else if (kind == 3) { if (held) pos = (Vector3)e[1]; }
				else if (kind == 2) { keysDown.Add((KeyCode)e[1]); keysHeld.Add((KeyCode)e[1]); }
				else keysHeld.Add((KeyCode)e[1]);
			}
			next.Clear();
		}
		internal static void EndFrame() { down = up = false; keysDown.Clear(); keysHeld.Clear(); }

		public static Vector3 mousePosition { get { return pos; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		/// <summary>
		/// An unknown key name gives false here, where Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name)
		{
			KeyCode k;
			return Enum.TryParse(name, true, out k) && GetKey(k);
		}
		/// <summary>
		/// No touches are ever reported in this stub and GetTouch always throws; Unity reports the
		/// device's real touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new IndexOutOfRangeException("Index out of bounds."); }
	}

	/// <summary>
	/// The screen size is fixed at 480 by 800 here; Unity reports the real display size.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; }
		/// <summary>
		/// The platform is always Android in this stub, whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static void OpenURL(string url) { EngineHost.Print("OpenURL: " + url); }
		public static void Quit() { EngineHost.Print("Application.Quit"); EngineHost.QuitRequested = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.json"); } }
		internal static void Reset() { prefs = null; }
		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return prefs;
			}
		}
		/// <summary>
		/// Every set writes the whole file at once here; Unity keeps changes in memory until Save
		/// is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { Prefs[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def)
		{
			JsonElement e;
			int v;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : def;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def)
		{
			JsonElement e;
			return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def;
		}
	}

	public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// Assets come from loose files under the resources folder here: ScriptableObjects are
		/// filled from .json, textures from .png, and any .wav, .ogg or .mp3 gives an empty clip.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string b = Path.Combine(EngineHost.resourcesPath, path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(b + ".json"))
			{
				ScriptableObject o = ScriptableObject.CreateInstance(type);
				using (JsonDocument d = JsonDocument.Parse(File.ReadAllText(b + ".json"), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					Json.Fill(o, d.RootElement);
				o.name = Path.GetFileName(path);
				return o;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(b + ".png"))
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(File.ReadAllBytes(b + ".png"));
				t.name = Path.GetFileName(path);
				return t;
			}
			if (type == typeof(AudioClip))
				foreach (string ext in new[] { ".wav", ".ogg", ".mp3" })
					if (File.Exists(b + ext)) return new AudioClip { name = Path.GetFileName(path) };
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// fills an object's serialised fields from JSON by field name
	internal static class Json
	{
		internal static void Fill(object o, JsonElement e)
		{
			foreach (FieldInfo f in Serializer.Fields(o.GetType()))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(o, Value(v, f.FieldType));
			}
		}
		static object Value(JsonElement v, Type t)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt32() != 0 : v.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
			if (t.IsArray || Serializer.IsList(t))
			{
				Type et = Serializer.ElementType(t);
				List<object> items = new List<object>();
				foreach (JsonElement x in v.EnumerateArray()) items.Add(Value(x, et));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (object x in items) l.Add(x);
				return l;
			}
			if (typeof(Object).IsAssignableFrom(t)) return null;
			object r = Activator.CreateInstance(t, true);
			Serializer.InitFields(r, 1);
			Fill(r, v);
			return r;
		}
	}

	public static class GUI
	{
		internal static List<string> next = new List<string>();
		static List<string> pressed = new List<string>();
		internal static void Reset() { next.Clear(); pressed.Clear(); }
		internal static void BeginFrame() { pressed = new List<string>(next); next.Clear(); }
		public static bool Button(Rect r, string caption)
		{
			Vector3 m = Input.mousePosition;
			float y = Screen.height - m.y;
			return pressed.Remove(caption) || (Input.GetMouseButtonUp(0) && m.x >= r.x && m.x < r.x + r.width && y >= r.y && y < r.y + r.height);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class AndroidJavaException : Exception { public AndroidJavaException(string m) : base(m) { } }

	public class AndroidJavaClass : IDisposable
	{
		readonly object plugin;
		public AndroidJavaClass(string className)
		{
			if (!EngineHost.javaClasses.TryGetValue(className, out plugin))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
		public void CallStatic(string method, params object[] args) { Call(method, args); }
		public T CallStatic<T>(string method, params object[] args)
		{
			object r = Call(method, args);
			return r == null ? default(T) : r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T));
		}
		object Call(string method, object[] args)
		{
			args = args ?? new object[0];
			foreach (MethodInfo m in plugin.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public))
				if (m.Name == method && m.GetParameters().Length == args.Length)
				{
					try { return m.Invoke(m.IsStatic ? null : plugin, args); }
					catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.ToString()); }
				}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + method + " with " + args.Length + " arguments");
		}
		public void Dispose() { }
	}
}
