/*
 * Connects the shared GameControllerBase hooks to this game. Fade-completion hooks forward to
 * GameManager. Ranking hooks turn distance into the integer that is sent and show received values
 * in metres. The share hooks build Twitter, LINE, Google+ and Facebook text from App.UI messages,
 * inserting lastScore and lastHonor. Awake must run first, since it registers the instance, finds
 * GameManager and loads save data; every fade hook checks that GameManager was found.
 */
using System;

using UnityEngine;
using GooglePlayGames;


public class GameController : GameControllerBase {
	#region 起動時オブジェクト
	/// <summary>
	/// ゲームマネージャーのオブジェクト
	/// </summary>
	public GameObject gameManagerObj;

	/// <summary>
	/// Taken from gameManagerObj in Awake; stays null if that object has no GameManager.
	/// </summary>
	private GameManager gameManager;
	
	public HonorList		honorList;
	
	public	int		lastScore;

	public	string	lastHonor;
	#endregion
	
	#region 初期化
	void Awake()
	{
		BaseInstance	=	this;	// ゲームベースインスタンスに設定

		// ゲームマネージャーのコンポーネント取得
		gameManager	=	gameManagerObj.GetComponent<GameManager>();
		
		SaveData.Load();			// セーブデータ取得
	}

	void Start () {

	}
	#endregion

    #region 抽象メソッド実装
    //	フェードインが終わった時のイベント
    protected override void OnCompleteGameStartFadeIn()
	{
		if (gameManager != null)
		{
			gameManager.OnGameStart();
		}
	}

	//	タイトルへのフェードを開始リクエスト時のイベント
	protected override void OnRequestTitleFadeStart()	{}
	
	//	フェードアウトが終わった時のイベント
	protected override void OnCompleteTitleFadeOut()
	{
		if (gameManager != null)
		{
	        gameManager.SetupTitle();

			System.GC.Collect();					// メモリ強制クリア
			Resources.UnloadUnusedAssets();
		}
	}
	
	//	再トライを開始リクエスト時のイベント
	protected override void OnRequestRetryFadeStart()	{}

	//	フェードアウトが終わった時のイベント
	protected override void OnCompleteRetryFadeOut()
	{
		if (gameManager != null)
		{
			//	フェードアウトが終わったタイミングで、ゲームマネージャーに処理を移行する
	        gameManager.SetupTitle();
			// A retry resets to the title state and then starts a new run straight away, unlike
			// the title path, which only resets.
			gameManager.OnGameStart();
			
			System.GC.Collect();					// メモリ強制クリア
			Resources.UnloadUnusedAssets();
		}
	}

    //  ポーズメニュー閉じる時のイベント
    protected override void OnRequestClosePauseMenu()
    {
        if (gameManager != null)
        {
            gameManager.OnPauseClose();
        }
    }

    //  ランキング送信データ エンコード
    protected override int OnRequestEncordRankingSendData()
    {
        // Distance is truncated: 123.9 is sent as 123.
        return (int)gameManager.distance;
    }


    //  ランキング取得データ デコード
    protected override string OnRequestDecordRankingRecieveData( int data )
    {
        // Example: 123 is shown as 123 m.
        return data.ToString() + " m";
    }


    protected override void OnRequestCreateMyHighScore()
    {
       // Read from the myRecord PlayerPrefs key, 0 when absent, and shown in the same metre format
       // as received scores.
       RankingHighScore = PlayerPrefs.GetInt( "myRecord", 0 ).ToString() + " m";
    }

    public void SetFaceBookData()
    {
        // The share link's name and URL come from the game message table.
        Facebook.LinkName = App.UI.GetGameMessage(Message.Game_msg.GAME_TITLE);
        Facebook.LinkURL = App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

	#region Twitterメッセージ
	protected override void OnRequestCreateTwitterMessage()
	{
		m_TwitterMessage =	App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + 
							App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL) +
							App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) +
							App.UI.GetGameMessage(Message.Game_msg.SNS_HASH_TAG);
	}

	protected override void OnRequestCreateResultTwitterMessage()
	{
		// lastScore and lastHonor must be set before this hook runs; the score is inserted as
		// decimal text between the message pieces.
		m_TwitterMessage =	App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_00_MSG) + 
							lastScore + 
							App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_01_MSG) +
							lastHonor +
							App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_02_MSG) +
							App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL) +
							App.UI.GetCommonMessage(Message.Common_msg.LINE_FEED) +
							App.UI.GetGameMessage(Message.Game_msg.SNS_HASH_TAG);
	}
	#endregion	


	#region Lineメッセージ
	protected override void OnRequestCreateLineMessage()
	{
		// Unlike the Twitter text, the LINE text has no line feed or hash tag.
		m_LineMessage =	App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) + 
							App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
						
	}

	protected override void OnRequestCreateResultLineMessage()
	{
		m_LineMessage =	App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_00_MSG) + 
							lastScore + 
							App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_01_MSG) +
							lastHonor +
							App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_02_MSG) +
							App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
	}
	#endregion	
    protected override void OnRequestCreateGooglePlusMessage()
    {
        m_GooglePlusMessage = App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG) +
                            App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);

    }

    protected override void OnRequestCreateResultGooglePlusMessage()
    {
        m_GooglePlusMessage = App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_00_MSG) +
                            lastScore +
                            App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_01_MSG) +
                            lastHonor +
                            App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_02_MSG) +
                            App.UI.GetGameMessage(Message.Game_msg.ANDROID_URL);
    }

    #region Facebookメッセージ

    //	フェースブックシェアボタンが押された時のイベント
    protected override void OnRequestCreateFacebookInfo()
	{
		Facebook.Description =	App.UI.GetGameMessage(Message.Game_msg.COMMON_SNS_MSG);
	}

	// フェースブック結果シェアボタンが押された時のイベント
	protected override void OnRequestCreateResultFacebookInfo()
	{
		// No URL is appended here; SetFaceBookData supplies it as Facebook.LinkURL.
		Facebook.Description =	App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_00_MSG) +
								lastScore +
								App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_01_MSG) +
								lastHonor +
								App.UI.GetGameMessage(Message.Game_msg.RESULT_SNS_02_MSG);
	}
	#endregion

	#endregion


	//	アラートダイアログ終了時のイベント
	public void OnFinishNativeAlertDialog(string arg)
	{
		// The callback runs once: it is cleared after it returns, so a callback assigned from
		// inside it is cleared too. A close with nothing set does nothing, and arg is not read.
		if(delegateFinishNativeAlertDialog != null)
		{
			delegateFinishNativeAlertDialog();

			delegateFinishNativeAlertDialog = null;
		}
	}

	/// <summary>
	/// Runs on the next alert close, then is reset to null.
	/// </summary>
	public	System.Action delegateFinishNativeAlertDialog;
}
