/*
 * Result screen shown after a play, in one of two layouts. The int-rank overload of
 * SetScoreAndRank shows a star panel; the string-rank overload shows a rank title panel with the
 * best distance. Awake wires button messages and looks up labels, panels and sprites by child
 * path. Both score setters submit ranking data when a user name is stored. The title, stage select
 * and retry buttons may first offer name registration, then continue with the base fade flow.
 * Closing the screen destroys it and reports achievements for four stored counters, and outside
 * release builds OnGUI adds a debug row for stepping through honor titles.
 */
using System;
using UnityEngine;

public class UIResultClear : UIRetryMenuBase{
	private const int MAX_STAR_NUM = 3;	//最大星数

	/// <summary>
	/// Index into honorList.Param for the debug title preview; it wraps at both ends.
	/// </summary>
	private int m_debugHonor = 0;

	// UIに割り当てるラベル
	private UILabel m_ScoreLabel;
	private UILabel m_BestScoreLabel;
	private GameObject m_PanelStar;
	private GameObject m_PanelRank;
	private UILabel m_RankLabel;
	[SerializeField] private UISprite m_HighScoreSprite;

	// ボタン情報
	private ButtonCallbackInfo[] m_ButtonInfo = {
		new ButtonCallbackInfo( @"Panel Background/Button SNS", "OnPushSNS" ),
		new ButtonCallbackInfo( @"Panel Star/Button StageSelect Icon", "OnPushStageSelect" ),
		new ButtonCallbackInfo( @"Panel Star/Button Retry Icon", "OnPushRetry" ),
		new ButtonCallbackInfo( @"Panel Star/Button Next Icon", "OnPushNext" ),
		new ButtonCallbackInfo( @"Panel Rank/Button Title", "OnPushReturnTitle" ),
		new ButtonCallbackInfo( @"Panel Rank/Button Retry", "OnPushRetry" ),
	};
	
	/// <summary>
	/// Slots 0, 1 and 2 hold the left, centre and right blank-star sprites looked up in Awake.
	/// </summary>
	private UISprite[] m_BlankStarSprite = new UISprite[MAX_STAR_NUM];
	private UISprite[] m_StarSprite = new UISprite[MAX_STAR_NUM];


	void Awake(){
		Transform parent = transform;

		// ボタンイベント追加
		for (int i = 0; i < m_ButtonInfo.GetLength(0); i++) {
			// Paths are relative to this object, and any path or button component that cannot be
			// found is skipped, so a renamed child silently loses its handler. Retry is wired from
			// both panels to the same method.
			AttachEventToButtonMessage( ref m_ButtonInfo[i] );
		}

		// ラベル設定
		Transform t = parent.FindChild( "Panel Rank" );
		// Missing children leave their fields null. SetScoreAndRank needs the score label found
		// here, and its string overload also needs the rank and best-score labels.
		if (t != null) {
			m_PanelRank = t.gameObject;
			if( m_PanelRank != null ){
				t = m_PanelRank.transform.FindChild( "Label Rank" );
				if (t != null) {
					m_RankLabel = t.gameObject.GetComponent<UILabel>();
				}
			}
		}

		t = parent.FindChild( "Panel Middle/Label Score" );
		if (t != null) {
			m_ScoreLabel = t.gameObject.GetComponent<UILabel>();
		}
		
		t = parent.FindChild( "Panel Middle/Label BestScore" );
		if (t != null) {
			m_BestScoreLabel = t.gameObject.GetComponent<UILabel>();
		}
		
		// Returns null if the panel or the child is missing, or if the child has no UISprite.
		Func<Transform, string, UISprite> findSprite = (panel, obj_name) => {
			if (panel == null) {
				return null;
			}
			Transform child = panel.FindChild(obj_name);
			if (child == null) {
				return null;
			}
			return child.gameObject.GetComponent<UISprite>();
		};

		// 星ゲット用スプライト
		t = parent.FindChild( "Panel Star" );
		if (t != null){
			m_PanelStar = t.gameObject;

			m_BlankStarSprite[0] = findSprite(t, "Left Sprite (icon_nostar)");
			m_BlankStarSprite[1] = findSprite(t, "Center Sprite (icon_nostar)");
			m_BlankStarSprite[2] = findSprite(t, "Right Sprite (icon_nostar)");
		}

		// LINE有効化無効化
		t = transform.FindChild( "Panel Rank/Button Line");
		if( t != null ){
			// The Line button is active only when that package is installed on the device.
			NGUITools.SetActive( t.gameObject, Native.checkInstallPackage("jp.naver.line.android") );
		}
	}

