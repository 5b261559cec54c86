/*
 * Calls static methods of a native Android Java class to sign in to Google Play games, show
 * achievements and unlock them. Init creates the class handle and logs in when a per-save-version
 * flag records an earlier sign-in, and the sign-in callbacks set or clear that flag. Showing
 * achievements while signed out starts a login and stores itself as a one-shot action that runs on
 * the next successful sign-in.
 */
using UnityEngine;
using System;

public class GooglePlayGameService : Singleton<GooglePlayGameService> {

	private static AndroidJavaClass native = null;

	private static bool connected = false;

	public Action delegateSignInSucceeded;

	protected override void Init ()
	{
		native = null;

		native = new AndroidJavaClass("jp.brarovik.services.social.GooglePlusNative");
		if(PlayerPrefs.GetInt(Property.SaveVersion() + "GP_LOGINED", 0)==1){
			Login();
		}

		this.delegateSignInSucceeded = null;
	}

	public void ShowAchievements()
	{
		if(native == null) return;

		if(IsSignedIn() == false)
		{
			Login();
			this.delegateSignInSucceeded = ShowAchievements;
			return;
		}

		native.CallStatic("showAchievements");
	}

	public void UnlockAchievement(string achieve_id, float persentage=100.0f){
		if(IsSignedIn() == false)
		{
			return;
		}

		if(native == null) return;
		native.CallStatic("unlockAchievement", achieve_id);

		// プレイヤーの初取得時のみバーチャルページビューを送信する
		if(PlayerPrefs.GetInt(Property.SaveVersion() + "GP_UNLOCKED_" + achieve_id, 0) == 0){
			// A page view is tracked only the first time a given achievement id is unlocked under
			// this save version, while the unlock call itself is made every time.
			Native.TrackPageView("/Achieve/" + achieve_id);
		}
		PlayerPrefs.SetInt(Property.SaveVersion() + "GP_UNLOCKED_" + achieve_id, 1);
	}

	public void Login(){
		if(native == null) return;
		native.CallStatic("login");
	}

	public bool IsSignedIn()
	{
		if(native == null) return false;
		return native.CallStatic<bool>("isSignedIn");
	}

	public void OnSignInSucceeded() {

		if(delegateSignInSucceeded != null)
		{
			delegateSignInSucceeded();
			delegateSignInSucceeded = null;
		}

		connected = true;

		// 次回以降認証済みになるのでそのオート認証もさせておく
		PlayerPrefs.SetInt( Property.SaveVersion() + "GP_LOGINED", 1);
		Native.TrackPageView("/GP IN");
	}

	public void OnSignInFailed() {
		connected = false;

		// 次回以降認証されないようにする。
		PlayerPrefs.SetInt(Property.SaveVersion() + "GP_LOGINED", 0);
	}

	public void OnSignOut() {

	}

}
