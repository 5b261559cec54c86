/*
 * Wraps Unity's Social API for Game Center achievements and leaderboards behind a lazily created
 * single instance. Creating the instance authenticates at once when a per-save-version flag
 * records an earlier success. The authentication result sets or clears that flag and, on success,
 * loads the achievement list into a cache. Reporting progress checks the cache to skip completed
 * achievements and reloads it after each successful report, and adding progress uses the cached
 * percentage as its base. Showing either UI triggers authentication instead when the user is not
 * signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterHelper
{
	// Game Center の Achievement情報
	private IAchievement[] achievements;

	private GameCenterHelper(){
	}

	private static GameCenterHelper instance = null;
	public static GameCenterHelper Instance{
		get{
			if(instance == null){
				instance = new GameCenterHelper();
				// Init runs only on first access and may start authentication from there.
				instance.Init();
			}
			return instance;
		}
	}

	private void Init () {
		if ( PlayerPrefs.GetInt ( Property.SaveVersion() + "GP_LOGINED", 0) == 1 ) {
			Authenticate();
		}
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate( ProcessAuthentication );
	}

	////認証されているかチェック
	public bool IsUserAuthenticated(){
		if(Social.localUser.authenticated){
			return true;
		}
		return false;
	}

	// Achievement一覧を表示
	public void ShowAchievementUI()
	{
		//認証されていれば、UIを表示
		if(IsUserAuthenticated()){
			// After authenticating, the UI is not opened; the caller has to ask again.
			Social.ShowAchievementsUI();
		}else{
			Authenticate();
		}
	}

	//リーダーボード表示
	public void ShowLeaderboardUI()
	{
		//認証されていれば、UIを表示
		if(IsUserAuthenticated()){
			Social.ShowLeaderboardUI();
		}else{
			Authenticate();
		}
	}

	public bool AchievementProgress(string achievementID, float percentage)
	{
		return ReportAchievementProgress(achievementID, percentage);
	}

	public bool AchievementProgressAdd(string achievementID, float percentageToAdd)
	{
		IAchievement achievement = GetAchievement(achievementID);

		// 存在したのなら現在の状態にプラス
		if (achievement != null) {
				// Adds to the cached percentage; for example, 40 cached plus 25 reports 65. An
				// achievement missing from the cache, or a cache not yet loaded, counts as
				// starting from zero.
				return AchievementProgress (achievementID, (float)achievement.percentCompleted + percentageToAdd);
		}else{
			return AchievementProgress (achievementID, percentageToAdd);
		}
	}

	// 進捗度を報告する
	public bool ReportAchievementProgress(string achievementID, float progressCompleted) {

		// 認証されているなら
		if (Social.localUser.authenticated) {
					
					// 達成していないアチーブメントなら
					if ( IsAchievementComplete(achievementID) == false ){

						// 成否（コールバック用
						// Counts as sent until the callback says otherwise; an answer that comes after
						// the return is only logged.
						bool success = true;

						// リクエストの送り込み
						Social.ReportProgress(achievementID, progressCompleted, result => {
							if (result) {
								success = true;
								LoadAchievements();
							} else {
								success = false;
								Debug.Log("Failed to report progress.");
							}
						} );

						// 何らかのデータを返す
						return success;
					}
					else
					// アチーブメントを獲得している
					{
						// コールバックは返さない
						return true;
					}

				}
				else{
				// 認証出来ていない
				return false;
		}
	}

	// アチーブメントをリセットする
	public void ResetAchievements() {
		GameCenterPlatform.ResetAllAchievements(ResetAchievementsHandler);
	}

	#region Methods

	// アチーブメント一覧を更新する
	private void LoadAchievements()
	{
		Social.LoadAchievements(ProcessLoadedAchievements);
	}

	// アチーブメント認証成功処理
	private void ProcessAuthentication(bool success) {
		
		if (success) {
			// 認証できた
			// アチーブメント情報を読み込む
			LoadAchievements();
				
			// 獲得時の通知をバナーで出す
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

			// 次回以降認証済みになるのでそのオート認証もさせておく
			PlayerPrefs.SetInt ( Property.SaveVersion() + "GP_LOGINED", 1 );

		} else {
			Debug.Log("Failes to authenticate.");

			// 次回以降認証されないようにする。
			PlayerPrefs.SetInt ( Property.SaveVersion() + "GP_LOGINED", 0 );
		}
	}
	
	// 読み込み終わった
	private void ProcessLoadedAchievements (IAchievement[] achievements) {

		// An empty result leaves the previous cache untouched.
		if (achievements.Length <= 0) {
			Debug.Log("Achievement not found.");
			return;
		}

		if(!Property.release){
			Debug.Log("Got " + achievements.Length + " achievements.");
		}

		// Achievements取得状況を保持
		this.achievements = achievements;
	}

	// GameCenterの状態より、対象となるアチーブメント追放が完遂しているかチェック
	private bool IsAchievementComplete (string achievementID) {
		if(achievements != null) {
			foreach (IAchievement achievement in achievements) {
				// An entry counts only if it matches and is completed. Before the first load
				// finishes this is always false, so reports are still sent.
				if (achievement.id == achievementID && achievement.completed) {
					return true;
				}
			}
		}
		return false;
	}

	// IDで指定したアチーブメントを取得する
	private IAchievement GetAchievement(string achivementID){
		if(achievements != null) {
			foreach (IAchievement achievement in achievements) {
				if (achievement.id == achivementID)
				{
					return achievement;
				}
			}
		}
		return null;
	}
	
	// アチーブメントのリセット
	private void ResetAchievementsHandler(bool status) {

		if (status) {
			if(achievements != null ) {
				// The cache is cleared, so completion checks return false until the reload
				// finishes.
				achievements = null;
			}

			// アチーブメントを読み込み直して、キャッシュをリセットする
			LoadAchievements();
			Debug.Log("Achievements successfully resetted.");

		} else {
			Debug.Log("Achievements reset failure.");
		}

	}

	#endregion

}
