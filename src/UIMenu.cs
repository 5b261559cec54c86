using UnityEngine;
using System.Collections;

// メニュー用UI
public class UIMenu : UIController
{
    WebViewObject m_WebView;
    bool m_OneLock;

	// Update is called once per frame
	void Update () {
        if (m_OneLock)
        {
            m_OneLock = false;
            return;
        }
        if (App.UI.RecommendApp.gameObject.activeInHierarchy)
        {
            return;
        }
        if (App.UI.HowTo.gameObject.activeInHierarchy)
        {
            return;
        }
        if (App.UI.SNSMenu.gameObject.activeInHierarchy)
        {
            return;
        }
        if (App.UI.GooglePlus.gameObject.activeInHierarchy)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Native.applicationQuit();
        }
	}

    //----------------------------------------------
    // @:継承関数[UIController.Open].
    //----------------------------------------------
    public override void Open()
    {
        m_OneLock = false;

        base.Open();

        CreateHeaderWebView();

        var button_line = transform.FindChild("Line");
        if (button_line != null)
        {
            // Lineの導入チェック
            NGUITools.SetActive(button_line.gameObject, Native.checkInstallPackage("jp.naver.line.android"));
        }
    }

    //---------------------------------------------
    // Webビューの作成
    //---------------------------------------------
    public void CreateHeaderWebView()
    {
        if (Native.IsConnectedNetwork())
        {
            string window = "portrait";
            if (App.GameControl.LandscapeMode)
            {
                window = "landscape";
            }

            m_WebView = App.CreateWebView(Property.ApiUrl + "ads/create?app=" + Property.BundleIdentifier + "&window=" + window + "&market=" + GameControllerBase.MarketName(), OnEvent);
            if (m_WebView != null)
            {
                float percent = 0.1f;
                if (App.GameControl.LandscapeMode)
                {
                    percent = 0.15f;
                }
                int height = (int)(Screen.height * percent);
                if (App.GameControl.AddisUp)
                {
                    m_WebView.SetMargins(0, (Screen.height - height), 0, 0);
                }
                else
                {
                    m_WebView.SetMargins(0, 0, 0, (Screen.height - height));
                }
            }
        }
    }

    //---------------------------------------------
    // Webビューの破棄
    //---------------------------------------------
    public void DestroyWebView()
    {
        if (m_WebView != null)
        {
            Destroy(m_WebView.gameObject);
        }
    }

    //---------------------------------------------
    // Webビューのイベント
    //---------------------------------------------
    void OnEvent(string message)
    {

        // アプリダウンロードリンク
        if (message.Contains("http"))
        {
            Application.OpenURL(message);
        }
    }

    //----------------------------------------------
    // @:継承関数[UIController.Close].
    //----------------------------------------------
    public override void Close()
    {
        DestroyWebView();
        base.Close();
    }

    //----------------------------------------------
    // ゲーム開始ボタンを押したときの処理
    //----------------------------------------------
    void OnPushGameStart()
    {
        OnButtonPush(() =>
        {
            string bgm_key = App.GameControl.MenuBGM_Key;
            if (!string.IsNullOrEmpty(bgm_key))
            {
                App.Sound.StopBGM(bgm_key, 1f, SoundManager.SOUND_KIND.BGM_00);
            }

            App.State.Change(ApplicationManager.STATE.GAME);
        });
    }

    //----------------------------------------------
    // HowTo開くボタンを押したときの処理
    //----------------------------------------------
    void OnPushHowTo()
    {
        OnButtonPush(() =>
        {
            App.UI.DispFade(0.7f);
            App.UI.HowTo.Open();
            App.UI.HowTo.SetCloseButtonCallbackTarget(gameObject);
        });
    }

    //----------------------------------------------
    // ランキング開くボタンを押したときの処理
    //----------------------------------------------
    void OnPushRanking()
    {
        if (string.IsNullOrEmpty(SaveData.SystemSaveData.UserName))
        {
            // ユーザー名登録
            App.UI.RegisterRanking.SetActionPushOKButton(
                () =>
                {
                    App.UI.FadeOut(() =>
                    {
                        ButtonLock = false;
                        App.State.Change(ApplicationManager.STATE.RANKING);
                    });
                }
            );

            App.UI.RegisterRanking.SetActionPushCancelButton(
                () =>
                {
                    CreateHeaderWebView();                    
                }
            );

            App.UI.RegisterRanking.Open();
            DestroyWebView();
        }
        else
        {
            OnButtonPush(() =>
            {
                App.UI.FadeOut(() =>
                {
                    App.State.Change(ApplicationManager.STATE.RANKING);
                });
            });
        }
    }

    //----------------------------------------------
    // SNS開くボタンを押したときの処理
    //----------------------------------------------
    void OnPushSNS()
    {
        App.UI.SNSMenu.ResultMode = false;
        App.UI.SNSMenu.Open();
    }


    //----------------------------------------------
    // HowTo閉じるボタンを押したときの処理
    //----------------------------------------------
    void OnPushCloseHowTo()
    {
        App.UI.DispFade(0f);
        App.UI.HowTo.Close();

        //メインメニューのボタンを押したタイミングによって
        //HowToを閉じるのと、メインメニューのメニューの箇所をタップした時に超える事がある。
        //そのため、メニューを１F消去する。
        ButtonLock = false;
        m_OneLock = true;
    }

        
    //----------------------------------------------
    // 他のアプリを開くボタンを押したときの処理
    //----------------------------------------------
    void OnPushRecommend()
    {
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE)
                , App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE)
                , App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION)
                );
        }
        else
        {
            OnButtonPush(() =>
            {
                if (GameControllerBase.GetMarketKind() == GameControllerBase.MARKET.AU_ONE)
                {
#if UNITY_ANDROID
                    // Google Playへ
					Application.OpenURL("http://ac.ebis.ne.jp/tr_set.php?argument=EBIS_ARGUMENT_ANDROID&ai=EBIS_AI_ANDROID");
#endif
#if UNITY_IPHONE
                    Application.OpenURL("http://ac.ebis.ne.jp/tr_set.php?argument=EBIS_ARGUMENT_IOS&ai=EBIS_AI_IOS");
#endif
                }
                else
                {
                    DestroyWebView();
                    Native.enableAds(false);
                    App.UI.RecommendApp.Open();
                    App.UI.RecommendApp.SetCloseButtonEvent(gameObject, "OnCloseWevbiew");
                }
            });
        }
    }

    //-------------------------------------------
    // Webビューが閉じられたときの処理
    //-------------------------------------------
    void OnCloseWevbiew()
    {
        App.UI.RecommendApp.Close();
        //メインメニューのボタンを押したタイミングによって
        //HowToを閉じるのと、メインメニューのメニューの箇所をタップした時に超える事がある。
        //そのため、メニューを１F消去する。
        CreateHeaderWebView();
        ButtonLock = false;
        m_OneLock = true;
    }

    //-------------------------------------
    // FacebookLogin
    //-------------------------------------
    void OnPushFBLogin()
    {
        var fbRanking = Singleton<FacebookRanking>.GetInstance();
        fbRanking.OnPressedConnectButton();
    }

    //----------------------------------------------
    // 実績ボタンを押したときの処理
    //----------------------------------------------
    void OnPushAchievement()
    {
        if (!Native.IsConnectedNetwork())
        {
            Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE)
                , App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_MESSAGE)
                , App.UI.GetCommonMessage(Message.Common_msg.RANKING_USER_NAME_ERROR_BUTTONCAPTION)
                );
        }
        else
        {
            if( PlayerPrefs.GetInt(Property.SaveVersion() + "GP_LOGINED", Property.FALSE) == Property.FALSE)
            {
                Native.ShowMessage(App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_TITLE)
                    , App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_MESSAGE)
                    , App.UI.GetCommonMessage(Message.Common_msg.ACHIEVEMENT_BUTTONCAPTION)
                );

                StartCoroutine(ShowAchievements(2f));
            }
            else
            {
                StartCoroutine(ShowAchievements());
            }		
        }
   }


    public IEnumerator ShowAchievements(float iDelay = 0.0f)
    {
        yield return new WaitForSeconds(iDelay );

#if UNITY_ANDROID
        if (GooglePlayGameService.Instance != null)
        {
            GooglePlayGameService.Instance.ShowAchievements();
        }
#endif
    }

}
