/*
 * Forwards Facebook requests to a static Java class through AndroidJavaClass and, for requests
 * with a result, registers the caller's callback with the FacebookReceiver singleton. Each method
 * that reaches the Java class first returns early when it hasn't been created by Init, so a
 * callback passed then is never invoked. Results arrive later through the receiver; only
 * GetAccessToken and IsVaildSession return native values directly. User id and permission arrays
 * are flattened to one comma-separated string by FormatIDs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class FacebookService : Singleton<FacebookService>
{

    /// <summary>
    /// Static and created in Init; null until then.
    /// </summary>
    private static AndroidJavaClass native;

    [NonSerialized]
    public FacebookUserData Profile = new FacebookUserData();

    protected override void Init()
	{
        native = new AndroidJavaClass("jp.brarovik.services.social.FacebookNative");
    }
    
    /**
     *
     * 自分
     *
     */
     public void GetMe(Action<FacebookUserData, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        // Registration follows the native call, so the receiver finds this callback only for a
        // response handled after this method returns; a second call before then replaces it.
        native.CallStatic("getMe");
        Singleton<FacebookReceiver>.Instance.RegestUserDataDelegate(callback);
    }


    /**
     *
     * フレンド
     *
     */
    public void GetFriends(Action<List<FacebookUserData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("getFriends");
        Singleton<FacebookReceiver>.Instance.RegestUserDatasDelegate(callback);
    }

    public void GetFriends(bool appUser, Action<List<FacebookUserData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        // Uses the same receiver slot as GetFriends and GetUsers.
        native.CallStatic("getFriends", appUser);
        Singleton<FacebookReceiver>.Instance.RegestUserDatasDelegate(callback);
    }

    public void GetUsers(string[] uids, Action<List<FacebookUserData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("getUsers", FormatIDs(uids));
        Singleton<FacebookReceiver>.Instance.RegestUserDatasDelegate(callback);
    }

    /**
     * 投稿
     */ 
    public void PostToWall(string link_url, string title, string description, string picture_url)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("postToWall", link_url, title, description, picture_url);
    }

    public void PostToWall(string message, string link_url, string title, string caption, string description, string picture_url)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("postToWall", message, link_url, title, caption, description, picture_url);
    }

    /**
    *
    * Score
    * 
    */

    public void GetFriendScores(Action<List<FacebookUserScoreData>, FacebookOperationResult> callback)
    {
        // Defaults to also requesting the player's own score.
        GetFriendScores(true, callback);
    }

    public void GetFriendScores(bool requestMyScore, Action<List<FacebookUserScoreData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("getFriendScores", requestMyScore);
        Singleton<FacebookReceiver>.Instance.RegestUserScoreDatasDelegate(callback);
    }

    /// <summary>
    /// Returns false only when the Java class is missing; true means the request was sent, not that
    /// it succeeded.
    /// </summary>
    public bool GetMyScore(Action<FacebookUserScoreData, FacebookOperationResult> callback)
    {
        if (native == null) {
            return false;
        }

        native.CallStatic("getMyScore");
        Singleton<FacebookReceiver>.Instance.RegestUserScoreDataDelegate(callback);
        return true;
    }


    public void GetUserScores(string[] uids, bool requestMyScore, Action<List<FacebookUserScoreData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("getUserScores", FormatIDs(uids), requestMyScore);
        Singleton<FacebookReceiver>.Instance.RegestUserScoreDatasDelegate(callback);
    }

    /// <summary>
    /// Registers no callback, so a boolean callback still pending from another request receives
    /// this post's result.
    /// </summary>
    public void PostScore(int score)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("postScore", score);
    }

    public void PostScore(int score, Action<bool> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("postScore", score);
        Singleton<FacebookReceiver>.Instance.RegestBoolDelegate(callback);
    }

    /*
     *
     * AppRequest
     *
     */
    public void GetAppRequests(Action<List<FacebookAppRequestData>, FacebookOperationResult> callback)
    {
        // Passes a null id, and the next overload a null sender_uid, so the Java side receives
        // nulls for both.
        GetAppRequests(null, callback);
    }
    public void GetAppRequests(string id, Action<List<FacebookAppRequestData>, FacebookOperationResult> callback)
    {
        GetAppRequests(id, null, callback);
    }

    public void GetAppRequests(string id, string sender_uid, Action<List<FacebookAppRequestData>, FacebookOperationResult> callback)
    {
        if (native == null) {
            return;
        }
        native.CallStatic("getAppRequests", id, sender_uid);
        Singleton<FacebookReceiver>.Instance.RegestAppRequestDatasDelegate(callback);
    }

    /// <summary>
    /// Like PostScore(int), leaves the shared boolean callback untouched.
    /// </summary>
    public void DeleteAppRequest(string id)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("deleteAppRequest", id);

    }

    public void DeleteAppRequest(string id, Action<bool> callback)
    {
        if (native == null) {
            return;
        }

        native.CallStatic("deleteAppRequest", id);

        Singleton<FacebookReceiver>.Instance.RegestBoolDelegate(callback);
    }

    public void PostAppRequest(object data)
    {
        if (native == null) {
            return;
        }

        // A null object goes through as a null string; anything else is serialised to JSON with
        // LitJson.
        native.CallStatic("postAppRequest", data == null ? (string)data : JsonMapper.ToJson(data));

    }

    public void PostAppRequest(string message)
    {
        // Uses an empty title and ends in the five-argument overload with no recipients, no data
        // and frictionless false.
        PostAppRequest(string.Empty, message);
    }

    public void PostAppRequest(string title, string message)
    {
        // This path and PostAppRequest(string) are the only defaults that send frictionless false.
        PostAppRequest((string[])null, title, message, null, false);
    }

    public void PostAppRequest(string[] uids, string title, string message)
    {
        PostAppRequest(uids, title, message, null);
    }

    public void PostAppRequest(string[] uids, string title, string message, bool frictionless)
    {
        PostAppRequest(uids, title, message, null, frictionless);
    }

    public void PostAppRequest(string[] uids, string message)
    {
        PostAppRequest(uids, null, message, null);
    }

    public void PostAppRequest(string[] uids, string message, bool frictionless)
    {
        PostAppRequest(uids, null, message, null, frictionless);
    }

    public void PostAppRequest(string[] uids, string message, object data)
    {
        PostAppRequest(uids, null, message, data, true);
    }

    public void PostAppRequest(string[] uids, string message, object data, bool frictionless)
    {
        PostAppRequest(uids, null, message, data, frictionless);
    }

    public void PostAppRequest(string[] uids, string title, string message, object data)
    {
        // Fills frictionless with true; the (uids, title, message) and (uids, message) overloads
        // also land here.
        PostAppRequest(uids, title, message, data, true);
    }

    public void PostAppRequest(string[] uids, string title, string message, object data, bool frictionless)
    {
        if (native == null) {
            return;
        }

        // Null or empty uids become an empty string through FormatIDs.
        native.CallStatic("postAppRequest", FormatIDs(uids), title, message, data == null ? (string)data : JsonMapper.ToJson(data), frictionless);
    }

    public void PostPhoto(string message, Texture2D texture)
    {
        if (native == null) {
            return;
        }
        // The texture is encoded to PNG and passed as a Base64 string; EncodeToPNG needs a
        // readable texture.
        native.CallStatic("postPhoto", message, Convert.ToBase64String(texture.EncodeToPNG()));
    }
    /**
    *
    * @brief General
    * 
    */

    public void Logout(string[] permissions, Action<bool> callback)
    {
        if (native == null) {
            return;
        }

        // The result arrives on the shared boolean callback.
        native.CallStatic("logout");
        Singleton<FacebookReceiver>.Instance.RegestBoolDelegate(callback);
    }

    public void Login(string[] permissions)
    {
        if (native == null) {
            return;
        }

        // Registers no callback; the login outcome goes to whatever boolean callback is pending.
        native.CallStatic("login", FormatIDs(permissions));
    }

    public void Logout()
    {
        if (native == null) {
            return;
        }

        native.CallStatic("logout");
    }

    public string GetAccessToken()
    {
        if (native == null) {
            return string.Empty;
        }

        return native.CallStatic<string>("getAccessToken");
    }

    static public bool IsVaildSession()
    {
        if (native == null) {
            return false;
        }

        // Static, so it reads the shared native field; false before Init.
        return native.CallStatic<bool>("isVaildSession");
    }

    string FormatIDs(string[] uids)
    {
        string ids = string.Empty;

        // Null or empty arrays give an empty string, otherwise ids joined by commas: {"12","34"}
        // becomes "12,34".
        if (uids != null && 0 < uids.Length)
            ids = string.Join(",", uids);

        return ids;
    }
}
