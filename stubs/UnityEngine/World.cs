// Stand-in for the engine's player loop and serializer: object registry, activation, messages by name,
// coroutines, end-of-frame Destroy, Instantiate's deep copy and the serialised-field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int frame;

		internal static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); frame = 0;
		}

		internal static List<GameObject> Subtree(GameObject g)
		{
			List<GameObject> r = new List<GameObject>();
			AddSubtree(g.transform, r);
			return r;
		}
		static void AddSubtree(Transform t, List<GameObject> r)
		{
			r.Add(t.gameObject);
			foreach (Transform c in t.m_Children.ToArray()) AddSubtree(c, r);
		}

		// --- activation ---
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			List<GameObject> sub = Subtree(root);
			bool[] was = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) was[i] = sub[i].activeInHierarchy;
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				GameObject g = sub[i];
				if (g.destroyed || g.activeInHierarchy == was[i]) continue;
				if (!was[i])
				{
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed && g.activeInHierarchy) Activate((MonoBehaviour)c);
				}
				else
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb == null || c.destroyed || !mb.m_Awoken) continue;
						if (mb.enabled) Call(mb, "OnDisable");
						StopCoroutines(mb, null);
					}
				}
			}
		}
		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		// --- methods by name ---
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			string key = t.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo fallback = null;
			for (Type b = t; b != null && b != typeof(Object) && found == null; b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == args) { found = m; break; }
					if (fallback == null && n <= 1) fallback = m;
				}
			if (found == null) found = fallback;
			methods[key] = found;
			return found;
		}
		internal static bool Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null || m.GetParameters().Length != 0) return false;
			Invoke(mb, m, null);
			return true;
		}
		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object r;
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": " + e.Message); return; }
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, m.Name);
		}
		internal static void SendMessage(GameObject g, string method, object value, bool hasValue, SendMessageOptions opt)
		{
			int n = 0;
			if (g.activeInHierarchy)
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					MethodInfo m = FindMethod(mb.GetType(), method, hasValue ? 1 : 0);
					if (m == null) continue;
					n++;
					ParameterInfo[] ps = m.GetParameters();
					object arg = value;
					if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
					Invoke(mb, m, ps.Length == 1 ? new object[] { arg } : null);
				}
			if (n == 0 && opt == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { routine = routine, owner = mb, methodName = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			co.lastFrame = frame;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { co.done = true; return; }
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)co.wait).seconds;
		}
		static bool Ready(Coroutine co)
		{
			if (co.lastFrame >= frame) return false;
			if (co.wait is WaitForSeconds) return Time.time >= co.until;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			// Any other yielded value resumes on the next frame's pass, after Update. Unity
			// instead resumes WaitForEndOfFrame at the end of the same frame and
			// WaitForFixedUpdate in the physics step.
			return true;
		}
		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == mb && (name == null || co.methodName == name)) co.done = true;
		}

		// --- the frame ---
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour) r.Add((MonoBehaviour)c);
			return r;
		}
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.m_Awoken && mb.gameObject.activeInHierarchy; }
		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in Live()) if (mb.m_Started && Runs(mb)) Call(mb, name);
		}
		/// <summary>
		/// A frame in this stub runs only Start, Update, coroutines, LateUpdate, OnGUI and due
		/// destroys. Unlike Unity, there is no FixedUpdate or physics step and no rendering.
		/// </summary>
		internal static void Step()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> pending = Live().FindAll(mb => !mb.m_Started && Runs(mb));
				if (pending.Count == 0) break;
				foreach (MonoBehaviour mb in pending)
					if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Call(mb, "Start"); }
			}
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");
			// OnGUI is called once per frame here. Unity calls it at least twice per frame, for a
			// layout event and a repaint event, and again for each input event.
			CallAll("OnGUI");
			for (int pass = 0; pass < 10; pass++)
			{
				List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(p => p.Value <= Time.time);
				foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			}
		}
		internal static void Quit()
		{
			// Unity follows OnApplicationQuit by disabling and destroying every object, which
			// calls OnDisable and OnDestroy. This stub calls only OnApplicationQuit.
			foreach (MonoBehaviour mb in Live()) if (!mb.destroyed && mb.m_Awoken) Call(mb, "OnApplicationQuit");
		}

		// --- destroy ---
		internal static void QueueDestroy(Object o, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(o, at)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject)
			{
				GameObject root = (GameObject)o;
				List<GameObject> sub = Subtree(root);
				foreach (GameObject g in sub)
				{
					if (!g.activeInHierarchy) continue;
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && ((MonoBehaviour)c).enabled) Call((MonoBehaviour)c, "OnDisable");
				}
				foreach (GameObject g in sub)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Call((MonoBehaviour)c, "OnDestroy");
				foreach (GameObject g in sub)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
				Transform p = root.transform.m_Parent;
				if (p != null) p.m_Children.Remove(root.transform);
			}
			else if (o is Component)
			{
				// Destroying a Transform is silently ignored here. Unity also refuses to destroy
				// it, but it logs an error.
				if (o is Transform) return;
				Component c = (Component)o;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken)
				{
					if (mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// --- Instantiate ---
		internal static GameObject Clone(GameObject original) { return Clone(original, new Dictionary<Object, Object>()); }
		internal static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject root = CloneTree(original, null, map);
			root.m_Active = false;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) Serializer.CopyFields(p.Key, p.Value, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			if (original.m_Active) root.SetActive(true);
			return root;
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_Active = src.m_Active; go.layer = src.layer; go.isStatic = src.isStatic;
			if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.m_Children.ToArray()) CloneTree(t.gameObject, go.transform, map);
			return go;
		}
	}

	internal static class Serializer
	{
		static Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> Fields(Type t)
		{
			List<FieldInfo> r;
			if (cache.TryGetValue(t, out r)) return r;
			r = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						r.Add(f);
			cache[t] = r;
			return r;
		}
		internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
		internal static bool IsCustomClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Namespace == "UnityEngine";
			if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
			{
				Type e = ElementType(t);
				return !e.IsArray && !IsList(e) && Serializable(e);
			}
			return IsCustomClass(t);
		}

		// null serialised fields of [Serializable] classes, arrays and lists get an empty instance
		internal static void InitFields(object o, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsCustomClass(t))
				{
					object v = Activator.CreateInstance(t, true);
					InitFields(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
		}
		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object m;
				return map != null && map.TryGetValue((Object)v, out m) ? m : v;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return null;
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (IsList(t))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(Copy(e, map, depth + 1));
				return l;
			}
			object c = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in Fields(t)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
