using UnityEngine;

/// <summary>
/// Base of the NGUI panels. Open shows the panel and then calls OnEnter; Close calls OnExit and
/// then hides it. Pushes go through OnButtonPush, which ignores them while ButtonLock is set;
/// Open releases the lock, otherwise the handlers release it themselves.
/// </summary>
public class UIController : MonoBehaviour
{
	private bool m_ButtonLock = false;

	public bool ButtonLock
	{
		get{ return m_ButtonLock; }
		set{ m_ButtonLock = value; }
	}

	// 表示開始
	public virtual void Open()
	{
		m_ButtonLock = false;
		NGUITools.SetActive(gameObject, true);
		OnEnter();
	}

	// 表示終了
	public virtual void Close()
	{
		OnExit();
		NGUITools.SetActive(gameObject, false);
	}

	// 状態の始まり.
	protected virtual void OnEnter(){}

	// 状態の終わり.
	protected virtual void OnExit(){}

	// ボタン押下処理 (ロック中は何もしない)
	protected void OnButtonPush(System.Action action)
	{
		if (m_ButtonLock)
		{
			return;
		}
		m_ButtonLock = true;
		action();
	}
}
