/*
 * Shows one ranking row: a medal sprite for ranks 1–3 or a text label otherwise, the name and
 * score (tinted for the player's own row), an optional trophy sprite, and, for entries with a uid,
 * a Facebook photo plus TextMesh name and score. UIRanking reuses each panel, calling SetRankScore
 * and then Refresh, so every call hides what the previous entry showed.
 */
using UnityEngine;

public class UIRankingPanel : MonoBehaviour
{
    private UIDragPanelContents	    m_DragPanelContents;

    /// <summary>
    /// One trophy sprite slot per TRACK_RECORD value.
    /// </summary>
    private const int MAX_TRACK_RECORD_NUM = (int)SaveData.TRACK_RECORD.ELEMENT_NUM;


    [SerializeField]
    private UILabel					m_NameLabel;

    [SerializeField]
    private UILabel					m_ScoreLabel;

    [SerializeField]
    private GameObject				m_RankParentObject;

    [SerializeField]
    private UILabel					m_RankLabel;

    [SerializeField]
    private UISprite				m_TopRankSprite;

    [SerializeField]
    private UISprite				m_SecondRankSprite;

    [SerializeField]
    private UISprite				m_ThirdRankSprite;

    [SerializeField]
    private EX2D_FacebookPhoto		m_FbPhoto         = null;

    [SerializeField]
    private EX2D_FacebookPhoto		m_FbPhotoEx       = null;

    [SerializeField]
    private TextMesh                m_FbName;

    [SerializeField]
    private TextMesh                m_FbScore;


    [SerializeField] 
    private Color m_MyScoreColor = Color.white;

    [SerializeField] 
    private UISprite[] m_TrackRecords = new UISprite[MAX_TRACK_RECORD_NUM];

    //-------------------------------------
    // Awake
    //-------------------------------------
    void Awake()
    {
        // Cached once and handed out through DragPanelContents.
        m_DragPanelContents   = gameObject.GetComponent<UIDragPanelContents>();
	}

    /// <summary>
    // ランキング情報を与える
    /// </summary>
    public void SetRankScore(int rank, string name, string score, SaveData.TRACK_RECORD track_record = SaveData.TRACK_RECORD.NONE, bool mine = false, string uid = ""  /*useid or uidなどの情報*/ )
    {
        // All rank children are hidden first, so a reused row does not keep the previous medal or
        // label.
        NGUITools.SetActiveChildren(m_RankParentObject, false);

        // ランキング
        switch (rank)
        {
            case 1:
                NGUITools.SetActive(m_TopRankSprite.gameObject, true);
                break;
            case 2:
                NGUITools.SetActive(m_SecondRankSprite.gameObject, true);
                break;
            case 3:
                NGUITools.SetActive(m_ThirdRankSprite.gameObject, true);
                break;
            // Covers rank 0, negative ranks and every rank from 4 up.
            default:
                NGUITools.SetActive(m_RankLabel.gameObject, true);
                if (Property.LanguageIndex == 1)
                {
                    // 日本語のみ
                    m_RankLabel.text = rank.ToString();
                }
                else
                {
                    m_RankLabel.text = string.Format(App.UI.GetCommonMessage(Message.Common_msg.RANKING_RANK), rank);
                }
                break;
        }
        
        // The tint follows the same hex-tag scheme as the player's own labels in UIRanking.
        if (mine)
        {
            string r = ((int)(m_MyScoreColor.r * 255)).ToString("X2");
            string g = ((int)(m_MyScoreColor.g * 255)).ToString("X2");
            string b = ((int)(m_MyScoreColor.b * 255)).ToString("X2");
            string coler_text = "[" + r + g + b + "]";

            m_NameLabel.text = coler_text + name + "[-]";
            m_ScoreLabel.text = coler_text + score + "[-]";
        }
        else
        {
            m_NameLabel.text = name;
            m_ScoreLabel.text = score;
        }

        // 引き継ぎフラグを立てるための処理
        foreach( UISprite trackRecordSprite in m_TrackRecords )
        {
            // Every trophy sprite is hidden before the one for this entry is turned on.
            NGUITools.SetActive(trackRecordSprite.gameObject, false );
        }

        if (track_record != SaveData.TRACK_RECORD.NONE)
        {
            // The enum value is used directly as the index into the sprite array; NONE shows no
            // trophy.
            NGUITools.SetActive(m_TrackRecords[(int)track_record].gameObject, true );                
        }

        //貰って来た送り先のuserを表示させます
        Refresh(uid);

        // Logging runs only in non-release builds.
        if( !Property.release )
        {
            Debug.Log("uid : " + uid );
        }

        if (!string.IsNullOrEmpty(uid))
        {
            // Entries with a uid show their name and score through the TextMesh fields, in black,
            // without the NGUI colour tag of the "mine" branch; the NGUI labels are emptied.
            m_FbName.text = "<color=#000000>" + name + "</color>";
            m_FbScore.text = "<color=#000000>" + score + "</color>";

            m_FbName.renderer.material.shader = Shader.Find("Unlit/Transparent Colored");
            m_FbScore.renderer.material.shader = Shader.Find("Unlit/Transparent Colored");

            m_NameLabel.text = "";
            m_ScoreLabel.text = "";
        }
        else
        {
            // Rows without a uid clear the TextMesh texts, so a reused row does not keep a
            // previous friend's name.
            m_FbName.text = "";
            m_FbScore.text = "";
        }

        if( !Property.release )
        {
            Debug.Log((m_FbName.text + ":" + m_FbScore.text));
        }
    }
    
    /// <summary>
    /// 初期化。
    /// </summary>
    public void Refresh(string uid)
    {
        if (m_FbPhotoEx != null)
        {

            // An empty uid hides the photo and refreshes it with an empty id; any other uid shows
            // the photo and loads that id. Nothing happens when no photo component is assigned.
            if (string.IsNullOrEmpty(uid) || uid.Length <= 0)
            {
                m_FbPhotoEx.gameObject.SetActive(false);
                m_FbPhotoEx.Refresh("");
            }
            else
            {
                m_FbPhotoEx.gameObject.SetActive(true);
                m_FbPhotoEx.Refresh(uid);
            }
        }
    }

    /// <summary>
    /// Holds null if the GameObject has no UIDragPanelContents.
    /// </summary>
    public UIDragPanelContents DragPanelContents
    {
        get { return m_DragPanelContents; }
    }

}
