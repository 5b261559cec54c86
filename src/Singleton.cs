using UnityEngine;

/// <summary>
/// Keeps the one live component of type T in the scene. GetInstance and Instance return null while
/// none has woken up, so callers check.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			return GetInstance();
		}
	}

	public static T GetInstance()
	{
		// A destroyed instance compares equal to null, so it is not handed out.
		if (m_Instance == null)
		{
			return null;
		}
		return m_Instance;
	}

	/// <summary>
	/// The latest one to wake up is kept, so a newly loaded scene replaces the old instance.
	/// </summary>
	protected void Awake()
	{
		m_Instance = this as T;
		Init();
	}

	protected virtual void Init()
	{
	}
}