	// DEBUG：ランクの確認
	void OnGUI(){
		if( Property.release ){
			return;
		}

		// Buttons scale from a 960x480 layout, so on a 1920x960 screen each is 128x128.
		float scale_x = Screen.width/960f;
		float scale_y = Screen.height/480f;
		
		if(GUI.Button( new Rect(0, 0, (64*scale_x), (64*scale_y)), "-" )) {
			m_debugHonor--;
			// Stepping below 0 wraps to the last title; the second button wraps past the end back
			// to 0.
			if( m_debugHonor < 0 ){
				m_debugHonor = App.GameControl.honorList.Param.Length - 1;
			}
			setDebugHonor();
		}

		if(GUI.Button( new Rect( 320 * scale_x, 0, (64*scale_x), (64*scale_y) ), "-" )) {
			m_debugHonor++;
			if( m_debugHonor >= App.GameControl.honorList.Param.Length ){
				m_debugHonor = 0;
			}
			setDebugHonor();
		}

		GUI.Button( new Rect(64 * scale_x, 0, (256*scale_x), (64*scale_y)), App.GameControl.honorList.Param[m_debugHonor].MessageKey );
	}

	void setDebugHonor(){
		if (m_RankLabel != null) {
			HonorList.InnerClass honor_data = App.GameControl.honorList.Param[m_debugHonor];
			// Enum.Parse throws if MessageKey names no Game_msg member.
			m_RankLabel.text = App.UI.GetGameMessage( (Message.Game_msg)Enum.Parse( typeof(Message.Game_msg), honor_data.MessageKey ) );

		}
	}

	// SNSボタン
	void OnPushSNS(){
		App.UI.SNSMenu.ResultMode = true;
		App.UI.SNSMenu.Open();
	}

	// OnPushRetryの代わり
	void OnPushNext(){
		// This uses the same fade sequence as retry but with next-stage messages. The lock is
		// released once the fade out finishes, and this screen is not closed here.
		OnButtonPush (() => {
			App.GameControl.SendMessage ("OnRequestNextStageFadeStart");
			App.UI.FadeOut ( () => {
				App.GameControl.SendMessage ("OnCompleteNextStageFadeOut");
				App.UI.FadeIn( () => {
					App.GameControl.SendMessage ("OnCompleteNextStageFadeIn");
				}
				);
				this.ButtonLock = false;
			}
			);
		}
		);
	}

	// 一度きりなので
	public override void Close(){
		base.Close();
		// Destroy takes effect at the end of the frame, so the achievement checks below still run.
		Destroy( this.gameObject );

		// とりあえずClose時に実績チェックをまとめて行う感じで・・・？
		int my_dist = PlayerPrefs.GetInt( "myRecord", 0 );
		// Each check returns the achievement ids earned by its counter, and every id is unlocked
		// at 100. The same pattern repeats for distance, stair count, friend falls and total
		// plays.
		int[] achieve = Singleton<AchievementChecker>.Instance.CheckDistance( my_dist );
		if ( achieve != null && achieve.Length > 0 ){
			foreach(int i in achieve){
				AchievementList.InnerClass param = Singleton<AchievementChecker>.Instance.AchieveParam.GetParam( i );
				Singleton<GooglePlayGameService>.Instance.UnlockAchievement( param.NativeIDKey, 100f );
			}
			achieve = null;
		}
		
		//	階段数
		int step = PlayerPrefs.GetInt( "DownStepNum", 0 );
		achieve = Singleton<AchievementChecker>.Instance.CheckStaircaseCount( step );
		if ( achieve != null && achieve.Length > 0 ){
			foreach(int i in achieve){
				AchievementList.InnerClass param = Singleton<AchievementChecker>.Instance.AchieveParam.GetParam( i );
				Singleton<GooglePlayGameService>.Instance.UnlockAchievement( param.NativeIDKey, 100f );
			}
			achieve = null;
		}
		
		//	とも落ち走
		int fall_friend = Singleton<GameManager>.GetInstance().totalFriendRecordClearNum;
		achieve = Singleton<AchievementChecker>.Instance.CheckFallFriendCount( fall_friend );
		if ( achieve != null && achieve.Length > 0 ){
			foreach(int i in achieve){
				AchievementList.InnerClass param = Singleton<AchievementChecker>.Instance.AchieveParam.GetParam( i );
				Singleton<GooglePlayGameService>.Instance.UnlockAchievement( param.NativeIDKey, 100f );
			}
			achieve = null;
		}
		
		
		//	総プレイ回数
		int total_play = PlayerPrefs.GetInt( "TotalPlayNum", 0 );
		achieve = Singleton<AchievementChecker>.Instance.CheckTotalPlayCount( total_play );
		if ( achieve != null && achieve.Length > 0 ){
			foreach(int i in achieve){
				AchievementList.InnerClass param = Singleton<AchievementChecker>.Instance.AchieveParam.GetParam( i );
				Singleton<GooglePlayGameService>.Instance.UnlockAchievement( param.NativeIDKey, 100f );
			}
			achieve = null;
		}
	}

