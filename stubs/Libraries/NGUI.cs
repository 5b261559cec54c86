// Stand-in for NGUI (the UI library): the widgets, button message, grid, anchor, draggable panel, input, scale tween
// and NGUITools helpers that the game touches, as plain MonoBehaviours holding their state; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
}

public class UITexture : MonoBehaviour
{
	public Material material;
}

public class UIPanel : MonoBehaviour
{
	// Clipping rectangle: centre x, y and size z, w.
	public Vector4 clipRange;
}

public class UIScrollBar : MonoBehaviour
{
	public float scrollValue;
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Nothing is measured here (no widget bounds): the bars keep the values the game gives them.
	public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIDragPanelContents : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	// What the player typed is the label's text.
	public UILabel label;

	/// Typed characters: appended to the label's text; "\b" removes the last character.
	public void OnInput(string input)
	{
		foreach (char c in input)
		{
			if (c == '\b') { if (label.text.Length > 0) label.text = label.text.Substring(0, label.text.Length - 1); }
			else label.text += c;
		}
	}
}

/// Holds the offset from its screen side as a fraction of the screen; nothing is laid out on a screen here, so the
/// object keeps the position the scene gives it.
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

/// Sends functionName to target (its own object when none) with the button's GameObject as the argument, on the
/// event chosen by trigger. A tap is the OnClick message: the host's `click PATH` sends "OnClick" to the button.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	public void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// Lays out its active children in cells, in one row (Horizontal) or one column (Vertical).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	public void Reposition()
	{
		System.Collections.Generic.List<Transform> list = new System.Collections.Generic.List<Transform>();
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) list.Add(t);
		for (int i = 0; i < list.Count; i++)
		{
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
		}
	}
}

/// Scales its object from `from` to `to` over duration seconds while enabled: once, looping, or back and forth.
public class TweenScale : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1f;
	public Style style = Style.Once;

	float factor;
	float direction = 1f;

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (style == Style.Loop && factor > 1f) factor -= 1f;
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = factor > 1f ? 2f - factor : -factor;
			direction = -direction;
		}
		else if (style == Style.Once && (factor >= 1f || factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			enabled = false;
		}
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public static class NGUITools
{
	/// Activates or deactivates the object; activating one whose children are all inactive activates them too
	/// (NGUI's bridge between the old per-object and the new nested active state).
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		if (t.childCount == 0) return;
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) return;
		foreach (Transform c in t) SetActive(c.gameObject, true);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		foreach (Transform c in go.transform) SetActive(c.gameObject, state);
	}

	/// A copy of prefab under parent, at its origin with unit scale, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
