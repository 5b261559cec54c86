using UnityEngine;

/// <summary>
/// The phone's side of the game. Dialogs, package checks, page views, the ads banner and the
/// process kill go to the Java plugin; the rest is answered here or by the game's services.
/// </summary>
public static class Native
{
	private const string NATIVE_CLASS = "jp.brarovik.services.Native";

	private const string STORE_URL = "market://details?id=";

	private static AndroidJavaClass Plugin
	{
		get
		{
			return new AndroidJavaClass(NATIVE_CLASS);
		}
	}

	public static bool IsConnectedNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// レビューページへ
	public static void goReview()
	{
		Application.OpenURL(STORE_URL + Property.BundleIdentifier);
	}

	public static void applicationQuit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Its close comes back as GameController.OnFinishNativeAlertDialog.
	/// </summary>
	public static void ShowMessage(string title, string message, string button)
	{
		Plugin.CallStatic("ShowMessage", title, message, button);
	}

	public static bool checkInstallPackage(string package)
	{
		return Plugin.CallStatic<bool>("checkInstallPackage", package);
	}

	public static void TrackPageView(string page)
	{
		// Page views are sent only where analytics is on (release builds).
		if (!Property.analytics)
		{
			return;
		}
		Plugin.CallStatic("TrackPageView", page);
	}

	public static void SNSTrackPageView(string page)
	{
		Plugin.CallStatic("SNSTrackPageView", page);
	}

	public static void enableAds(bool enable)
	{
		Plugin.CallStatic("enableAds", enable);
	}

	public static void ProcessKillCommit()
	{
		Plugin.CallStatic("ProcessKillCommit");
	}

	public static void postFacebook(string link_url, string link_name, string description, string picture_url)
	{
		Singleton<FacebookService>.GetInstance().PostToWall(link_url, link_name, description, picture_url);
	}

	public static bool isConnectedGooglePlus()
	{
		return Singleton<GooglePlayGameService>.GetInstance().IsSignedIn();
	}

	/// <summary>
	/// Once signed in, the SNS menu goes on to share, as if it had been signed in already.
	/// </summary>
	public static void signInGooglePlus()
	{
		GooglePlayGameService service = Singleton<GooglePlayGameService>.GetInstance();
		service.delegateSignInSucceeded = () => App.UI.SNSMenu.SendMessage("OnSuccessSigninGooglePlus");
		service.Login();
	}
}
