/*
 * Dialog that asks for a ranking user name, validates it, stores it in save data and reports the
 * outcome through caller-supplied OK and cancel actions. OnEnter and OnExit dim and undim the
 * screen behind it. After a rejected name, OnPushNameAlertOKButton hides the alert and releases
 * ButtonLock. The privacy-policy button replaces the menu's header web view with the policy page
 * until that page is closed.
 */
using System;

using UnityEngine;
using System.Text.RegularExpressions;

public class UIRegisterRanking : UIController{

	private System.Action m_PushOKButtonAction;
	private System.Action m_PushCancelButtonAction;

	[SerializeField] private UIInput m_UIInput;

	[SerializeField] private GameObject m_NameAlert;

	// 状態の始まり.
	protected override void OnEnter(){
		if( App.UI == null ){
			return;
		}

		App.UI.DispFade( 0.7f );
	}

	// 状態の終わり.
	protected override void OnExit(){
		if( App.UI == null ){
			return;
		}

		App.UI.DispFade( 0f );
	}

	//=== チェック
	bool CheckInputName(string user_name){
		// A name passes only if it is non-empty, has no surrogate chars and is made only of ASCII
		// letters and digits: "Taro99" passes, while "Taro 99" and "Taro_99" fail.
		if( user_name.Length == 0 ){
			return false;
		}
		for (int i = 0; i < user_name.Length; i++) {
			if( char.IsSurrogate( user_name, i ) ){
				return false;
			}
		}

		if( Regex.Match( user_name, "^[0-9A-Za-z]+$" ).Success == false ){
			return false;
		}

		return true;
	}

	//=== イベント
	// OKボタン
	void OnPushOKButton(){
		OnButtonPush( () => {
			string input = m_UIInput.label.text;
			// On a bad name only the alert is shown. The save, the close and the OK action run
			// only for a valid name.
			if( !CheckInputName( input ) ){
				NGUITools.SetActive( m_NameAlert, true );
				return;
			}

			this.ButtonLock = true;
			// The name is written and saved before the OK action runs, so the action can read the
			// stored name.
			SaveData.SystemSaveData.UserName = input;
			SaveData.Save();	

			this.Close ();
			if (m_PushOKButtonAction != null) {
				m_PushOKButtonAction();
			}
		}
		 );
	}

	// キャンセルボタン
	void OnPushCancelButton(){
		OnButtonPush(() => {
			this.Close ();

			this.ButtonLock = false;
			if (m_PushCancelButtonAction != null) {
				m_PushCancelButtonAction ();
			}
		}
		);
	}

	// アラートのOKボタン
	void OnPushNameAlertOKButton(){
		NGUITools.SetActive( m_NameAlert, false );
		this.ButtonLock = false;
	}

	//=== パブリック関数
	public void SetActionPushOKButton( System.Action action ){
		m_PushOKButtonAction = action;
	}

	public void SetActionPushCancelButton( System.Action action ){
		m_PushCancelButtonAction = action;
	}

	//=== ウェブビュー
	void OnPushPrivacyPlicy(){
		// When offline, only a message box is shown and this dialog stays as it is.
		if( Native.IsConnectedNetwork() == false ){
			Native.ShowMessage( App.UI.GetCommonMessage( Message.Common_msg.RANKING_NETWORK_ERROR_TITLE )
								, App.UI.GetCommonMessage( Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE )
								, App.UI.GetCommonMessage( Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION )
						  );
			return;
		}

		OnButtonPush (() => {
			// The menu header web view is destroyed before the policy page opens and is rebuilt in
			// OnCloseWevbiewPrivacyPlicy. The close button reaches that method by its name string,
			// so renaming the method breaks the way back.
			App.UI.Menu.DestroyWebView();
			App.UI.PrivacyPolicy.Open();
			App.UI.PrivacyPolicy.SetCloseButtonEvent( this.gameObject, "OnCloseWevbiewPrivacyPlicy" );
		});
	}

	void OnCloseWevbiewPrivacyPlicy(){
		App.UI.PrivacyPolicy.Close();
		App.UI.Menu.CreateHeaderWebView();

		this.ButtonLock = false;
	}
}
