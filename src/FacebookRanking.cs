/*
 * Drives a Facebook friends' score ranking: connect, fetch the player's own score, fetch friends'
 * scores, and build one numbered list item per entry. A connect press sets a flag and requests the
 * player's score. GetMyProfile reconciles that score with the locally stored best, then requests
 * friend scores; the friend-score callback rebuilds the list, marks the connection finished and
 * persists the flag. While a connect is pending, Update polls: it retries the own-score request
 * once the session is valid, and calls Failed after more than ten seconds without one. Failed
 * resets all flags, clears the persisted flag and restores the login text. Non-release builds fill
 * the list with fifty fake items instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;

public class FacebookRanking : Singleton<FacebookRanking> {

	public string[] requestPermissions = new string[]{
		"publish_actions",
		"friends_games_activity"
	};

	// ConnectボタンON
	private bool m_PressedConnect;

	// 接続完了
	private bool m_FinishConnect;

	private bool m_IsLogin;
	private bool m_IsGetMe;
	private bool m_IsGetFriends;

	private float m_TimeOut;

	public UILabel[] m_TargetLabel ;

	public FacebookRankingItem ItemPrefab;
	public Transform ParentTrans;

	public FacebookUserScoreData m_MyData;

	public List<FacebookRankingItem> m_RankItemList ;

	public static string KUMA_UID = "100000000000000";

	protected override void Init ()
	{
		// The flag is stored per save version, so a connect that succeeded in an earlier session
		// is retried from Start.
		m_PressedConnect = PlayerPrefs.GetInt ( Property.SaveVersion() + "FB_PressedConnectButton", 0 ) == 1;

		m_FinishConnect  = false;

		m_IsLogin		 = false;
		m_IsGetMe		 = false;
		m_IsGetFriends	 = false;

		m_MyData.uid            = 0;
		m_MyData.first_name     = string.Empty;
		m_MyData.last_name      = string.Empty;
		m_MyData.is_app_user    = false;

		m_RankItemList = new List<FacebookRankingItem>();
		m_RankItemList.Clear();

		// 開発モードならフェイク
		if ( Property.release == false )
		{
			for ( int i=0; i<50; i++){
			
				FacebookRankingItem item = Instantiate ( ItemPrefab ) as FacebookRankingItem;

				FacebookUserData fb = new FacebookUserData(); 
				fb.first_name     = i.ToString("00");
				fb.last_name      = "test";
				fb.is_app_user    = true;

				// Every fake item uses KUMA_UID as its uid.
				fb.uid            = long.Parse(KUMA_UID);

				item.Refresh ( fb, true );

				// Fake scores lie between 150 and 150 + (i+1)*200; for i = 4 the upper bound is
				// 1150.
				item.UpdateScore((long)( 150 + ((i+1)*200*Random.value)));

				item.name = "fb_test_" + item.ScoreNum.ToString("00000");
				item.transform.parent = transform;

				m_RankItemList.Add(item);
			}

			m_PressedConnect = false;
			m_FinishConnect  = true;
		}

		m_TimeOut = 0;
	}
	
	IEnumerator Start () {
		// If no FacebookService instance exists yet, this waits five seconds once and then
		// continues without checking again.
		if (FacebookService.GetInstance () == null)
		{
			yield return new WaitForSeconds (5);
		}

		if(m_TargetLabel != null)
		{
			foreach(UILabel label in m_TargetLabel)
			{
				label.text = App.UI.GetCommonMessage(Message.Common_msg.FB_LOGIN);
			}
		}

		if(m_PressedConnect && Native.IsConnectedNetwork())
		{
			OnPressedConnectButton();
		}

		yield break;
	}	
	
	void Update()
	{
		// 接続中で未接続状態なら
		if ( m_PressedConnect == false || m_FinishConnect == true )
			return;

		// ネットに繋がっていなかったら
		if ( Native.IsConnectedNetwork() == false )
			return;

		// 認証がまだ行われていなかったらTimeoutをインクリメントしていく
		if ( FacebookService.IsVaildSession() == false )
		{
			// The timeout only grows while the session is invalid, and Update never resets it once
			// the session becomes valid.
			m_TimeOut += Time.deltaTime;

			// Timeoutを確認して10秒以上ならリセット
			if ( m_TimeOut > 10 )
			{
				Failed ();
			}
			return;
		}

		if(!m_IsGetMe)
		{
			m_IsGetMe = true;
			// m_IsGetMe is set before the request so later frames do not send a second one. A
			// false return clears both the flag and the timeout, so the request is tried again on
			// the next frame.
			if(!FacebookService.GetInstance().GetMyScore (GetMyProfile))
			{
				m_IsGetMe = false;
				m_TimeOut = 0;
			}
		}
	}

	public bool OnPressedConnectButton()
	{
		if(Native.IsConnectedNetwork() == false )
			return false;

		m_PressedConnect = true;
		// Marks the own-score request as sent, so Update does not send another while this one is
		// pending.
		m_IsGetMe = true;

		FacebookService.GetInstance().GetMyScore(GetMyProfile);
		return true;
	}

	public void Failed()
	{
		m_PressedConnect = false;
		m_FinishConnect  = true;
		m_IsGetMe        = false;
		m_IsGetFriends = false;
		m_TimeOut  = 0;

		PlayerPrefs.SetInt ( Property.SaveVersion() + "FB_PressedConnectButton", 0);

		if(m_TargetLabel != null)
		{
			foreach(UILabel label in m_TargetLabel)
			{
				label.text = App.UI.GetCommonMessage(Message.Common_msg.FB_LOGIN);
			}
		}
	}

	public void Login()
	{
		if(Native.IsConnectedNetwork() == false )
		{
			Failed();
			return;
		}

		try{
			FacebookService.GetInstance().Login( requestPermissions );
		}
		catch
		{
			Failed();
		}
	}

	public void GetMyScore()
	{
		FacebookService.GetInstance().GetMyScore(GetMyProfile);
	}

	public void GetMyProfile(FacebookUserScoreData user, FacebookOperationResult r)
	{
		if(user == null)
		{
			Failed();
			return;
		}

		if (r.Success)
		{
			m_MyData.is_app_user = user.is_app_user;
			m_MyData.uid = user.uid;
			m_MyData.score = user.score;
			m_MyData.first_name = user.first_name;
			m_MyData.last_name = user.last_name;

			// Reconciles the Facebook score with the best stored under "myRecord". For example,
			// Facebook 800 and local 1000 makes 1000 the score and posts it; Facebook 1200 and
			// local 1000 stores 1200 locally.
			int record = PlayerPrefs.GetInt("myRecord",0);
			if( m_MyData.score < record ) {
				m_MyData.score = record;
				FacebookService.GetInstance ().PostScore( (int)(m_MyData.score) ); // 新ルールにより強制POST
			}
			else if ( m_MyData.score > record ){
				PlayerPrefs.SetInt("myRecord",(int)m_MyData.score);
			}

			m_IsGetFriends = true;
			FacebookService.GetInstance().GetFriendScores(true, GetFacebookFriendsProfile);
		}
		else
		{
			m_IsGetMe = false;
			Failed();
			Debug.Log(r.InnerException);
		}
	}

	public void GetFriendScores()
	{
		FacebookService.GetInstance().GetFriendScores(true, GetFacebookFriendsProfile);
	}

	public void GetFacebookFriendsProfile(List<FacebookUserScoreData> users, FacebookOperationResult r)
	{
		// 既存ランキングデータをクリア
		if(m_RankItemList != null && m_RankItemList.Count > 0){
			foreach(FacebookRankingItem item in m_RankItemList){
				Destroy(item.gameObject);
			}
			m_RankItemList.Clear();
		}

		if(users == null)
		{
			Failed();
			return;
		}

		// FBデータ取得した
		if (r.Success)
		{
			m_FinishConnect = true;

			PlayerPrefs.SetInt ( Property.SaveVersion() + "FB_PressedConnectButton", 1);

			m_PressedConnect = false;
		}
		else
		{
			m_IsGetFriends = false;
			Failed();
			return;
		}

		// アプリ未導入ユーザーの除外及びスコア降順に並び代え
		var rankedUsers = from rd in users where rd.is_app_user == true orderby rd.score descending select rd;

		// 自分のスコアがあるかどうか
		int count = 0;

		bool hasMyData = false;
		foreach (var entry in rankedUsers)
		{
			if(entry.uid == m_MyData.uid)
			{
				hasMyData = true;
				break;
			}
		}

		// 有効な表示データ数だけ回す
		foreach(var entry in rankedUsers)
		{
			// Entries with a zero or negative score get no item and use up no rank number.
			if(entry.score <= 0 )continue;

			FacebookRankingItem newItem = null;
			// MyDataがスコアを獲得している
			if(hasMyData == false && entry.score < m_MyData.score )
			{
				hasMyData = true;
				++count;
				// マイデータで挿入
				newItem = SetScoreDataToRankingItem(m_MyData, count);
				if(newItem != null)
				{
					m_RankItemList.Add(newItem);
				}
			}
			++count;
			// 割り当て
			newItem = SetScoreDataToRankingItem(entry,count);
			if(newItem != null)
			{
				m_RankItemList.Add(newItem);
			}
		}

		// 自分のスコアがない時
		if(hasMyData == false)
		{
			// Still unplaced here means every positive-score entry scored at least as much as the
			// player, so the player's entry goes last.
			++count;
			// マイデータで挿入
			FacebookRankingItem mydataRankingItem = SetScoreDataToRankingItem(m_MyData, count);
			m_RankItemList.Add(mydataRankingItem);
		}

		if(m_TargetLabel != null)
		{
			// Requires at least two labels. Label 0 is cleared and label 1 shows the ranking
			// message; then every child of label 0's parent, label 0 included, is deactivated and
			// has its sprite and label components disabled.
			m_TargetLabel[0].text = string.Empty;
			m_TargetLabel[1].text = App.UI.GetCommonMessage(Message.Common_msg.FB_RANKING);

			foreach(Transform trans in m_TargetLabel[0].transform.parent)
			{
				trans.gameObject.SetActive(false);
				UISprite sprite = trans.GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.enabled = false;
				}

				UILabel lb = trans.GetComponent<UILabel>();
				if(lb != null)
				{
					lb.enabled = false;
				}
			}
		}

		// クリアアイテムの所持状態をスコアに反映させるためにスコアを再計算します
		GameManager.Instance.SetupRecords();

		// 友達の数によるアチーブチェック
		int friendsNum = rankedUsers.Count () - 1;
		// friendsNum is the number of app-user entries minus one. Each achievement id returned is
		// unlocked through Google Play at 100 percent.
		int[] achieves = AchievementChecker.Instance.CheckFriendCount(friendsNum);
		if(achieves != null && achieves.Length > 0)
		{
			foreach(int achID in achieves){
				AchievementList.InnerClass achParam = AchievementChecker.Instance.AchieveParam.GetParam(achID);
				GooglePlayGameService.Instance.UnlockAchievement(achParam.NativeIDKey, 100);
			}
			achieves = null;
		}
	}

	public FacebookRankingItem SetScoreDataToRankingItem(FacebookUserScoreData user, int count)
	{
		FacebookRankingItem rankItem = Instantiate( ItemPrefab ) as FacebookRankingItem;

		rankItem.Tag = user;

		// Items go under ParentTrans when it is set, otherwise under this object. Scale and
		// position are reset after parenting so the new parent's transform does not distort them.
		rankItem.transform.parent = ParentTrans!=null ? ParentTrans : this.transform;
		rankItem.transform.localScale = Vector3.one;
		rankItem.transform.localPosition = Vector2.zero;

		rankItem.NoEx.text = count.ToString();

		rankItem.Refresh(user, true);
		rankItem.ScoreNum = user.score;

		return rankItem;
	}

	public void PostScore(float score)
	{
		// PBを更新しているなら
		if (m_MyData.score <= score)
		{
			// Posts only when the score is at least the stored own score, so an equal score is
			// posted as well.
			FacebookService.GetInstance ().PostScore( (int)score );
		}
	}

	public bool IsFinishConnect()
	{
		return m_FinishConnect;
	}

	// Facebook接続完了後に呼び出してください。
	public bool IsPressedFinishConnect()
	{
		// True only once the connection has finished and no connect is still pending.
		if(m_PressedConnect == true || IsFinishConnect() == false)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
}