	// スコアとランク,ハイスコア報告
	public void SetScoreAndRank( string score, int rank, bool isHighScore = false ) {
		// 星評価表示
		NGUITools.SetActive( m_PanelRank, false );
		NGUITools.SetActive( m_PanelStar, true );

		// スコアオブジェクト設定
		m_ScoreLabel.text = score;

		// Ranking data is built and sent only when a name is stored. SendMessage runs the
		// GameControl handler synchronously, so CurrentRankingPoint has already been updated when
		// it is compared with ERROR_SCORE.
		if (!string.IsNullOrEmpty(SaveData.SystemSaveData.UserName)) {
			App.GameControl.SendMessage("OnRequestCreateRankingData");

			// RankingControllerがOnRequestCreateRankingDataでのエラー判定ができなかった場合の考慮
			if (SaveData.SystemSaveData.CurrentRankingPoint != RankingController.ERROR_SCORE){
				App.Ranking.sendData();

			}
		}

		if (m_HighScoreSprite != null){
			// The high-score sprite follows isHighScore in both overloads; without the sprite this
			// step is skipped.
			NGUITools.SetActive( m_HighScoreSprite.gameObject, isHighScore );
		}
	}

	public void SetScoreAndRank( string score, string rank, bool isHighScore = false ) {
		// 称号表示
		NGUITools.SetActive( m_PanelRank, true );
		NGUITools.SetActive( m_PanelStar, false );
		
		// スコアオブジェクト設定
		m_ScoreLabel.text = score;
		
		m_RankLabel.text = rank;
		
		int my_dist = PlayerPrefs.GetInt( "myRecord", 0 );
		// A stored record of 0 shows nothing; a record of 120 shows "BEST : 120 m".
		m_BestScoreLabel.text = my_dist > 0 ? "BEST : " + my_dist.ToString() + " m" : string.Empty;

		if (!string.IsNullOrEmpty(SaveData.SystemSaveData.UserName)) {
			App.GameControl.SendMessage("OnRequestCreateRankingSendData");

			// RankingControllerがOnRequestCreateRankingDataでのエラー判定ができなかった場合の考慮
			if (SaveData.SystemSaveData.CurrentRankingPoint != RankingController.ERROR_SCORE){
				App.Ranking.sendData();

			}
		}

		if (m_HighScoreSprite != null){
			NGUITools.SetActive( m_HighScoreSprite.gameObject, isHighScore );
		}
	}


	//オーバーライド
	protected override void OnPushReturnTitle(){
		// When the registration dialog opens, OK stores the name, submits ranking data and then
		// resumes the base title flow. Cancel re-enters this method, which now skips the dialog
		// because RegisterFlag is already set.
		if ( ShouldOpenRegisterRanking() ){
			App.UI.RegisterRanking.SetActionPushOKButton( delegate(){
				OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", () => base.OnPushReturnTitle() );
			});
			App.UI.RegisterRanking.SetActionPushCancelButton( OnPushReturnTitle );
			return;
		}
		base.OnPushReturnTitle ();
	}

	protected override void OnPushStageSelect(){
		if ( ShouldOpenRegisterRanking() ){
			App.UI.RegisterRanking.SetActionPushOKButton( delegate(){
				OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", () => base.OnPushStageSelect() );
			});
			App.UI.RegisterRanking.SetActionPushCancelButton( OnPushStageSelect );
			return;
		}
		base.OnPushStageSelect ();
	}
	
	protected override void OnPushRetry(){
		if ( ShouldOpenRegisterRanking() ){
			App.UI.RegisterRanking.SetActionPushOKButton( delegate(){
				OnPushRegisterUserNameOK("OnRequestCreateRankingSendData", () => base.OnPushRetry() );
			});
			App.UI.RegisterRanking.SetActionPushCancelButton( OnPushRetry );
			return;
		}
		base.OnPushRetry ();
	}

	/// <summary>
	/// func_name is sent to GameControl before the ranking check. action runs whether or not the
	/// data was sent.
	/// </summary>
	private void OnPushRegisterUserNameOK(string func_name, System.Action action){
		App.GameControl.SendMessage(func_name);
		
		// RankingControllerがOnRequestCreateRankingDataでのエラー判定ができなかった場合の考慮
		if (SaveData.SystemSaveData.CurrentRankingPoint != RankingController.ERROR_SCORE){
			App.Ranking.sendData();

		}
		
		action();
	}

	private bool ShouldOpenRegisterRanking(){
		// RegisterFlag is set before the name check, so the dialog opens at most once while the
		// flag stays set, even if no name was entered. The method returns true only when it opened
		// the dialog, and in that case it also releases this screen's button lock.
		if( SaveData.SystemSaveData.RegisterFlag ){
			return false;
		}
		SaveData.SystemSaveData.RegisterFlag = true;

		if (!string.IsNullOrEmpty(SaveData.SystemSaveData.UserName)) {
			return false;
		}

		App.UI.RegisterRanking.Open();

		ButtonLock = false;
		return true;
	}
}
