// Stand-in for iTween (tweening library): each tween is an iTween component on its object, run frame by frame in
// Update (game time). Moves, rotations and scales ease from the values found when the tween starts (after its delay)
// to the targets in the Hash; callbacks (onstart, onupdate, oncomplete) given by name are sent with SendMessage to
// their ...target (the tweened object by default) with their ...params, or called when given as delegates.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo }
	public enum LoopType { none, pingPong }

	enum Kind { Move, MoveBy, Rotate, RotateBy, Scale, Value, Shake }

	Kind kind;
	Hashtable args;
	float time = 1f, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	bool isLocal, started, done, reverse;
	Vector3 from, to, shake;
	float fromValue, toValue;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	/// Ends every tween on the object at once: each takes its end values and sends its oncomplete (looping ones
	/// stop at the end of their current pass, without oncomplete).
	public static void Complete(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		if (args.Contains("time")) t.time = ToFloat(args["time"]);
		if (args.Contains("delay")) t.delay = ToFloat(args["delay"]);
		if (args.Contains("easetype")) t.ease = (EaseType)args["easetype"];
		if (args.Contains("looptype")) t.loop = (LoopType)args["looptype"];
		if (args.Contains("islocal")) t.isLocal = (bool)args["islocal"];
		if (kind == Kind.RotateBy || kind == Kind.MoveBy || kind == Kind.Scale) t.isLocal = true;
	}

	static float ToFloat(object o) { return Convert.ToSingle(o); }

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) Begin();
		float p = time > 0f ? (elapsed - delay) / time : 1f;
		if (p < 1f)
		{
			Apply(reverse ? 1f - p : p);
			return;
		}
		if (loop == LoopType.none) { Finish(); return; }
		Apply(reverse ? 0f : 1f);
		reverse = !reverse;   // pingPong, the only looping type
		elapsed = delay;
	}

	/// Takes the start values now, ends other running tweens of the same sort on the object, sends onstart.
	void Begin()
	{
		started = true;
		if (kind != Kind.Value)
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.started && !other.done && Family(other.kind) == Family(kind)) other.End();
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				from = isLocal ? tr.localPosition : tr.position;
				to = Axes(from, "position");
				break;
			case Kind.MoveBy:
				from = tr.localPosition;
				to = from + Axes(Vector3.zero, "amount");
				break;
			case Kind.Rotate:
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				to = Axes(from, "rotation");
				// The short way round to each angle.
				to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
				break;
			case Kind.RotateBy:
				from = tr.localEulerAngles;
				to = from + Axes(Vector3.zero, "amount");
				break;
			case Kind.Scale:
				from = tr.localScale;
				to = Axes(from, "scale");
				break;
			case Kind.Shake:
				from = isLocal ? tr.localPosition : tr.position;
				shake = Axes(Vector3.zero, "amount");
				break;
			case Kind.Value:
				fromValue = ToFloat(args["from"]);
				toValue = ToFloat(args["to"]);
				break;
		}
		Call("onstart");
	}

	static float Turn(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

	static Kind Family(Kind k) { return k == Kind.MoveBy ? Kind.Move : k == Kind.RotateBy ? Kind.Rotate : k; }

	/// The Vector3 under `whole` if given, else `basis` with the x, y, z given replacing its axes.
	Vector3 Axes(Vector3 basis, string whole)
	{
		if (args.Contains(whole))
		{
			object v = args[whole];
			if (v is Transform) return ((Transform)v).position;
			return (Vector3)v;
		}
		if (args.Contains("x")) basis.x = ToFloat(args["x"]);
		if (args.Contains("y")) basis.y = ToFloat(args["y"]);
		if (args.Contains("z")) basis.z = ToFloat(args["z"]);
		return basis;
	}

	void Apply(float p)
	{
		float e = Ease(p);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				Vector3 pos = from + (to - from) * e;
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case Kind.Rotate:
			case Kind.RotateBy:
				Vector3 rot = from + (to - from) * e;
				if (isLocal) tr.localEulerAngles = rot; else tr.eulerAngles = rot;
				break;
			case Kind.Scale:
				tr.localScale = from + (to - from) * e;
				break;
			case Kind.Shake:
				// A random offset within the amount, shrinking to none; the last frame puts the object back.
				float k = 1f - p;
				Vector3 sp = from + new Vector3(UnityEngine.Random.Range(-shake.x, shake.x) * k, UnityEngine.Random.Range(-shake.y, shake.y) * k, UnityEngine.Random.Range(-shake.z, shake.z) * k);
				if (p >= 1f) sp = from;
				if (isLocal) tr.localPosition = sp; else tr.position = sp;
				break;
			case Kind.Value:
				float v = fromValue + (toValue - fromValue) * e;
				object cb = args["onupdate"];
				if (cb is Action<float>) ((Action<float>)cb)(v);
				else if (cb is string) CallbackTarget("onupdate").SendMessage((string)cb, v, SendMessageOptions.DontRequireReceiver);
				return;
		}
		Call("onupdate");
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return 1f - (1f - p) * (1f - p);
			case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EaseType.easeOutExpo: return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
			default: return p;
		}
	}

	GameObject CallbackTarget(string name)
	{
		GameObject t = args[name + "target"] as GameObject;
		return t != null ? t : gameObject;
	}

	void Call(string name)
	{
		object cb = args[name];
		if (cb == null) return;
		object param = args[name + "params"];
		if (cb is Delegate)
		{
			Delegate d = (Delegate)cb;
			d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? new object[0] : new object[] { param });
		}
		else if (param != null) CallbackTarget(name).SendMessage((string)cb, param, SendMessageOptions.DontRequireReceiver);
		else CallbackTarget(name).SendMessage((string)cb, SendMessageOptions.DontRequireReceiver);
	}

	void Finish()
	{
		if (done) return;
		if (!started) Begin();
		Apply(loop == LoopType.none || !reverse ? 1f : 0f);
		End();
		if (loop == LoopType.none) Call("oncomplete");
	}

	void End()
	{
		done = true;
		Destroy(this);
	}
}
