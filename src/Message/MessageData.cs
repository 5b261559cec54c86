using UnityEngine;

namespace Message
{
	/// <summary>
	/// Keys for common screen and ranking text; entries are indexed by enum order, so add only
	/// before MAX_NUM.
	/// </summary>
	public enum Common_msg
	{
		GAMESTART,									//	スタート画面のタイトルメッセージ
		STAGECLEAR,									//	ステージクリアメッセージ
		RECOMMENDAPP,								//	レコメンドアプリバナーメッセージ
		HOWTO_TITLE,								//	遊び方タイトル
		MENU,										//	メニュー
		RETRY,										//	リトライ
		STAGESELECT,								//	ステージセレクト
		TO_TITLE,									//	タイトル
		RANKING_RANK,								//	順位
		RANKING_TOPRANK,							//	1位
		RANKING_WEEKLY,								//	週間ランキング
		BUTTONRANKING_REQ_TEXT,						//	ランキングボタンのタイトルのテキスト
		UI_RANKPOINT,								//	ランキングポイント表記
		RANKING_USER_NAME_ERROR_TITLE,				//	ユーザーネーム否認タイトル.
		RANKING_USER_NAME_ERROR_MESSAGE,			//	ユーザーネーム否認メッセージ.
		RANKING_USER_NAME_ERROR_BUTTONCAPTION,		//	ユーザーネーム否認ボタン名.
		RANKING_NETWORK_ERROR_TITLE,				//	サーバーエラータイトル.
		RANKING_NETWORK_ERROR_MESSAGE,				//	サーバーエラーメッセージ.
		RANKING,									//	ランキング.
		BEST_SCORE,									//	ベストスコア.
		RANK,										//	順位.
		PEOPLE,										//	位
		NAME,										//	なまえ.
		BUTTON_OK,									//	決定ボタン.
		BUTTON_CANCEL,								//	キャンセルボタン.
		REGISTER_RANKING_CAPTION,					//	カンストショット達成！！！.
		REGISTER_RANKING_INPUT_NAME,				//	キミの挑戦者名を入力してね.
		REGISTER_RANKING_DESCRIPTION_1,				//	この挑戦者名を全世界で紹介されます.
		/// <summary>
		/// Kept in the list even though the text is unused, so later indices do not shift.
		/// </summary>
		REGISTER_RANKING_DESCRIPTION_2,				//	続行する場合はメールアドレス確認をしないこと(この文章は使用しない).
		ALERT_RANKING_NAME,							//	入力されていません.
		/// <summary>
		/// The _LANDSCAPE keys repeat earlier keys and hold text for landscape layouts.
		/// </summary>
		REGISTER_RANKING_INPUT_NAME_LANDSCAPE,		//	キミの挑戦者名を入力してね.
		REGISTER_RANKING_DESCRIPTION_1_LANDSCAPE,	//	この挑戦者名を全世界で紹介されます.
		ALERT_RANKING_NAME_LANDSCAPE,				//	アラート(半角文字ではなくアルファベットでお願いします).
		RANKING_OUT_OF_RANK,						//	ランク外メッセージ.
		WEBVIEW_BACK,								//	ウェブビューに表示するに戻るボタンのメッセージ.
		SNS_BUTTON,									//	SNSボタンのメッセージ.
		PRIVACY_POLICY,								//	プライバシーポリシーボタンのメッセージ.
		/// <summary>
		/// A line break looked up like other text, for joining messages.
		/// </summary>
		LINE_FEED,									//	改行
		
		FB_LOGIN,									//	FB	接続ボタン.
		FB_CONNECTING,								//	FB	接続中.

		FB_RANKING,									//	FB	ランキング.
		HONOR,										//	歴代名誉.

		ACHIEVEMENT_TITLE,							//	ゲームセンター送信時画面に出るエラーの題名
		ACHIEVEMENT_BUTTONCAPTION,					//	ゲームセンター送信時画面に出るエラーのボタンのテキスト
		ACHIEVEMENT_MESSAGE,						//	ゲームセンター送信時画面に出るエラーのメッセージ
		/// <summary>
		/// Separate text for older iOS, picked instead of ACHIEVEMENT_MESSAGE.
		/// </summary>
		ACHIEVEMENT_MESSAGE_IOS,					//	ゲームセンター送信時画面に出るiOS6.0系以前用メッセージ

		/// <summary>
		/// Count of entries, not a message; it must stay last to size tables.
		/// </summary>
		MAX_NUM,
	};

	/// <summary>
	/// Keys for game-specific text, with the same enum-order rule as Common_msg.
	/// </summary>
	public enum Game_msg
	{
		GAME_TITLE,
		SNS_HASH_TAG,			//	SNS共通ハッシュタグ
		ANDROID_URL,			//	アンドロイド紹介URL
		APPSTORE_URL,			//	AppStore紹介URL
		COMMON_SNS_MSG,			//	SNSの共通の文章
		/// <summary>
		/// Result messages are chosen by count, so the numeric suffix must match the result.
		/// </summary>
		RESULT_SNS_00_MSG,		//	SNSの送る結果0k失敗0回
		RESULT_SNS_01_MSG,		//	SNSの送る結果1k失敗0回
		RESULT_SNS_02_MSG,		//	SNSの送る結果1k失敗1回
		/// <summary>
		/// Thirty honor names, HONOR_00 to HONOR_29, looked up by index from a number.
		/// </summary>
		HONOR_00,
		HONOR_01,
		HONOR_02,
		HONOR_03,
		HONOR_04,
		HONOR_05,
		HONOR_06,
		HONOR_07,
		HONOR_08,
		HONOR_09,
		HONOR_10,
		HONOR_11,
		HONOR_12,
		HONOR_13,
		HONOR_14,
		HONOR_15,
		HONOR_16,
		HONOR_17,
		HONOR_18,
		HONOR_19,
		HONOR_20,
		HONOR_21,
		HONOR_22,
		HONOR_23,
		HONOR_24,
		HONOR_25,
		HONOR_26,
		HONOR_27,
		HONOR_28,
		HONOR_29,
		/// <summary>
		/// Count of entries; HONOR_ lookups must stay below it.
		/// </summary>
		MAX_NUM,
	};
};
