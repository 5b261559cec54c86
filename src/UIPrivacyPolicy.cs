/*
 * Shows the privacy policy page in a web view while native ads are hidden, and sends its close
 * button to a handler the caller chooses. Open creates the view with the bundle identifier as a
 * query parameter, and Close destroys it and turns ads back on. Any link the page reports is
 * opened outside the app.
 */
using UnityEngine;

/// <summary>
// プライバシーポリシー用UI
/// </summary>
public class UIPrivacyPolicy : UIController
{
    /// <summary>
    // ポリシーURL
    /// </summary>
    public const string POLICY_URL = "http://policy.example/app/privacypolicy/";

    /// <summary>
    // Webビュー
    /// </summary>
    WebViewObject m_WebView;

    /// <summary>
    // 閉じるボタンのイベント
    /// </summary>
    [SerializeField]
    private UIButtonMessage m_CloseButtonMessage;



    //----------------------------------------------
    // @:継承関数[UIController.Open].
    //    演出開始が終了した時に呼ばれる
    //----------------------------------------------
    public override void Open()
    {
        // The web view is built before base.Open runs. If creation returns null, ads are still
        // disabled and the panel still opens, with no page shown.
        m_WebView = App.CreateWebView(POLICY_URL + "?app=" + Property.BundleIdentifier, OnEvent);
        if (m_WebView != null)
        {
            float percent = 0.2f;
            if (App.GameControl.LandscapeMode)
            {
                percent = 0.1f;
            }
            // The bottom margin is a fraction of the screen width, truncated to whole pixels. For
            // example, a 720-wide portrait screen gives 0.2 × 720 = 144.
            int height = (int)(Screen.width * percent);
            m_WebView.SetMargins(0, 0, 0, height);
        }
        Native.enableAds(false);

        base.Open();
    }

    //------------------------------------------
    // Webビューのイベント
    //------------------------------------------
    void OnEvent(string message)
    {
        // アプリダウンロードリンク
        if (message.Contains("http"))
        {
            // Any message containing "http" anywhere is passed whole to the external browser;
            // other messages are ignored.
            Application.OpenURL(message);
        }
    }


    //----------------------------------------------
    // @:継承関数[UIController.Close].
    //----------------------------------------------
    public override void Close()
    {
        if (m_WebView != null)
        {
            Destroy(m_WebView.gameObject);
        }
        // Ads come back on whether or not a web view existed, which pairs with the unconditional
        // disable in Open.
        Native.enableAds(true);

        base.Close();
    }

    /// <summary>
    // 閉じるボタンを押した時のイベント
    /// </summary>
    public void SetCloseButtonEvent(GameObject target, string func_name)
    {
        // With no button message component assigned, the call does nothing and the close button
        // keeps its earlier target.
        if (m_CloseButtonMessage == null)
        {
            return;
        }
        // The pause menu uses this to route the press to its own OnCloseWevbiewPrivacyPlicy, which
        // calls Close and clears ButtonLock.
        m_CloseButtonMessage.target = target;
        m_CloseButtonMessage.functionName = func_name;
    }
}
