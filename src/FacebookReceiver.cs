/*
 * Holds one pending callback per kind of Facebook request and hands parsed results to it when the
 * matching completion or error handler runs with the raw string payload. Each handler copies its
 * callback, clears the field, then invokes the copy, so a response is delivered at most once and a
 * callback may register the next request. Registering again before a response replaces the earlier
 * callback, which is then never called. Data errors reach the callback as a null result with a
 * failed FacebookOperationResult wrapping the payload text; boolean outcomes share a single
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Util;

/**
 *
 * Callback
 *
 */
public class FacebookReceiver : Singleton<FacebookReceiver>
{
    /// <summary>
    /// FBAPIタイムアウト時間（秒）
    /// </summary>
    public const float TimeOut = 5.0f;

    /// <summary>
    /// デリゲート
    /// </summary>
    private Action<List<FacebookUserData>, FacebookOperationResult> userDataDelegates;
    private Action<List<FacebookUserScoreData>, FacebookOperationResult> userScoreDataDelegates;
    private Action<FacebookUserScoreData, FacebookOperationResult> userScoreDataDelegate;
    private Action<FacebookUserData, FacebookOperationResult> userDataDelegate;
    /// <summary>
    /// Shared by login, logout, score posting, wall and photo posts, and app request posting and
    /// deletion; see InvokeBoolDeleate.
    /// </summary>
    private Action<bool> boolDelegate;
    private Action<List<FacebookAppRequestData>, FacebookOperationResult> apprequestDataDelegate;

    /**
     *
     * Delegates
     *
     */
    public void RegestUserDataDelegate(Action<FacebookUserData, FacebookOperationResult> callback)
    {
        this.userDataDelegate = callback;
        StartCoroutine(UserDataDelegatesTimeOut(TimeOut));
    }

