using UnityEngine;

/// <summary>
/// Texts of one language (Resources/Message/&lt;language&gt;.json). Each array holds one text per
/// key of Message.Common_msg or Message.Game_msg, in enum order.
/// </summary>
public class MessageList : DataClassBase
{
	[SerializeField]
	private string[] m_CommonMessage;

	[SerializeField]
	private string[] m_GameMessage;

	public string[] CommonMessage
	{
		get
		{
			return m_CommonMessage;
		}
	}

	public string[] GameMessage
	{
		get
		{
			return m_GameMessage;
		}
	}
}
