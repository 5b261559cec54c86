/*
 * Base for end-of-play menus: it binds named child buttons to handler methods and supplies the
 * return-to-title, stage-select and retry flows. Each flow runs inside OnButtonPush and sends a
 * request message to GameControl. It then fades out, sends a completion message, fades back in,
 * closes the menu and releases ButtonLock. Subclasses override the flows to add steps before
 * calling these.
 */
using UnityEngine;

public class UIRetryMenuBase : UIController{
	/// <summary>
	/// Pairs a child path under this menu with the name of the handler the button should message.
	/// </summary>
	protected struct ButtonCallbackInfo{
		// ボタンイベントの割当情報
		private string m_ObjectName;	// オブジェクトの名前
		private string m_FunctionName;	// コールする関数名
		public ButtonCallbackInfo( string obj_name, string func_name ){
			m_ObjectName = obj_name;
			m_FunctionName = func_name;
		}
		public string Object_Name{
			get{ return m_ObjectName; }
		}
		public string Function_Name{
			get{ return m_FunctionName; }
		}
	}

	/*
	 * ボタンイベントの割当
	 */
	protected void AttachEventToButtonMessage( ref ButtonCallbackInfo info ){
		AttachEventToButtonMessage( info.Object_Name, info.Function_Name );
	}
	protected void AttachEventToButtonMessage( string button_name, string event_func_name ){
		// The path is looked up under this transform, and the UIButtonMessage found there is
		// pointed at this object. A missing child or component is ignored.
		Transform t = transform.FindChild( button_name );
		if (t == null) {
			return;
		}
		UIButtonMessage button_message = t.gameObject.GetComponent<UIButtonMessage>();
		if (button_message == null) {
			return;
		}
		button_message.target = (this.gameObject);
		button_message.functionName = event_func_name;
	}

	// タイトルへ戻るボタン
	protected virtual void OnPushReturnTitle(){
		OnButtonPush (() => {
				App.GameControl.SendMessage ("OnRequestTitleFadeStart");
				App.UI.FadeOut ( () => {
					App.GameControl.SendMessage ("OnCompleteTitleFadeOut");
					// The state switches to MENU while the screen is faded out, before the fade in
					// starts.
					App.State.Change (ApplicationManager.STATE.MENU);
					App.UI.FadeIn ();

					this.Close ();
					this.ButtonLock = false;
				}
				);
			}
			);
	}

	// ステージセレクトへ戻るボタン
	protected virtual void OnPushStageSelect(){
		OnButtonPush (() => {
				App.GameControl.SendMessage ("OnRequestStageSelectFadeStart");
				App.UI.FadeOut ( () => {
					App.GameControl.SendMessage ("OnCompleteStageSelectFadeOut");
					App.UI.FadeIn ();

					this.Close ();
					this.ButtonLock = false;
				}
				);
			}
			);
	}

	// リトライ
	protected virtual void OnPushRetry(){
		OnButtonPush (() => {
				App.GameControl.SendMessage ("OnRequestRetryFadeStart");
				App.UI.FadeOut ( () => {
					App.GameControl.SendMessage ("OnCompleteRetryFadeOut");
					// Retry also reports the end of the fade in, but the menu closes and unlocks
					// without waiting for it.
					App.UI.FadeIn( () => {
						App.GameControl.SendMessage ("OnCompleteRetryFadeIn");
					}
					);

					this.Close ();
					this.ButtonLock = false;
				}
				);
			}
			);
	}
}
