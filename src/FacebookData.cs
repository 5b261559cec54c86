using System;

/// <summary>
/// Data that the Facebook plugin answers with. Field names are the JSON names that LitJson maps.
/// </summary>
[Serializable]
public class FacebookUserData
{
	public long uid;
	public string first_name;
	public string last_name;
	public bool is_app_user;
}

[Serializable]
public class FacebookUserScoreData : FacebookUserData
{
	public long score;
}

[Serializable]
public class FacebookAppRequestData
{
	public string request_id;
	public string message;
}

/// <summary>
/// Whether a request succeeded and, when it failed, why.
/// </summary>
public class FacebookOperationResult
{
	private bool m_Success;
	private Exception m_InnerException;

	public FacebookOperationResult(bool success, Exception inner = null)
	{
		m_Success = success;
		m_InnerException = inner;
	}

	public bool Success
	{
		get { return m_Success; }
	}

	public Exception InnerException
	{
		get { return m_InnerException; }
	}
}
