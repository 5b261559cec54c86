using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Talks to the game server's ranking: sends the player's score and fetches the lists that the
/// ranking screen shows. Lives on Common/RankingController.
/// </summary>
public class RankingController : MonoBehaviour
{
	/// <summary>
	/// No score is waiting to be sent.
	/// </summary>
	public const int ERROR_SCORE = -1;

	// 並び順
	public enum ORDER_TYPE
	{
		DESC,	// 大きい方が上位
		ASC,	// 小さい方が上位
	}

	// スコアを更新する条件
	public enum SCORE_CONDITION
	{
		BEST,	// 自己ベストのみ
		ALWAYS,	// 毎回
	}

	public enum RANKING_TYPE
	{
		HIGH_SCORE,
	}

	private string OrderName(RankingController.ORDER_TYPE order)
	{
		return order == ORDER_TYPE.ASC ? "asc" : "desc";
	}

	//-------------------------------------
	// スコア送信
	//-------------------------------------
	public void sendData()
	{
		GameControllerBase.RankingModeInfo mode = App.GameControl.RankingMode;
		string url = Property.ApiUrl + "ranking/send?app=" + mode.APP_ID
					+ "&name=" + WWW.EscapeURL(SaveData.SystemSaveData.UserName)
					+ "&score=" + SaveData.SystemSaveData.CurrentRankingPoint
					+ "&track=" + (int)SaveData.SystemSaveData.TrackRecord
					+ "&order=" + OrderName(mode.Order);

		// Sent once: the point is cleared at once, so a second call does not send it again.
		SaveData.SystemSaveData.CurrentRankingPoint = ERROR_SCORE;
		StartCoroutine(Send(url));
	}

	IEnumerator Send(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ranking send error : " + www.error);
		}
	}

	//-------------------------------------
	// ランキング取得
	//-------------------------------------
	public void getData()
	{
		GameControllerBase.RankingModeInfo mode = App.GameControl.RankingMode;
		string url = Property.ApiUrl + "ranking/get?app=" + mode.APP_ID
					+ "&name=" + WWW.EscapeURL(SaveData.SystemSaveData.UserName)
					+ "&order=" + OrderName(mode.Order)
					+ "&num=" + mode.RankingReadNum;

		StartCoroutine(Receive(url));
	}

	IEnumerator Receive(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		// A failed request leaves the screen as it is.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ranking get error : " + www.error);
			yield break;
		}

		JsonData json = JsonMapper.ToObject(www.text);

		RankingData my = new RankingData();
		my.name = SaveData.SystemSaveData.UserName;
		my.score = string.Empty;
		my.track_record = string.Empty;
		my.uid = string.Empty;
		if (json.Keys.Contains("my") && json["my"] != null)
		{
			my = ToRankingData(json["my"]);
		}

		List<RankingData> weekly = ToRankingList(json, "weekly");
		List<RankingData> top = ToRankingList(json, "top");
		List<RankingData> around = ToRankingList(json, "around");
		int total = int.Parse(json["total"].ToString());

		App.UI.Ranking.UpdateRanking(ref my, weekly, top, around, CreateFriendsList(), total);
	}

	private RankingData ToRankingData(JsonData entry)
	{
		RankingData data = new RankingData();
		data.rank = int.Parse(entry["rank"].ToString());
		data.name = entry["name"].ToString();
		// The score is shown as the game decodes it, e.g. 123 gives "123 m".
		data.score = App.GameControl.CreateDispRankingData((int)long.Parse(entry["score"].ToString()));
		data.track_record = entry["track_record"] == null ? string.Empty : entry["track_record"].ToString();
		data.uid = string.Empty;
		return data;
	}

	private List<RankingData> ToRankingList(JsonData json, string key)
	{
		List<RankingData> list = new List<RankingData>();
		if (!json.Keys.Contains(key) || json[key] == null)
		{
			return list;
		}

		JsonData entries = json[key];
		for (int i = 0; i < entries.Count; i++)
		{
			list.Add(ToRankingData(entries[i]));
		}
		return list;
	}

	/// <summary>
	/// The friends' ranking as FacebookRanking holds it, in its order (rank 1 first).
	/// </summary>
	private List<RankingData> CreateFriendsList()
	{
		List<RankingData> list = new List<RankingData>();
		FacebookRanking fb_ranking = Singleton<FacebookRanking>.GetInstance();
		if (fb_ranking == null || fb_ranking.m_RankItemList == null)
		{
			return list;
		}

		for (int i = 0; i < fb_ranking.m_RankItemList.Count; i++)
		{
			FacebookRankingItem item = fb_ranking.m_RankItemList[i];
			RankingData data = new RankingData();
			data.rank = i + 1;
			data.name = item.UserName;
			data.score = App.GameControl.CreateDispRankingData((int)item.ScoreNum);
			data.track_record = ((int)SaveData.TRACK_RECORD.NONE).ToString();
			data.uid = item.UID;
			list.Add(data);
		}
		return list;
	}
}
