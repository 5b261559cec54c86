// Stand-in for the WebViewObject plugin (a native web view over the game): prints what it is asked to do through
// EngineHost.Print; a page's message reaches the game by `send WebView CallFromJS <msg>` (SendMessage to CallFromJS).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	public void Init(Action<string> cb)
	{
		callback = cb;
		EngineHost.Print("WebView: Init");
	}

	public void LoadURL(string url) { EngineHost.Print("WebView: LoadURL " + url); }

	public void SetVisibility(bool v) { EngineHost.Print("WebView: SetVisibility " + v); }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		EngineHost.Print("WebView: SetMargins " + left + " " + top + " " + right + " " + bottom);
	}

	public void EvaluateJS(string js) { EngineHost.Print("WebView: EvaluateJS " + js); }

	public void CallFromJS(string message)
	{
		if (callback != null) callback(message);
	}

	void OnDestroy() { EngineHost.Print("WebView: closed"); }
}
