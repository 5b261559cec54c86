/*
 * Root of the UI, holding every panel plus shared services: localized texts, a full-screen fade,
 * the dimming behind dialogs, a one-off result screen and Twitter/LINE share links. StartFade only
 * records the target, and Update interpolates over FADE_TIME, then calls the stored callback once.
 * Texts load from Resources on first use.
 */
using UnityEngine;

/// <summary>
/// The UI root: holds the panels, the texts of the selected language, the screen fade, the
/// dimming behind dialogs, the result screen and the Twitter/LINE share pages.
/// </summary>
public class UIManager : MonoBehaviour
{
	private const float FADE_TIME = 0.5f;

	//--------------------------------
	// パネル
	//--------------------------------
	public UIMenu Menu;
	public UIRanking Ranking;
	public UIPauseMenu PauseMenu;
	public UIRegisterRanking RegisterRanking;
	public UISNS SNSMenu;
	public UIGooglePlus GooglePlus;
	public UIHowTo HowTo;
	public UIRecommendApp RecommendApp;
	public UIPrivacyPolicy PrivacyPolicy;
	public UIController FortuneTelling;

	[SerializeField]
	private GameObject m_ResultPrefab;		// リザルト画面

	[SerializeField]
	private UISprite m_FadeSprite;			// 画面全体のフェード

	[SerializeField]
	private UISprite m_DispFadeSprite;		// ダイアログ背面の暗幕

	private MessageList m_MessageList;

	private bool m_Fading = false;
	private float m_FadeTime;
	private float m_FadeFrom;
	private float m_FadeTo;
	private float m_FadeAlpha = 0f;
	private System.Action m_FadeCallback;

	//--------------------------------
	// メッセージ
	//--------------------------------
	MessageList Messages
	{
		get
		{
			if (m_MessageList == null)
			{
				// Cached after the first successful load, so a later change to Property.language
				// does not reload the texts.
				m_MessageList = Resources.Load("Message/" + Property.language.ToString(), typeof(MessageList)) as MessageList;
			}
			return m_MessageList;
		}
	}

	public string GetGameMessage(Message.Game_msg key)
	{
		// The enum value is the array index, so the JSON arrays must list one text per key in enum
		// order.
		return Messages.GameMessage[(int)key];
	}

	public string GetCommonMessage(Message.Common_msg key)
	{
		return Messages.CommonMessage[(int)key];
	}

	//--------------------------------
	// リザルト生成 (一度きり、閉じると破棄される)
	//--------------------------------
	public void CreateResult(string score, string honor, bool isHighScore)
	{
		GameObject obj = NGUITools.AddChild(gameObject, m_ResultPrefab);
		obj.name = m_ResultPrefab.name;
		UIResultClear result = obj.GetComponent<UIResultClear>();
		result.SetScoreAndRank(score, honor, isHighScore);
		result.Open();
	}

	//--------------------------------
	// フェード
	//--------------------------------
	public void FadeOut(System.Action callback)
	{
		StartFade(1f, callback);
	}

	public void FadeIn()
	{
		StartFade(0f, null);
	}

	public void FadeIn(System.Action callback)
	{
		StartFade(0f, callback);
	}

	void StartFade(float to, System.Action callback)
	{
		m_Fading = true;
		m_FadeTime = 0f;
		// Starting from the current alpha lets a fade begin mid-way through another. For example,
		// FadeIn at alpha 0.4 goes from 0.4 to 0 over the full 0.5 s, and the earlier fade's
		// callback is dropped.
		m_FadeFrom = m_FadeAlpha;
		m_FadeTo = to;
		m_FadeCallback = callback;
	}

	void Update()
	{
		if (!m_Fading)
		{
			return;
		}

		m_FadeTime += Time.deltaTime;
		// For example, 0.25 s into a fade from 0 to 1, rate is 0.5 and alpha is 0.5.
		float rate = Mathf.Clamp01(m_FadeTime / FADE_TIME);
		m_FadeAlpha = Mathf.Lerp(m_FadeFrom, m_FadeTo, rate);
		SetAlpha(m_FadeSprite, m_FadeAlpha);
		if (rate < 1f)
		{
			return;
		}

		// The callback may start the next fade, so this one is finished first.
		m_Fading = false;
		System.Action callback = m_FadeCallback;
		m_FadeCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	// ダイアログ背面の暗幕 (0.7:表示 0:非表示)
	public void DispFade(float alpha)
	{
		SetAlpha(m_DispFadeSprite, alpha);
	}

	void SetAlpha(UISprite sprite, float alpha)
	{
		Color color = sprite.color;
		color.a = alpha;
		sprite.color = color;
		// At alpha 0 the sprite's object is deactivated, so a finished fade-in or a cleared
		// dimming layer is hidden.
		NGUITools.SetActive(sprite.gameObject, alpha > 0f);
	}

	//--------------------------------
	// SNS投稿
	//--------------------------------
	public void PostTwitter(string message)
	{
		// EscapeDataString percent-encodes spaces, ampersands and non-ASCII text, so the whole
		// message stays one query value.
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString(message));
	}

	public void PostLine(string message)
	{
		Application.OpenURL("line://msg/text/" + System.Uri.EscapeDataString(message));
	}
}
