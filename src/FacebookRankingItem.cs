using UnityEngine;

/// <summary>
/// One row of the friends' ranking: rank, name, score and photo. The ex2D row shows all of them;
/// the NGUI debug row shows its number (No) and photo only, so each text is optional.
/// </summary>
public class FacebookRankingItem : MonoBehaviour
{
	public UILabel No;
	public exSpriteFont NoEx;
	public exSpriteFont NameEx;
	public exSpriteFont ScoreEx;
	public EX2D_FacebookPhoto Photo;

	/// <summary>
	/// The data the row was built from, set by the caller.
	/// </summary>
	public System.Object Tag;

	private string m_UID = string.Empty;
	private string m_UserName = string.Empty;
	private long m_ScoreNum;

	public string UID
	{
		get { return m_UID; }
	}

	public string UserName
	{
		get { return m_UserName; }
	}

	public long ScoreNum
	{
		get { return m_ScoreNum; }
		set { UpdateScore(value); }
	}

	public void Refresh(FacebookUserData user, bool loadPhoto)
	{
		m_UID = user.uid.ToString();
		m_UserName = user.first_name + " " + user.last_name;

		if (NameEx != null)
		{
			NameEx.text = m_UserName;
		}

		if (loadPhoto && Photo != null)
		{
			Photo.Refresh(m_UID);
		}
	}

	public void UpdateScore(long score)
	{
		m_ScoreNum = score;

		if (ScoreEx != null)
		{
			ScoreEx.text = score.ToString() + " m";
		}
	}
}
