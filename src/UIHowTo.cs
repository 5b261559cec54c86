using UnityEngine;

/// <summary>
/// How-to-play panel. Its close button sends OnPushCloseHowTo to the object that opened it.
/// </summary>
public class UIHowTo : UIController
{
	[SerializeField]
	private UIButtonMessage m_CloseButtonMessage;

	// 閉じるボタンの通知先
	public void SetCloseButtonCallbackTarget(GameObject target)
	{
		m_CloseButtonMessage.target = target;
		m_CloseButtonMessage.functionName = "OnPushCloseHowTo";
	}
}
