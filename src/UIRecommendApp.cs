/*
 * Shows a recommendation list in a web view sized to the screen orientation, and sends link taps
 * out to the device browser. Open builds the list URL from the API base, bundle id, window
 * orientation and market. It creates the web view with OnEvent as its message callback, turns
 * native ads off, and warns when offline without stopping the open. Close destroys that web view
 * and turns ads back on, so Open and Close are meant to be called in pairs. SetCloseButtonEvent
 * lets a caller retarget the close button message.
 */
using System;

using UnityEngine;

using MiniJSON;

public class UIRecommendApp : UIController{
	private WebViewObject m_WebView;
	[SerializeField] private UIButtonMessage m_CloseButtonMessage;

	private string display_name = "portrait";

	public override void Open(){
		string window = "portrait";
		if( App.GameControl.LandscapeMode ){
			window = "landscape";
		}
		m_WebView = App.CreateWebView( Property.ApiUrl + "ads/pickuplist?app=" + Property.BundleIdentifier + "&window=" + window + "&market=" + GameControllerBase.MarketName(), this.OnEvent, true );
		if( m_WebView != null ){
			float percent = 0.2f;
			if( App.GameControl.LandscapeMode ){
				percent = 0.1f;
			}
			// The bottom margin is a fraction of screen width. On a 720-pixel-wide portrait
			// screen, 720 * 0.2 gives 144; landscape uses 0.1, giving 72.
			int bottom = (int)(Screen.width * percent);
			m_WebView.SetMargins(0, 0, 0, bottom);
		}

		Native.enableAds( false );

		if( Native.IsConnectedNetwork() == false ){
			Native.ShowMessage( App.UI.GetCommonMessage( Message.Common_msg.RANKING_NETWORK_ERROR_TITLE )
								, App.UI.GetCommonMessage( Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE )
							   	, App.UI.GetCommonMessage( Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION )
							);
		}

		base.Open();
	}

	// レコメンドURLリンクに飛べないので、端末の標準ブラウザで開く。（ドメイン越えてるから）
	void OnEvent(string message){
		// Any message containing "http" is passed straight to the external browser; other messages
		// are ignored.
		if( message.Contains( "http" ) ){
			Application.OpenURL( message );
		}
	}

	public override void Close(){
		if( m_WebView != null ){
			UnityEngine.Object.Destroy( m_WebView.gameObject );
		}

		// Ads are re-enabled even when no web view was created.
		Native.enableAds( true );
		base.Close();
	}

	public void SetCloseButtonEvent( GameObject target, string func_name ){
		// Without a close button assigned, the call does nothing.
		if( m_CloseButtonMessage == null ){
			return;
		}
		m_CloseButtonMessage.target = target;
		m_CloseButtonMessage.functionName = func_name;
	}
}
