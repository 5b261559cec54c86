/*
 * A self-destroying component that downloads one texture over HTTP and reports the result through
 * optional callbacks. Load creates a new GameObject holding the loader and stores the parameters,
 * and the download begins in Start. The coroutine waits for it, then calls either the error
 * callback with the message or the load callback with the texture, disposes the request and
 * destroys the object. Cancel stops the coroutine, disposes the request and destroys the object
 * without calling either callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Http経由でテクスチャを読み込む
/// </summary>
public class TextureLoader : MonoBehaviour
{
    protected string mUrl; //URL
    protected float mTimeout; //タイムアウト
    protected Action<Texture2D> mOnLoad; //ロード完了時に呼ばれるコールバック
    protected Action<string> mOnError; //ロードエラー時に呼ばれるコールバック
    protected Action<float> mOnProgressChanged; //プログレスが変わったときに呼ばれるコールバック

    private WWW mWWW;

    /// <summary>
    /// テクスチャをhttpから読み込みます
    /// </summary>
    /// <param name="url">URL</param>
    /// <param name="timeout">タイムアウト</param>
    /// <param name="onLoad">ロード完了時に呼ばれるコールバック</param>
    /// <param name="onError">エラー時に呼ばれるコールバック</param>
    /// <param name="onProgressChanged">プログレスが変わったときに呼ばれるコールバック</param>
    /// <returns></returns>
    public static TextureLoader Load(
        string url,
        float timeout = 0.0f,
        Action<Texture2D> onLoad = null,
        Action<string> onError = null,
        Action<float> onProgressChanged = null)
    {
        // The request is made in Start rather than here, so a loader cancelled before its Start
        // runs never requests anything.
        var loader = new GameObject("TextureLoader").AddComponent<TextureLoader>();

        loader.mUrl = url;
        loader.mTimeout = timeout;
        loader.mOnLoad = onLoad;
        loader.mOnError = onError;
        loader.mOnProgressChanged = onProgressChanged;

        return loader;
    }

	public void Cancel()
	{
		StopAllCoroutines();
		if( mWWW != null )
		{
			mWWW.Dispose();
			mWWW = null;
		}

		Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		mWWW = new WWW (this.mUrl);
		StartCoroutine (loadCoroutine());
	}

	// 読み込み
	IEnumerator loadCoroutine()
	{
		yield return this.mWWW;

		// エラーがあるかどうか
		if(string.IsNullOrEmpty(this.mWWW.error) == false)
		{
			// エラー処理
			if(this.mOnError != null )
			{
				this.mOnError(this.mWWW.error);
			}

		}
		else
		// エラーがない
		{
			// ロード完了のメソッド呼び出し
			if(this.mOnLoad != null){
				this.mOnLoad(this.mWWW.texture);
			}
		}

		// ウェブオブジェクトを開放
		this.mWWW.Dispose();
		this.mWWW = null;

		// 終了したらこのロードイベントクラスを削除
		Destroy(this.gameObject);
	}

	void OnDestroy()
	{
		if( mWWW != null )
		{
			mWWW.Dispose();
			mWWW = null;
		}

		// The callbacks are dropped so a destroyed loader keeps no reference to what they capture.
		this.mOnLoad = null;
		this.mOnError = null;
		this.mOnProgressChanged = null;
	}
}
