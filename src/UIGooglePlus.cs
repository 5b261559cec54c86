using UnityEngine;

/// <summary>
/// Google+ share panel. OnPushShare has the game build the plain or the result message and
/// opens the share page with it; the panel's close button calls OnPushClose.
/// </summary>
public class UIGooglePlus : UIController
{
	private bool m_ResultMode = false;	// リザルトから開いたか

	public bool ResultMode
	{
		get{ return m_ResultMode; }
		set{ m_ResultMode = value; }
	}

	// 共有
	public void OnPushShare()
	{
		Native.SNSTrackPageView("/googleplus");
		if (m_ResultMode)
		{
			App.GameControl.SendMessage("OnRequestCreateResultGooglePlusMessage");
		}
		else
		{
			App.GameControl.SendMessage("OnRequestCreateGooglePlusMessage");
		}

		Application.OpenURL("https://plus.google.com/share?text=" + System.Uri.EscapeDataString(App.GameControl.GooglePlusMessage));
	}

	// 閉じる
	void OnPushClose()
	{
		Close();
	}
}
