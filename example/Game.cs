// The engine's part for the game: starts the stand-ins, builds the scene (Scene.cs) and runs the commands
// that a player (or a test) types, one a line. Everything it prints goes through EngineHost.Output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
	/// The example's command-line options.
	public class Options
	{
		public string DataDir = "playerdata";
		public string FacebookFile;                 // null: the plugin's own facebook.json
		public List<string> Installed = new List<string>();
		public bool Offline;
		public bool Debug;
		public int? Seed;
		/// Not an option of the program: for tests, called with the built scene before its first frame (after Awake,
		/// before Start), e.g. to set a serialised field the scene leaves at its default.
		public Action<Scene> BeforeFirstFrame;

		public static Options Parse(string[] args)
		{
			Options o = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": o.DataDir = args[++i]; break;
					case "--facebook": o.FacebookFile = args[++i]; break;
					case "--installed": o.Installed.AddRange(args[++i].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)); break;
					case "--offline": o.Offline = true; break;
					case "--debug": o.Debug = true; break;
					case "--seed": o.Seed = int.Parse(args[++i]); break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}
	}

	/// One running game: the stand-ins, the scene and the command interpreter.
	public class Game : IDisposable
	{
		public Stubs.GameServer Server;
		public Stubs.FacebookNative Facebook;
		public Stubs.GooglePlusNative GooglePlus;
		public Stubs.NativePlugin Native;
		public Scene Scene;
		public bool Quit;

		/// Starts the game as the example does: a fresh engine, the server and plugins, the scene and its first frame.
		/// output (optional) receives every line printed; by default EngineHost.Output stays as it is.
		public static Game Start(Options o, Action<string> output = null)
		{
			if (output != null) EngineHost.Output = output;
			string data = Path.GetFullPath(o.DataDir);
			Directory.CreateDirectory(data);
			EngineHost.Reset(data, Path.Combine(AppContext.BaseDirectory, "Resources"));
			EngineHost.Offline = o.Offline;
			if (o.Seed.HasValue) UnityEngine.Random.seed = o.Seed.Value;

			// A development build or a release one: Property's static constructor has applied the release
			// settings; a development build puts the field defaults back.
			Property.release = !o.Debug;
			if (o.Debug)
			{
				Property.SAVE_VERSION = "10011";
				Property.analytics = false;
				Property.debugMax = false;
				Property.debugLog = true;
				Property.auto = true;
			}
			else Property.init();

			Game g = new Game();
			g.Server = new Stubs.GameServer();
			Property.ApiUrl = g.Server.Url;
			EngineHost.HostMap["graph.facebook.com"] = "127.0.0.1:" + g.Server.Port;
			g.Facebook = o.FacebookFile != null ? new Stubs.FacebookNative(o.FacebookFile) : new Stubs.FacebookNative();
			g.GooglePlus = new Stubs.GooglePlusNative();
			g.Native = new Stubs.NativePlugin(o.Installed);
			EngineHost.RegisterJavaClass("jp.brarovik.services.social.FacebookNative", g.Facebook);
			EngineHost.RegisterJavaClass("jp.brarovik.services.social.GooglePlusNative", g.GooglePlus);
			EngineHost.RegisterJavaClass("jp.brarovik.services.Native", g.Native);

			g.Scene = Scene.Build();
			if (o.BeforeFirstFrame != null) o.BeforeFirstFrame(g.Scene);
			EngineHost.Step();
			return g;
		}

		public void Dispose()
		{
			if (Server != null) Server.Dispose();
			Server = null;
		}

		static void Print(string s) { EngineHost.Print(s); }

		/// Runs one command line; false once the game has quit.
		public bool Run(string line)
		{
			List<string> w = Split(line);
			if (w.Count == 0 || w[0].StartsWith("#")) return !Quit;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			try
			{
				switch (w[0])
				{
					case "frames":
						Frames(w.Count > 1 ? int.Parse(w[1]) : 1);
						break;
					case "tap":
						{
							Vector3 p = w.Count > 2 ? new Vector3(ParseFloat(w[1]), ParseFloat(w[2]), 0f) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
							EngineHost.MouseDown(p);
							Frames(1);
							EngineHost.MouseUp(p);
							Frames(1);
							break;
						}
					case "key":
						EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
						Frames(1);
						break;
					case "click":
						{
							GameObject go = Need(Unquote(rest));
							if (go.GetComponent<UIButtonMessage>() == null) Print("example: " + Unquote(rest) + " is not a button");
							else if (!go.activeInHierarchy) Print("example: " + Unquote(rest) + " is not shown");
							else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
							break;
						}
					case "send":
						Send(w);
						break;
					case "gui":
						EngineHost.PressGui(Unquote(rest));
						Frames(1);
						break;
					case "dump":
						Print(Dump(rest.Length > 0 ? Unquote(rest) : null).TrimEnd('\n'));
						break;
					case "quit":
						EngineHost.Quit();
						Quit = true;
						break;
					default:
						Print("example: unknown command " + w[0] + " (frames N, tap [X Y], key NAME, click PATH, send PATH METHOD [ARG], gui CAPTION, dump [PATH], quit)");
						break;
				}
			}
			catch (Exception e)
			{
				Print("example: " + line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
			}
			return !Quit;
		}

		/// Runs n frames, stopping when the game asks to quit.
		public void Frames(int n)
		{
			for (int i = 0; i < n && !Quit; i++)
			{
				EngineHost.Step();
				if (EngineHost.QuitRequested) { EngineHost.Quit(); Quit = true; }
			}
		}

		static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// send PATH METHOD [ARG]: PATH may be quoted; unquoted, the longest run of words naming an object is taken.
		void Send(List<string> w)
		{
			GameObject go = null;
			int next = 0;
			for (int n = w.Count - 1; n >= 1 && go == null; n--)
			{
				go = Find(Unquote(string.Join(" ", w.GetRange(1, n))));
				next = n + 1;
			}
			if (go == null || next >= w.Count) throw new ArgumentException("usage: send PATH METHOD [ARG]");
			string method = w[next];
			if (next + 1 >= w.Count) { go.SendMessage(method); return; }
			// \b (backspace), \n, \t and \\ in the argument stand for those characters.
			string arg = Unquote(string.Join(" ", w.GetRange(next + 1, w.Count - next - 1)))
				.Replace("\\\\", "\0").Replace("\\b", "\b").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\0", "\\");
			go.SendMessage(method, ArgumentFor(go, method, arg));
		}

		// The argument as the receiving method takes it (int, float, bool, an object's path, or the string).
		object ArgumentFor(GameObject go, string method, string arg)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
					if (m == null) continue;
					Type p = m.GetParameters()[0].ParameterType;
					if (p == typeof(GameObject)) return Find(arg);
					if (p == typeof(string) || p == typeof(object)) return arg;
					return System.Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
				}
			}
			return arg;
		}

		// ---- objects by path ----

		/// Every root object: the scene's (also inactive ones) and the live ones made since.
		public List<GameObject> Roots()
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in Scene.Roots) if (g) r.Add(g);
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				GameObject g = (GameObject)o;
				if (g.transform.parent == null && !r.Contains(g)) r.Add(g);
			}
			return r;
		}

		/// The object at "Root/child/..." (inactive ones too), or null.
		public GameObject Find(string path)
		{
			path = path.Trim('/');
			foreach (GameObject root in Roots())
			{
				if (path == root.name) return root;
				if (!path.StartsWith(root.name + "/")) continue;
				Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		GameObject Need(string path)
		{
			GameObject go = Find(path);
			if (go == null) throw new ArgumentException("no object " + path);
			return go;
		}

		// ---- the screen as text ----

		/// The active objects under path (all roots when null), indented, with their texts and sprites.
		/// Runs of siblings that look the same are shown once with their count.
		public string Dump(string path)
		{
			StringBuilder sb = new StringBuilder();
			if (path == null) { foreach (GameObject g in Roots()) if (g.activeInHierarchy) Dump(g, 0, sb); }
			else Dump(Need(path), 0, sb);
			return sb.ToString();
		}

		static void Dump(GameObject go, int depth, StringBuilder sb)
		{
			sb.Append(new string(' ', depth * 2)).Append(go.name).Append(Describe(go)).Append('\n');
			string prev = null, prevShape = null;
			int count = 0;
			foreach (Transform c in go.transform)
			{
				if (!c.gameObject.activeInHierarchy || Digit(c) != null) continue;
				StringBuilder one = new StringBuilder();
				Dump(c.gameObject, depth + 1, one);
				string s = one.ToString();
				int indent = depth * 2 + 2;
				string shape = System.Text.RegularExpressions.Regex.Replace(c.name, "[0-9]", "") + s.Substring(indent + c.name.Length);
				if (prev != null && shape == prevShape) { count++; continue; }
				Flush(sb, prev, count);
				prev = s;
				prevShape = shape;
				count = 1;
			}
			Flush(sb, prev, count);
		}

		static void Flush(StringBuilder sb, string text, int count)
		{
			if (text == null) return;
			if (count == 1) { sb.Append(text); return; }
			int nl = text.IndexOf('\n');
			sb.Append(text.Substring(0, nl)).Append("  (x" + count + ")").Append(text.Substring(nl));
		}

		static string Describe(GameObject go)
		{
			StringBuilder d = new StringBuilder();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is UILabel) d.Append(" \"" + ((UILabel)c).text + "\"");
				else if (c is TextMesh) d.Append(" \"" + ((TextMesh)c).text + "\"");
				else if (c is exSpriteFont) d.Append(" \"" + ((exSpriteFont)c).text + "\"");
				else if (c is UISprite) d.Append(" <" + ((UISprite)c).spriteName + ">");
				else if (c is exSprite)
				{
					exSprite s = (exSprite)c;
					d.Append(" <" + s.spriteName + (s.vFlipped ? " flipped" : "") + ">");
				}
				else if (c is UIButtonMessage && !string.IsNullOrEmpty(((UIButtonMessage)c).functionName)) d.Append(" [" + ((UIButtonMessage)c).functionName + "]");
				else if (c is AudioSource)
				{
					AudioSource a = (AudioSource)c;
					if (a.clip != null) d.Append(" (" + a.clip.name + (a.isPlaying ? " playing" : "") + ")");
					if (a.lastOneShot != null) d.Append(" (" + a.oneShotCount + " effects, last " + a.lastOneShot.name + ")");
				}
				else if (c is WebViewObject) d.Append(" (web view)");
				else if (c is Camera)
				{
					float z = go.transform.eulerAngles.z;
					d.Append(string.Format(CultureInfo.InvariantCulture, " (camera size {0:0.0}, turned {1:0}°)", ((Camera)c).orthographicSize, z > 180f ? z - 360f : z));
				}
				else if (c is EX2D_FacebookPhoto && !string.IsNullOrEmpty(((EX2D_FacebookPhoto)c).UID))
				{
					Texture t = null;
					Renderer r = go.GetComponent<Renderer>();
					FieldInfo f = typeof(Renderer).GetField("m_Material", BindingFlags.Instance | BindingFlags.NonPublic);
					Material m = r != null && f != null ? f.GetValue(r) as Material : null;
					if (m != null) t = m.mainTexture;
					d.Append(" (photo " + ((EX2D_FacebookPhoto)c).UID + (t != null ? " " + t.width + "x" + t.height : "") + ")");
				}
			}
			// Number sprites laid right to left (distance, speed, best record) read as one number.
			List<Transform> digits = new List<Transform>();
			foreach (Transform c in go.transform) if (c.gameObject.activeInHierarchy && Digit(c) != null) digits.Add(c);
			if (digits.Count > 0) d.Append(" = " + string.Concat(digits.OrderBy(t => t.localPosition.x).Select(Digit)));
			if (go.GetComponent<exSpriteAnimation>() != null)
			{
				Vector3 p = go.transform.position;
				d.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00})", p.x, p.y));
			}
			return d.ToString();
		}

		static string Digit(Transform t)
		{
			exSprite s = t.GetComponent<exSprite>();
			if (s == null || t.childCount > 0) return null;
			string n = s.spriteName.Replace("g_figure_", "");
			return n.Length == 1 && char.IsDigit(n[0]) ? n : null;
		}

		// ---- words ----

		static string Unquote(string s)
		{
			s = s.Trim();
			return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
		}

		// Words split at spaces; a "quoted run" stays one word (with its quotes).
		static List<string> Split(string line)
		{
			List<string> r = new List<string>();
			StringBuilder cur = new StringBuilder();
			bool q = false;
			foreach (char ch in line.Trim())
			{
				if (ch == '"') q = !q;
				if (ch == ' ' && !q) { if (cur.Length > 0) r.Add(cur.ToString()); cur.Clear(); }
				else cur.Append(ch);
			}
			if (cur.Length > 0) r.Add(cur.ToString());
			return r;
		}
	}
}
