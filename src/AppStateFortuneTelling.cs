/*
 * Application state that shows the fortune page in a visible web view inset from the screen edges,
 * next to the fortune-telling panel, and destroys the view on exit.
 */
using UnityEngine;

public class AppStateFortuneTelling : State<ApplicationManager>
{
	private WebViewObject m_WebView;

	public WebViewObject WebView
	{
		get
		{
			return m_WebView;
		}

		set
		{
			m_WebView = value;
		}
	}


	public override void OnEnter()
	{
		string window = "portrait";
        if (App.GameControl.LandscapeMode)
        {
			window = "landscape";
        }

		m_WebView = App.CreateWebView(Property.ApiUrl + "ads/fortune?app=" + Property.BundleIdentifier + "&window=" + window + "&market=" + GameControllerBase.MarketName(), OnEvent, true);

		if (m_WebView != null)
		{
			// Insets are 15% of the height and 10% of the width, truncated: on a 1080×1920 screen,
			// 288 top and bottom and 108 at each side.
			int top = (int)(Screen.height * 0.15f);
			int bottom = (int)(Screen.height * 0.15f);
			int left = (int)(Screen.width * 0.1f);
			int right = (int)(Screen.width * 0.1f);
			m_WebView.SetMargins(left, top, right, bottom);
		}

		App.UI.FortuneTelling.Open();
	}

	public override void OnExit()
	{
		if (m_WebView != null)
		{
			Destroy(m_WebView.gameObject);
		}

		App.UI.FortuneTelling.Close();
	}

	private void OnEvent(string message)
	{
		// Only messages containing "http" are opened externally, so the "clicked" message is
		// ignored.
		if (message.Contains("http"))
		{
			Application.OpenURL(message);
		}
	}
}
