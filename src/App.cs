/*
 * Static shortcuts that look up the ApplicationManager singleton on every access and return its
 * state machine, UI, game controller, sound or ranking object, plus a helper that builds a web
 * view. Each property returns null when no manager instance exists, so callers that chain straight
 * into a member (as the state classes do) rely on the manager being alive.
 */
using UnityEngine;

using System;

public static class App
{

	public static StateManager<ApplicationManager.STATE, ApplicationManager> State
	{
		get
		{
			ApplicationManager manager = Singleton<ApplicationManager>.GetInstance();
			if (manager == null)
				return null;
			return manager.State;
		}
	}

	public static UIManager UI
	{
		get
		{
			ApplicationManager manager = Singleton<ApplicationManager>.GetInstance();
            if (manager == null)
                return null;
            return manager.UI;
		}
	}

    public static GameController GameControl
    {
        get
        {
            ApplicationManager manager = Singleton<ApplicationManager>.GetInstance();
            if (manager == null)
                return null;
            return manager.GameControl;
        }
    }

	public static SoundManager Sound
	{
		get
		{
			ApplicationManager manager = Singleton<ApplicationManager>.GetInstance();
			if (manager == null)
				return null;
			return manager.Sound;
		}
	}
	
	public static RankingController Ranking
	{
		get
		{
			ApplicationManager manager = Singleton<ApplicationManager>.GetInstance();
			if (manager == null)
				return null;
			return manager.Ranking;
		}
	}

	/// <summary>
	/// Creates a new "WebView" game object on each call, registers one callback for all its events,
	/// starts loading url and sets visibility before injecting scripts; the caller owns the object
	/// and must destroy it.
	/// </summary>
	public static WebViewObject CreateWebView(string url, Action<string> callback, bool visible = false)
	{
		WebViewObject webview = new GameObject("WebView").AddComponent<WebViewObject>();
		if (webview == null)
			return null;

		// イベントコールバックを全部登録
		webview.Init(callback);
		
		// 指定したURLを読ませる
		webview.LoadURL(url);

		// 表示の設定
		webview.SetVisibility(visible);
		
		// Only the macOS editor and player and iOS get the window.Unity bridge here, while the
		// click script below calls Unity.call on every platform.
		switch(Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
				// js 通信を可能にするには大きく２つの作業が必要です。
				// １点目はJS 側でWebViewObjectのインスタンスを取得することです。
				
				// 例：ロード完了時(視聴）にWebViewObjectを取得
				webview.EvaluateJS(
					@"window.addEventListener('load', function() {" +
					@"	window.Unity = {" +
					@"		call:function(msg) {" +
					@"			var iframe = document.createElement('IFRAME');" +
					@"			iframe.setAttribute('src', 'unity:' + msg);" +
					@"			document.documentElement.appendChild(iframe);" +
					@"			iframe.parentNode.removeChild(iframe);" +
					@"			iframe = null;" +
					@"		}"	+
					@"	}}, false);");
				break;
		}
		
		// ロード完了時にブラウザを開く設定
		webview.EvaluateJS(
			@"window.addEventListener('load', function() {"	+	
			@"	window.addEventListener('click', function() {"	+	
			@"		Unity.call('clicked');"	+	
			@"	}, false);}, false);");
		return webview;
	}

}