    IEnumerator UserDataDelegateTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
    }

    public void RegestUserDatasDelegate(Action<List<FacebookUserData>, FacebookOperationResult> callback)
    {
        this.userDataDelegates = callback;
        StartCoroutine(UserDataDelegatesTimeOut(TimeOut));
    }

    IEnumerator UserDataDelegatesTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
    }

    public void RegestUserScoreDataDelegate(Action<FacebookUserScoreData, FacebookOperationResult> callback)
    {
        this.userScoreDataDelegate = callback;
        StartCoroutine(UserScoreDataDelegateTimeOut(TimeOut));
    }

    public void RegestUserScoreDatasDelegate(Action<List<FacebookUserScoreData>, FacebookOperationResult> callback)
    {
        this.userScoreDataDelegates = callback;
        StartCoroutine(UserScoreDataDelegateTimeOut(TimeOut));
    }

    /// <summary>
    /// Clears the pending friends or users callback, so a later response for it is dropped.
    /// </summary>
    public void UnRegestUserDatasDelegate(Action<List<FacebookUserData>> callback)
    {
        this.userDataDelegates = null;
        StartCoroutine(UserScoreDataDelegateTimeOut(TimeOut));
    }

    IEnumerator UserScoreDataDelegateTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
    }

    /// <summary>
    /// Replaces any boolean callback not yet invoked.
    /// </summary>
    public void RegestBoolDelegate(Action<bool> callback)
    {
        this.boolDelegate = callback;
    }

    public void RegestAppRequestDatasDelegate(Action<List<FacebookAppRequestData>, FacebookOperationResult> callback)
    {
        this.apprequestDataDelegate = callback;
        ApprequestDataDelegateTimeOut(TimeOut);
    }

    IEnumerator ApprequestDataDelegateTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
    }

    /**
     *	@brief リクエスト取得完了
     *
     */
    void OnGetAppRequestsCompleted(string param)
    {
        var callback = apprequestDataDelegate;
        apprequestDataDelegate = null;

        if (callback != null)
        {
            // An empty JSON array gives an empty list, still reported as success.
            List<FacebookAppRequestData> requestData = JsonMapper.ToObject<List<FacebookAppRequestData>>(param);
            callback(requestData, new FacebookOperationResult(true));
        }
    }

    void OnGetAppRequestsError(string param)
    {
        var callback = apprequestDataDelegate;
        apprequestDataDelegate = null;

        if (callback != null)
        {
            callback(null, new FacebookOperationResult(false, new Exception(param)));
        }
    }

    /**
     *	@breif リクエスト削除完了
     *
     */
    void OnDeleteAppRequestCompleted()
    {
        InvokeBoolDeleate(true);
    }

    void OnDeleteAppRequestError(string param)
    {
        InvokeBoolDeleate(false);
    }


    /**
     *	@breif リクエスト投稿完了
     *
     */
    void OnPostAppRequestCompleted()
    {
        InvokeBoolDeleate(true);
    }

    void OnPostAppRequestError(string param)
    {
        InvokeBoolDeleate(false);
    }

    /**
    *
    * General
    *
    */

    void OnGetMeCompleted(string param)
    {
        var callback = userDataDelegate;
        userDataDelegate = null;

        // Without GameManager.Service the callback has already been cleared and is dropped
        // uncalled.
        if (callback != null && GameManager.Service != null)
        {
            List<FacebookUserData> userData = JsonMapper.ToObject<List<FacebookUserData>>(param);
            // The first parsed entry becomes the shared profile and is what the callback receives;
            // an empty list makes this index throw.
            GameManager.Service.Facebook.Profile = userData[0];
            callback(GameManager.Service.Facebook.Profile, new FacebookOperationResult(true));
        }
    }

    void OnGetMeError(string param)
    {
        var callback = userDataDelegate;
        userDataDelegate = null;

        if (callback != null)
        {
            callback(null, new FacebookOperationResult(false, new Exception(param)));
        }
    }


    /*
     *	@breif フレンド取得完了
     */
    void OnGetFriendsCompleted(string param)
    {
        // Logs the raw payload outside release builds before parsing.
        CheckJsonData(param);

        var callback = userDataDelegates;
        userDataDelegates = null;

        if (callback != null)
        {
            List<FacebookUserData> userData = JsonMapper.ToObject<List<FacebookUserData>>(param);
            callback(userData, new FacebookOperationResult(true));
        }
    }

    void OnGetFriendsError(string param)
    {
        var callback = userDataDelegates;
        userDataDelegates = null;

        if (callback != null)
        {
            callback(null, new FacebookOperationResult(false, new Exception(param)));
        }
    }

    /**
     *	@breif Login完
     */
    void OnLoginCompleted(string param)
    {
        InvokeBoolDeleate(true);
    }

    void OnLoginError(string param)
    {
        InvokeBoolDeleate(false);
    }
    
    /**
     *	@breif ユーザー取得
     *
     */
    void OnGetUsersCompleted(string param)
    {
        // Friends and users responses share the userDataDelegates slot, so the pending callback
        // receives whichever of the two is handled first.
        var callback = userDataDelegates;
        userDataDelegates = null;

        if (callback != null)
        {
            List<FacebookUserData> userData = JsonMapper.ToObject<List<FacebookUserData>>(param);
            callback(userData, new FacebookOperationResult(true));
        }
    }

    void OnGetUsersError(string param)
    {
        var callback = userDataDelegates;
        userDataDelegates = null;

        if (callback != null)
        {
            callback(null, new FacebookOperationResult(false, new Exception(param)));
        }
    }

    /**
     *
     * Score
     *
     */

    public void OnGetScoresCompleted(string param)
    {
        // Expects a JSON array of result sets, each an object with "name" and "fql_result_set";
        // the "scores" set holds user_id and value rows and the "users" set holds user rows keyed
        // by "uid". Users gain a score field and become FacebookUserScoreData feeding both pending
        // callbacks.
        CheckJsonData(param);
        var listCallback = userScoreDataDelegates;
        userScoreDataDelegates = null;
        var singleCallback = userScoreDataDelegate;
        userScoreDataDelegate = null;

        if (listCallback != null || singleCallback != null)
        {
            JsonData json_data = JsonMapper.ToObject (param);
            JsonData scores = null;
            JsonData users = null;
            // If a name appears twice, the later set wins; entries with other names are ignored.
            for (int i = 0; i < json_data.Count; i++) {
                switch (json_data [i] ["name"].ToString ()) {
                    case "scores":
                        scores = json_data [i] ["fql_result_set"];
                        break;
                    case "users":
                        users = json_data [i] ["fql_result_set"];
                        break;
                }
            }

            // Both callbacks were cleared above, so on either early return neither is called.
            if(scores == null)
            {
                Debug.Log("scores null");
                return;
            }

            if(users == null)
            {
                Debug.Log("users null");
                return;
            }

            // Pass 0 sets every user's score to a long 0; pass 1 overwrites it where a score row's
            // user_id equals the user's uid as text. The zero write repeats once per score row,
            // and with an empty scores set neither pass runs, leaving users without a score field.
            // Example: users with uid 10 and 20 and one row {user_id 20, value "150"} end with
            // scores 0 and 150.
            for (int i = 0; i < 2; i++) 
            {
                for (int u = 0; u < users.Count; u++) 
                {
                    for (int s = 0; s < scores.Count; s++) 
                    {
                        JsonData user_data = users[u];
                        
                        if (i == 0) 
                        {
                            user_data["score"] = 0;
                            user_data["score"].SetJsonType(JsonType.Long);
                        }
                        else 
                        {
                            JsonData score_data = scores[s];

                            if (Convert.ToString(score_data["user_id"]) == Convert.ToString(user_data["uid"]))
                            {
                                // The value is parsed from text as a 32-bit unsigned number, so a
                                // negative or non-numeric value throws here.
                                user_data["score"] = (long)Convert.ToUInt32 (score_data["value"].ToString());
                            }
                        }
                    }
                }
            }

            // Builds the typed records by serialising the edited users set back to JSON.
            List<FacebookUserScoreData> scoreDatas = JsonMapper.ToObject<List<FacebookUserScoreData>>(users.ToJson());
            if(singleCallback != null)
            {
                // The single-score callback gets the first user row, whatever its uid; an empty
                // users set throws here.
                singleCallback(scoreDatas[0], new FacebookOperationResult(true));
            }
            if(listCallback != null)
            {
                listCallback(scoreDatas, new FacebookOperationResult(true));
            }
        }
    }

    void OnGetScoresError(string param)
    {
        // Both score callbacks are cleared and each one present gets a null result.
        var listCallback = userScoreDataDelegates;
        userScoreDataDelegates = null;
        var singleCallback = userScoreDataDelegate;
        userScoreDataDelegate = null;

        if (listCallback != null)
        {
            listCallback(null, new FacebookOperationResult(false, new Exception(param)));
        }

        if(singleCallback != null)
        {
            singleCallback(null, new FacebookOperationResult(false, new Exception(param)));
        }
    }

    void OnPostScoreCompleted()
    {
        InvokeBoolDeleate(true);
    }

    void OnPostScoreError(string param)
    {
        InvokeBoolDeleate(false);
    }

    void OnPostToWallCompleted()
    {
        InvokeBoolDeleate(true);
    }

    void OnPostToWallError(string param)
    {
        InvokeBoolDeleate(false);
    }
    
    void OnPostPhotoCompleted()
    {
        InvokeBoolDeleate(true);
    }

    void OnPostPhotoError(string param)
    {
        InvokeBoolDeleate(false);
    }

    /// <summary>
    /// Takes and clears the one shared boolean callback, so only the first bool-reporting handler
    /// to run reaches it and later ones find null.
    /// </summary>
    void InvokeBoolDeleate(bool param)
    {
        var callback = boolDelegate;
        boolDelegate = null;
        
        if (callback != null)
        {
            callback(param);
        }
    }

    /// <summary>
    /// Prints the raw payload only when Property.release is false.
    /// </summary>
    void CheckJsonData(string jsonString)
    {
        if(!Property.release)
            Debug.Log(jsonString);
    }
}
