/*
 * Shows leaderboards (weekly, top 100, around the player, and Facebook friends) through a fixed
 * pool of 100 row panels. Start builds the pool under the grid, records the draggable panel's
 * starting scroll position and clip centre, and hides every row and trophy icon. On entering, the
 * weekly tab is lit and ranking data is requested once the fade-in ends. UpdateRanking stores the
 * lists, fills the player's own labels and trophy, and picks the first list to show. Each tab
 * handler resets the scroll and calls ChangeRankingMode, which fills the first rows from a list
 * and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

// ランキング用UI
public class UIRanking : UIController
{
    /// <summary>
    /// Size of the row pool; a list longer than this shows only its first 100 entries.
    /// </summary>
    private const int RANKING_LIST_NUM = 100;
    /// <summary>
    /// Saved in Start and written back by ResetRankingDisp, so each tab switch starts at the top of
    /// the list.
    /// </summary>
    private float m_OriginalClippingCenter_y = 0;
    private float m_OriginalLocalPosition_y = 0;
    private UIDraggablePanel m_DraggablePanel;

    /// <summary>
    /// Used in ChangeRankingMode to pick out the player's own row by matching both name and score.
    /// </summary>
    private RankingData m_MyRankingData;
    /// <summary>
    /// These lists are null until UpdateRanking runs; ChangeRankingMode returns early on a null
    /// list, leaving the rows unchanged.
    /// </summary>
    private List<RankingData> m_WeeklyRankingList;
    private List<RankingData> m_Top100RankingList;
    private List<RankingData> m_MyRankingList;
    private List<RankingData> m_FbFriendsList;

    [SerializeField]
    private GameObject m_RankingPanel_Prefab;

    [SerializeField]
    private UILabel m_MyNameLabel;

    [SerializeField]
    private UILabel m_MyRankLabel;

    [SerializeField]
    private UILabel m_MyHighScoreLabel;

    [SerializeField]
    private UIRankingTabButton m_TopLankerButton;

    [SerializeField]
    private UIRankingTabButton m_WeeklyButton;

    [SerializeField]
    private UIRankingTabButton m_MyRankingButton;

    [SerializeField]
    private GameObject m_FbButton;

    private UIGrid m_UIGrid;
    /// <summary>
    /// Filled in Start; a slot stays null if AddChild returned nothing for it.
    /// </summary>
    private UIRankingPanel[] m_RankingPanelList = new UIRankingPanel[RANKING_LIST_NUM];

    /// <summary>
    /// Tint for the player's own labels, turned into an NGUI hex colour tag in UpdateRanking.
    /// </summary>
    [SerializeField]
    private Color m_MyScoreColor = Color.white;

    //--------------------------------
    // 引き継ぎモードトロフィー
    //--------------------------------
    private GameObject[] m_MyTrackRecords = new GameObject[(int)SaveData.TRACK_RECORD.ELEMENT_NUM];

    //-------------------------------------
    // 表示開始時の処理
    //-------------------------------------
    protected override void OnEnter()
    {
        // Weekly is the default tab each time the screen is entered.
        m_WeeklyButton.SetActiveButton(true);
        m_MyRankingButton.SetActiveButton(false);
        m_TopLankerButton.SetActiveButton(false);

        // The ranking request waits for the fade-in to finish.
        App.UI.FadeIn(OnCompleteFade);
    }

    //-------------------------------------
    // フェードが終了した時の処理
    //-------------------------------------
    void OnCompleteFade()
    {
        App.Ranking.getData();
    }


    void Start()
    {
        // Without the grid child, no rows are built and the draggable panel is not looked up
        // either.
        Transform grid = transform.FindChild("DraggablePanel/Grid");
        if (grid != null)
        {
            // ランキングのリストを生成
            for (int i = 0; i < RANKING_LIST_NUM; ++i)
            {
                GameObject child_obj = NGUITools.AddChild(grid.gameObject, m_RankingPanel_Prefab);
                if (child_obj != null)
                {
                    // The index is padded to two digits, so i = 7 gives "Item_07" and i = 99 gives
                    // "Item_99".
                    child_obj.name = "Item_" + i.ToString("D2");
                    UIRankingPanel panel = child_obj.GetComponent<UIRankingPanel>();
                    m_RankingPanelList[i] = panel;
                }
            }

            // DraggablePanelの取得
            Transform draggable = transform.FindChild("DraggablePanel");
            if (draggable != null)
            {
                m_DraggablePanel = draggable.gameObject.GetComponent<UIDraggablePanel>();
                if (m_DraggablePanel != null)
                {
                    // 中心位置の初期座標を保存
                    m_OriginalClippingCenter_y = m_DraggablePanel.panel.clipRange.y;
                    // Only the y values are kept, because ResetRankingDisp restores only the
                    // vertical scroll.
                    m_OriginalLocalPosition_y = m_DraggablePanel.transform.localPosition.y;

                    // caution!
                    // ここの記述を記入しないと、リストが伸びていって、空のリストが入る箇所
                    // が致命的になる。
                    if (m_DraggablePanel.verticalScrollBar != null && m_DraggablePanel.horizontalScrollBar != null)
                    {
                        // This runs only when both scroll bars exist. The vertical value of 0 puts
                        // the list at its top.
                        m_DraggablePanel.UpdateScrollbars(true);
                        m_DraggablePanel.verticalScrollBar.scrollValue = 0.0f;
                    }
                }
            }

            // ランキングのリストを整列
            m_UIGrid = grid.gameObject.GetComponent<UIGrid>();
            if (m_UIGrid != null)
            {
                // All 100 rows are laid out once here, before they are hidden below.
                m_UIGrid.Reposition();
            }

            foreach (var item in m_RankingPanelList)
            {
                // Rows stay static and hidden until a list is shown. ChangeRankingMode clears the
                // static flag while it edits them and sets it back afterwards.
                item.gameObject.isStatic = true;
                NGUITools.SetActive(item.gameObject, false);
            }
        }

        Transform track_icons = transform.FindChild("Panel Middle/Icon");
        if (track_icons != null)
        {
            // Each trophy icon is looked up by a two-digit child name, so index 3 expects "Sprite
            // (rank_03)".
            for (int i = 0; i < (int)SaveData.TRACK_RECORD.ELEMENT_NUM; i++)
            {
                Transform icon = track_icons.FindChild("Sprite (rank_" + i.ToString("D2") + ")");
                // A missing icon is stored as null, and UpdateRanking checks for null before
                // showing it.
                m_MyTrackRecords[i] = icon != null ? icon.gameObject : null;
                if (m_MyTrackRecords[i] != null)
                {
                    NGUITools.SetActive(m_MyTrackRecords[i], false);
                }
            }
        }

    }

    /// <summary>
    /// Sequence: fade out, switch to the MENU state, close this UI, then fade in. ButtonLock is
    /// cleared only after the fade-in completes.
    /// </summary>
    void OnPushClose()
    {
        OnButtonPush(() =>
        {
            App.UI.FadeOut(() =>
                {
                    App.State.Change(ApplicationManager.STATE.MENU);
                    Close();
                    App.UI.FadeIn(() =>
                    {
                        ButtonLock = false;
                    });
                });
        });
    }


    /// <summary>
    // ランキングの情報を更新。
    /// </summary>
    public void UpdateRanking(ref RankingData my_rank_data
                                    , List<RankingData> weekly_list
                                    , List<RankingData> top_100_list
                                    , List<RankingData> my_list
                                    , List<RankingData> fb_list
                                    , int total_count)
    {
        // The lists are kept so that later tab presses can show them without another request.
        m_MyRankingData = my_rank_data;
        m_WeeklyRankingList = weekly_list;
        m_Top100RankingList = top_100_list;
        m_MyRankingList = my_list;
        m_FbFriendsList = fb_list;


        // 自分のランク情報を更新
        string r = ((int)(m_MyScoreColor.r * 255)).ToString("X2");
        string g = ((int)(m_MyScoreColor.g * 255)).ToString("X2");
        string b = ((int)(m_MyScoreColor.b * 255)).ToString("X2");
        // Each channel is scaled to 0–255, truncated, and written as two hex digits. For example,
        // colour (1, 0.5, 0) gives 255, 127, 0 and the tag "[FF7F00]". A matching "[-]" closes the
        // tag after each text.
        string coler_text = "[" + r + g + b + "]";

        m_MyNameLabel.text = coler_text + SaveData.SystemSaveData.UserName + "[-]";
        // Only ranks 1 to 9999 are shown as numbers; 0, negative values and 10000 or more show the
        // out-of-rank message instead.
        if (my_rank_data.rank > 0
            && my_rank_data.rank < 10000)
        {
            // Language index 1 shows the bare number. Every other language formats the rank into a
            // localised template as its first argument.
            if (Property.LanguageIndex == 1)
            {
                // 日本語のみ
                m_MyRankLabel.text = coler_text + my_rank_data.rank.ToString() + "[-]";
            }
            else
            {
                m_MyRankLabel.text = coler_text + string.Format(App.UI.GetCommonMessage(Message.Common_msg.RANKING_RANK), my_rank_data.rank) + "[-]";
            }
        }
        else
        {
            m_MyRankLabel.text = coler_text + App.UI.GetCommonMessage(Message.Common_msg.RANKING_OUT_OF_RANK) + "[-]";
        }
        // The high score comes from the game controller, not from the rank data passed in.
        m_MyHighScoreLabel.text = coler_text + App.GameControl.RankingHighScore + "[-]";

        // トロフィー
        if (SaveData.SystemSaveData.TrackRecord > SaveData.TRACK_RECORD.NONE
            && SaveData.SystemSaveData.TrackRecord < SaveData.TRACK_RECORD.ELEMENT_NUM
            && m_MyTrackRecords[(int)SaveData.SystemSaveData.TrackRecord] != null)
        {
            // A trophy is shown only for values strictly between NONE and ELEMENT_NUM whose icon
            // was found in Start.
            NGUITools.SetActive(m_MyTrackRecords[(int)SaveData.SystemSaveData.TrackRecord], true);
        }


        // The friends list is shown first when it has entries and the Facebook session is valid,
        // with no tab lit; otherwise weekly is shown.
        if (m_FbFriendsList.Count > 0
            && FacebookService.IsVaildSession() == true)
        {
            // The reset turns all three tabs off, so no tab is lit while friends are shown.
            ResetRankingDisp();
            ChangeRankingMode(m_FbFriendsList);
        }
        else
        {
            ChangeRankingMode(weekly_list);
        }
    }

    //-------------------------------------
    // モードを変更したときの処理
    //-------------------------------------
    private void ChangeRankingMode(List<RankingData> list)
    {
        if (list == null)
        { 
            return; 
        }

        for (int i = 0; i < RANKING_LIST_NUM; i++)
        {
            // The static flag is cleared before the row is activated or edited.
            m_RankingPanelList[i].gameObject.isStatic = false;
            // For a list of 3 entries, rows 0–2 are shown and filled, and rows 3–99 are hidden.
            if (list.Count <= i)
            {
                NGUITools.SetActive(m_RankingPanelList[i].gameObject, false);
            }
            else
            {
                NGUITools.SetActive(m_RankingPanelList[i].gameObject, true);

                // If track_record is not an integer (null, empty or text), the row shows no
                // trophy; otherwise the parsed number is cast directly to the enum.
                SaveData.TRACK_RECORD track_record = SaveData.TRACK_RECORD.NONE;
                int track_record_value;
                if (int.TryParse(list[i].track_record, out track_record_value))
                {
                    track_record = (SaveData.TRACK_RECORD)track_record_value;
                }
                // Any entry with the same name and score as the player's own data is tinted as the
                // player's row.
                bool mine = (list[i].name == m_MyRankingData.name && list[i].score == m_MyRankingData.score);
                m_RankingPanelList[i].SetRankScore(list[i].rank, list[i].name, list[i].score, track_record, mine, list[i].uid);
                
                // SetRankScore already calls Refresh with the same uid, so the photo is refreshed
                // twice per row.
                m_RankingPanelList[i].Refresh(list[i].uid);
            }
        }
        // The grid is laid out again after rows were shown or hidden.
        m_UIGrid.Reposition();

        for (int i = 0; i < RANKING_LIST_NUM; i++)
        {
            m_RankingPanelList[i].gameObject.isStatic = true;
        }
    }

    //-------------------------------------
    // ランキング表示をリセットする
    //-------------------------------------
    private void ResetRankingDisp()
    {
        // All tabs are turned off here; callers then light the one they show, or none for the
        // friends list.
        m_WeeklyButton.SetActiveButton(false);
        m_MyRankingButton.SetActiveButton(false);
        m_TopLankerButton.SetActiveButton(false);

        // ランキング表示位置を戻す
        m_DraggablePanel.transform.localPosition = new Vector3(
            m_DraggablePanel.transform.localPosition.x,
            m_OriginalLocalPosition_y,
            m_DraggablePanel.transform.localPosition.z
        );
        // マスクの中心位置を戻す
        m_DraggablePanel.panel.clipRange = new Vector4(
            m_DraggablePanel.panel.clipRange.x,
            m_OriginalClippingCenter_y,
            m_DraggablePanel.panel.clipRange.z,
            m_DraggablePanel.panel.clipRange.w
        );
    }

    //-------------------------------------
    // 自分のランキングが押された時の処理
    //-------------------------------------
    private void OnPushMyRanking()
    {
        // Each tab handler runs the same steps: reset the scroll, light its own tab, then fill the
        // rows.
        ResetRankingDisp();
        m_MyRankingButton.SetActiveButton(true);
        ChangeRankingMode(m_MyRankingList);
    }

    //-------------------------------------
    // 週間ランキングが押された時の処理
    //-------------------------------------
    private void OnPushWeeklyRanking()
    {
        ResetRankingDisp();
        m_WeeklyButton.SetActiveButton(true);
        ChangeRankingMode(m_WeeklyRankingList);
    }

    //-------------------------------------
    // 歴代1位ランキングが押されたときの処理
    //-------------------------------------
    private void OnPushTopRankerRanking()
    {
        ResetRankingDisp();
        m_TopLankerButton.SetActiveButton(true);
        ChangeRankingMode(m_Top100RankingList);
    }

    //-------------------------------------
    // 友達ランキングが押されたときの処理
    //-------------------------------------
    private void OnPushFacebookRanking()
    {
        // Until the Facebook connect step reports it was pressed and finished, this only starts
        // the connection (if it is not already done) and leaves the current list on screen.
        var fbRanking = Singleton<FacebookRanking>.GetInstance();
        if (!fbRanking.IsPressedFinishConnect()) {
            if (!fbRanking.IsFinishConnect()) {

                fbRanking.OnPressedConnectButton();
            }
            return;
        }

        // The fallback applies only in release builds, when the session is invalid and the friend
        // list is empty. It picks the first of weekly, my ranking and top ranker whose button is
        // active in the hierarchy.
        if ((false == FacebookService.IsVaildSession()
            && 0 >= Singleton<FacebookRanking>.GetInstance().m_RankItemList.Count) && Property.release)
        {
            // セッションが無効で友達リストも無い場合は、表示中のタブのランキングへ戻す
            if (m_WeeklyButton.gameObject.activeInHierarchy)
            {
                OnPushWeeklyRanking();
            }
            else if (m_MyRankingButton.gameObject.activeInHierarchy)
            {
                OnPushMyRanking();
            }
            else if (m_TopLankerButton.gameObject.activeInHierarchy)
            {
                OnPushTopRankerRanking();
            }
            else
            {
                // デフォルトで週間ランキングを表示する。
                OnPushWeeklyRanking();
            }

            return;
        }

        // Reaching this point shows the stored friends list with no tab lit, as UpdateRanking
        // does.
        ResetRankingDisp();

        ChangeRankingMode(m_FbFriendsList);
    }
}
