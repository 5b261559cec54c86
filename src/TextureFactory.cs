/*
 * Static helpers that save a texture as PNG under the persistent data path, and that download or
 * decode textures. URL loads with a callback are queued and fetched one at a time by coroutines
 * hosted on GameManager's instance. The renderer variant assigns a 4×4 placeholder texture and
 * fills it from the download.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public static class TextureFactory {

	public static List<KeyValuePair<string, Action<Texture2D>> > m_LoadUrlList = new List<KeyValuePair<string, Action<Texture2D> > >();

	public static void SaveTexture(string fileName, Texture2D texture){

		byte[] data = texture.EncodeToPNG();

		using (FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Create))
		{
			using (BinaryWriter writer = new BinaryWriter(fileStream))
			{
				writer.Write(data);
			}
		}
	}

	public static void LoadTexture (string url, Action<Texture2D> callback)
	{
		// A coroutine starts only when the queue is empty; otherwise the request waits until the
		// running coroutine reaches it. The running entry stays at index 0 until its download
		// ends.
		if(m_LoadUrlList.Count <= 0)
		{
			GameManager.Instance.StartCoroutine(LoadTextureCoroutine(url,callback));
		}

		m_LoadUrlList.Add(new KeyValuePair<string, Action<Texture2D>>(url, callback));
	}

	static IEnumerator LoadTextureCoroutine(string url, Action<Texture2D> callback)
	{
		WWW www = new WWW(url);

		yield return www;
		if( www.error == null ){
			// The callback runs only on success; a failed download is dropped silently and the
			// queue moves on.
			callback(www.texture);
		}

		// Removal matches the url and the delegate together and removes the first matching pair,
		// after which the next queued entry, if any, starts.
		www.Dispose ();
		www = null;

		// コールバックを呼び出しリストから削除
		m_LoadUrlList.Remove(new KeyValuePair<string, Action<Texture2D>> (url, callback));

		// 待機キューに次のURLデータがあるなら
		if(m_LoadUrlList.Count  > 0)
		{
			// 再度ロード
			GameManager.Instance.StartCoroutine(LoadTextureCoroutine(m_LoadUrlList[0].Key, m_LoadUrlList[0].Value));
		}
	}
	/// <summary>
	/// 指定したURLからテクスチャをロードし渡されたRendererのメインテクスチャをそれに変更します。
	/// 厳密にはダミーテクスチャを先に適応してから、コールバックでロードしたテクスチャを適応させます。
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="renderer">Renderer.</param>
	/// <param name="format">Format for Dummy Texture.</param>
	public static void LoadTexture (string url, Renderer renderer, TextureFormat format) {
		GameManager.Instance.StartCoroutine (LoadTextureCoroutine (url, renderer, format));
	}
	
	static IEnumerator LoadTextureCoroutine (string url, Renderer renderer, TextureFormat format) {
		renderer.material.mainTexture = new Texture2D (4,4,format, false); // ダミー
		while (true) {
			WWW www = new WWW (url);
			// Wait for download to complete
			yield return www;
			www.LoadImageIntoTexture ((Texture2D)renderer.material.mainTexture);
			www.Dispose ();
		}
	}

	public static Texture LoadTexture (string base64){
		byte[] data = System.Convert.FromBase64String (base64);
		// LoadImage resizes the 1×1 texture to the size of the decoded image.
		Texture2D tex = new Texture2D (1, 1, TextureFormat.RGB24, false);
		tex.LoadImage (data);

		return tex;
	}

	private static void LoadLocalTexture(string fileName, Action<Texture2D> callback){
		string url = "file://" + Path.Combine(Application.persistentDataPath, fileName);
		LoadTexture(url, callback);
	}
}
