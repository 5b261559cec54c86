using UnityEngine;

/// <summary>
/// The player's ranking data, kept in PlayerPrefs under keys prefixed with Property.SaveVersion().
/// </summary>
public static class SaveData
{
	/// <summary>
	/// Trophies; each value indexes the icon rank_00..rank_10. NONE is below them and shows none.
	/// </summary>
	public enum TRACK_RECORD
	{
		NONE = -1,
		RANK_00,
		RANK_01,
		RANK_02,
		RANK_03,
		RANK_04,
		RANK_05,
		RANK_06,
		RANK_07,
		RANK_08,
		RANK_09,
		RANK_10,
		ELEMENT_NUM,
	}

	public class SystemData
	{
		public string UserName = string.Empty;

		/// <summary>
		/// The encoded score waiting to be sent; ERROR_SCORE when there is none. Not saved.
		/// </summary>
		public int CurrentRankingPoint = RankingController.ERROR_SCORE;

		private bool m_RegisterFlag = false;

		/// <summary>
		/// Whether the name dialog has been offered; kept at once, so it is offered only once even
		/// when it is cancelled.
		/// </summary>
		public bool RegisterFlag
		{
			get
			{
				return m_RegisterFlag;
			}
			set
			{
				m_RegisterFlag = value;
				PlayerPrefs.SetInt(Property.SaveVersion() + "RegisterFlag", value ? 1 : 0);
			}
		}

		public TRACK_RECORD TrackRecord = TRACK_RECORD.NONE;
	}

	private static SystemData m_SystemSaveData = new SystemData();

	public static SystemData SystemSaveData
	{
		get
		{
			return m_SystemSaveData;
		}
	}

	public static void Load()
	{
		string key = Property.SaveVersion();

		m_SystemSaveData = new SystemData();
		m_SystemSaveData.UserName = PlayerPrefs.GetString(key + "UserName", string.Empty);
		m_SystemSaveData.RegisterFlag = PlayerPrefs.GetInt(key + "RegisterFlag", 0) == 1;
		m_SystemSaveData.TrackRecord = (TRACK_RECORD)PlayerPrefs.GetInt(key + "TrackRecord", (int)TRACK_RECORD.NONE);
	}

	public static void Save()
	{
		string key = Property.SaveVersion();

		PlayerPrefs.SetString(key + "UserName", m_SystemSaveData.UserName);
		PlayerPrefs.SetInt(key + "RegisterFlag", m_SystemSaveData.RegisterFlag ? 1 : 0);
		PlayerPrefs.SetInt(key + "TrackRecord", (int)m_SystemSaveData.TrackRecord);
		PlayerPrefs.Save();
	}
}
