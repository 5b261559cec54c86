using UnityEngine;

// ポーズメニュー制御
public class UIPauseMenu : UIRetryMenuBase
{
    //--------------------------------
    // Buttonの情報
    //--------------------------------
    GameObject	m_PanelButton;
    GameObject  m_PanelButtonStageSelect;

    ButtonCallbackInfo[]	m_ButtonInfo = new ButtonCallbackInfo[]{
         new ButtonCallbackInfo("Panel Button/Button Title", "OnPushReturnTitle")
        ,new ButtonCallbackInfo("Panel Button/Button Retry", "OnPushRetry")
        ,new ButtonCallbackInfo("Panel Button/HowTo", "OnPushHowTo")
        ,new ButtonCallbackInfo("Panel Button/RecommendApplication", "OnPushRecommendApplication")
        ,new ButtonCallbackInfo("Panel Button/Pricy", "OnPushPrivacyPlicy")
        
        ,new ButtonCallbackInfo("Panel Button StageSelect/Button Title", "OnPushReturnTitle")
        ,new ButtonCallbackInfo("Panel Button StageSelect/Button Retry", "OnPushRetry")
        ,new ButtonCallbackInfo("Panel Button StageSelect/Button StageSelect", "OnPushStageSelect")
        ,new ButtonCallbackInfo("Panel Button StageSelect/HowTo", "OnPushHowTo")
        ,new ButtonCallbackInfo("Panel Button StageSelect/RecommendApplication", "OnPushRecommendApplication")
        
        ,new ButtonCallbackInfo("Panel Front/Button Close", "OnPushClose")
    };

    //-------------------------------------
    // Awake
    //-------------------------------------
    void Awake()
    {
        for (int i = 0; i < m_ButtonInfo.GetLength(0); i++)
        {
            AttachEventToButtonMessage(ref m_ButtonInfo[i]);
        }

        m_PanelButton = transform.FindChild("Panel Button").gameObject;
        m_PanelButtonStageSelect = transform.FindChild("Panel Button StageSelect").gameObject;
    }

    //-------------------------------------
    // 表示開始演出.
    //-------------------------------------
    public override void Open()
    {
        base.Open();

        // ステージセレクトの有無でボタンの内容を変える
        if (App.GameControl.UseStageSelect)
        {
            NGUITools.SetActive(m_PanelButton, false);
        }
        else
        {
            NGUITools.SetActive(m_PanelButtonStageSelect, false);
        }

    }


    //-------------------------------------
    //「他のアプリ開くボタン」のイベント
    //-------------------------------------
    void OnPushRecommendApplication()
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
                OnButtonPush(() =>
                {
                    App.UI.RecommendApp.Open();
                    App.UI.RecommendApp.SetCloseButtonEvent(gameObject, "OnCloseWevbiew");
                });
            }
        }
    }

    //-------------------------------------
    // Webビューのイベント
    //-------------------------------------
    void OnEvent(string message)
    {

        // アプリダウンロードリンク
        if (message.Contains("http"))
        {
            Application.OpenURL(message);
        }
    }

    //-------------------------------------
    // Webビューが閉じられたときの処理
    //-------------------------------------
    void OnCloseWevbiew()
    {
        App.UI.RecommendApp.Close();
        ButtonLock = false;
    }

    //-------------------------------------
    //「プライバシーポリシーボタン」のイベント
    //-------------------------------------
    void OnPushPrivacyPlicy()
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
                App.UI.PrivacyPolicy.Open();
                App.UI.PrivacyPolicy.SetCloseButtonEvent(gameObject, "OnCloseWevbiewPrivacyPlicy");
            });


        }
    }

    //-------------------------------------------
    // プライバシーポリシーが閉じられたときの処理
    //-------------------------------------------
    void OnCloseWevbiewPrivacyPlicy()
    {
        App.UI.PrivacyPolicy.Close();
        ButtonLock = false;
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
    // HowTo閉じるボタンを押したときの処理
    //----------------------------------------------
    void OnPushCloseHowTo()
    {
        App.UI.DispFade(0f);
        App.UI.HowTo.Close();

        ButtonLock = false;
    }



    //----------------------------------------------
    // 閉じるボタン押下時のイベント
    //----------------------------------------------
    void OnPushClose()
    {
        OnButtonPush(() =>
            {
                Close();
                App.GameControl.SendMessage("OnRequestClosePauseMenu");
                ButtonLock = false;
            }
        );
    }
}
