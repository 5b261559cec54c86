/*
 * Share panel opened either from the menu or from the result screen, as recorded in ResultMode.
 * Open pops the panel in with a scale tween and sets which share buttons are shown. OnPushClose
 * shrinks the panel and has the tween call Close when it ends. Each share button asks GameControl,
 * by message name, to build the text or info for the current mode, then reads the result back from
 * GameControl and posts it. Google+ sharing signs in first if needed, and the sign-in result comes
 * back through OnSuccessSigninGooglePlus or OnFailedSigninGooglePlus.
 */
using UnityEngine;

//+++++++++++++++++++++++++++++++++++++++++++++++++++++
public class UISNS : UIController {
	/// <summary>
	/// The caller sets this before Open, as the result screen does; nothing in this class resets
	/// it.
	/// </summary>
	private bool m_ResultMode = false;	// リザルトから開いたか

	[SerializeField] private GameObject m_ScaleObject;
	[SerializeField]private GameObject m_TwitterButton;
	[SerializeField]private GameObject m_LineButton;
	[SerializeField]private GameObject m_FacebookButton;
	[SerializeField]private GameObject m_GooglePlusButton;

	void Start(){
		GameControllerBase.FacebookInfo data = App.GameControl.Facebook;
		// Writes the game title and store link into GameControl's Facebook info.
		data.LinkName = App.UI.GetGameMessage( Message.Game_msg.GAME_TITLE );
		data.LinkURL  = App.UI.GetGameMessage( Message.Game_msg.ANDROID_URL );
	}

	// 開く際
	public override void Open(){
		base.Open();
		
		//	Scale視点を初期化
		m_ScaleObject.transform.localScale = new Vector3( 0.1f, 0.1f, 1 );
		// The panel starts at 10% size and grows to full size over 0.3 seconds.
		iTween.ScaleTo( m_ScaleObject, iTween.Hash( "x", 1f, "y", 1f, "time", 0.3f, "islocal", true ) );

		CheckSNSButton();
	}

	// 閉じる際
	public override void Close(){
		ButtonLock = false;

		base.Close();
	}

	// SNSボタンの有効化確認
	void CheckSNSButton(){
		bool isLineInstalled = true;	//端末にアプリが入ってるかどうか
		
		isLineInstalled = Native.checkInstallPackage("jp.naver.line.android");	//LINEの存在チェック

		// The Line button is shown only when that package is installed; the Google+ button is
		// always hidden here.
		NGUITools.SetActive( m_LineButton, Native.checkInstallPackage("jp.naver.line.android") );
		NGUITools.SetActive( m_GooglePlusButton, false );
	}

	// ボタンを押した際
	// 閉じる
	void OnPushClose(){
		// The shrink tween calls "Close" on this object by name when it ends, so Close must keep
		// that name.
		OnButtonPush (() => {
			// 縮小するように閉じる
			iTween.ScaleTo( m_ScaleObject, iTween.Hash( "x", 0.1f, "y", 0.1f, "time", 0.3f, "islocal", true, "oncomplete", "Close", "oncompletetarget", this.gameObject ) );
		}
		);
	}

	// FaceBookを開く
	void OnPushFacebook(){
		Native.SNSTrackPageView("/facebook");
		if( m_ResultMode ){
			// SendMessage runs the handler synchronously, so the Facebook info read below already
			// matches the chosen mode.
			App.GameControl.SendMessage("OnRequestCreateResultFacebookInfo");
		} else {
			App.GameControl.SendMessage("OnRequestCreateFacebookInfo");
		}

		GameControllerBase.FacebookInfo data = App.GameControl.Facebook;
		Native.postFacebook( data.LinkURL, data.LinkName, data.Description, data.PictureURL );
	}


	// ツイッター
	void OnPushTwitter(){
		Native.SNSTrackPageView("/twitter");
		if( m_ResultMode ){
			App.GameControl.SendMessage("OnRequestCreateResultTwitterMessage");
		} else {
			App.GameControl.SendMessage("OnRequestCreateTwitterMessage");
		}

		OnButtonPush (() => {
			App.UI.PostTwitter(App.GameControl.TwitterMessage);
		}
		);

			this.ButtonLock = false;
	}
	
	// ライン
	void OnPushLine(){
		Native.SNSTrackPageView("/line");
		if( m_ResultMode ){
			App.GameControl.SendMessage("OnRequestCreateResultLineMessage");
		} else {
			App.GameControl.SendMessage("OnRequestCreateLineMessage");
		}

		OnButtonPush (() => {
			App.UI.PostLine(App.GameControl.LineMessage);
		}
		);

		this.ButtonLock = false;
	}

	// GooglePlus
	void OnPushGooglePlus(){
		// The Google+ menu gets the same mode, so its share step matches where this panel was
		// opened from.
		App.UI.GooglePlus.ResultMode = m_ResultMode;

		// GooglePlayへのログイン処理
		// ログインしている状態で共有処理に行くと強制終了するため分岐を入れている
		if( !Native.isConnectedGooglePlus()){
			// ログインしていない場合は、ログイン処理を実行する
			Native.signInGooglePlus();
		} else {
			// ログインしている場合は、GooglePlusメニューを表示して共有処理に移る
			if( !m_ResultMode ){
				// メニュー画面表示
				App.UI.GooglePlus.Open();
			} else {
				// 共有処理に移る
				App.UI.GooglePlus.OnPushShare();
			}
		}
	}

	// ログインに失敗した場合の処理。
	// ボタンのロック解除を行う
	void OnFailedSigninGooglePlus(){
		this.ButtonLock = false;
	}

	// ログインに成功した旨を受けた際、ボタンのロック解除処理に加えて、
	// 共有に移るまでの処理。
	void OnSuccessSigninGooglePlus(){
		// This takes the same branch as the signed-in case in OnPushGooglePlus, once sign-in has
		// succeeded.
		this.ButtonLock = false;
		
		if( !m_ResultMode ){
			// メニュー画面表示
			App.UI.GooglePlus.Open();
		} else {
			// 共有処理に移る
			App.UI.GooglePlus.OnPushShare();
		}
	}

	// シスプロ
	public bool ResultMode{
		get{return m_ResultMode;}
		set{m_ResultMode = value;}
	}
}
