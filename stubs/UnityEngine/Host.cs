// Stand-in for the native player that drives the engine: EngineHost is the host program's handle on the
// frame loop, input, plugins (AndroidJavaClass targets), UnitySendMessage and output.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> Output = Console.WriteLine;
		public static bool Offline;
		public static bool QuitRequested;
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>();
		internal static Dictionary<string, object> javaClasses = new Dictionary<string, object>();
		static List<string[]> messages = new List<string[]>();
		internal static string resourcesPath = "Resources";

		public static void Print(string s) { Output(s); }

		public static void Reset(string persistentDataPath, string resourcesPath)
		{
			World.Reset();
			javaClasses.Clear(); messages.Clear(); HostMap.Clear();
			Offline = false; QuitRequested = false;
			Application.persistentDataPath = persistentDataPath;
			EngineHost.resourcesPath = resourcesPath;
			PlayerPrefs.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Social.Reset();
			Random.Reset();
		}

		public static void Step()
		{
			World.frame++;
			Time.Advance();
			string[][] due = messages.ToArray();
			messages.Clear();
			foreach (string[] m in due)
			{
				GameObject g = GameObject.Find(m[0]);
				if (g == null) Debug.LogError("UnitySendMessage: object " + m[0] + " not found");
				else g.SendMessage(m[1], m[2]);
			}
			Input.BeginFrame();
			GUI.BeginFrame();
			World.Step();
			Input.EndFrame();
		}

		public static void Quit() { World.Quit(); }

		public static void MouseDown(Vector3 screenPos) { Input.next.Add(new object[] { 0, screenPos }); }
		public static void MouseUp(Vector3 screenPos) { Input.next.Add(new object[] { 1, screenPos }); }
		public static void MouseMove(Vector3 screenPos) { Input.next.Add(new object[] { 3, screenPos }); }
		public static void KeyDown(KeyCode key) { Input.next.Add(new object[] { 2, key }); }
		public static void KeyHeld(KeyCode key) { Input.next.Add(new object[] { 4, key }); }
		public static void PressGui(string caption) { GUI.next.Add(caption); }

		public static void RegisterJavaClass(string className, object plugin) { javaClasses[className] = plugin; }
		public static void UnitySendMessage(string objectName, string method, string arg) { messages.Add(new string[] { objectName, method, arg }); }

		public static void SetField(object target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
