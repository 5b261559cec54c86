/*
 * Switches one tab between its on and off backgrounds while always keeping its label visible;
 * UIRanking lights one tab and turns the others off.
 */
using UnityEngine;

public class UIRankingTabButton : MonoBehaviour {

    [SerializeField]
    private GameObject m_Label;

    [SerializeField]
    private GameObject m_OnButton;

    [SerializeField]
    private GameObject m_OffButton;

    /// <summary>
    // ボタンをアクティブ/非アクティブにする。
    /// </summary>
	public void SetActiveButton(bool active)
    {
        NGUITools.SetActive(m_Label, true);
        NGUITools.SetActive(m_OnButton, active);
        NGUITools.SetActive(m_OffButton, !active);
    }
}
