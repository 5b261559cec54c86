/*
 * Fetches a recommendation list as JSON and turns up to m_ShowCount entries into tappable icon
 * buttons stacked inside the background sprite. Start finds the background and shader. requestJSON
 * then records each entry's url and title in two parallel lists and starts one requestImage
 * coroutine per entry, passing its index. Each icon button is named ICON_PREFIX plus that index,
 * and OnButtonPressed parses the name back to find the url to open and the title to track. A
 * failed request deactivates the whole object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class UIResultAds : MonoBehaviour{
	private string m_url;
	private bool m_requested = false;
	
	[SerializeField] private GameObject m_LinkButtonPrefab;
	[SerializeField] private Vector2 m_IconSize;
	[SerializeField] private int m_ShowCount = 3;

	private Transform m_SpriteBg;
	private List<string> m_urlList = new List<string>();
	private List<string> m_titleList = new List<string>();

	private static readonly string ICON_PREFIX = "AdsIcon_";

	private Shader m_IconShader;

	void Start( ){
		if( m_requested ){
			return;
		}
		m_SpriteBg = transform.FindChild("Sprite (BackGround)");
		m_IconShader = Shader.Find("Unlit/Transparent Colored");
		
		StartCoroutine( this.requestJSON() );
	}

	IEnumerator requestJSON(){
		m_url = Property.ApiUrl + "ads/recommendations?app=" + Property.BundleIdentifier + "&market=" + GameControllerBase.MarketName();
		WWW www = new WWW(m_url);

		yield return www;

		// m_requested is set only when a non-empty body arrived, so an empty reply leaves Start
		// free to request again.
		if(string.IsNullOrEmpty(www.text) == false) {
			m_requested = true;
			IDictionary jsonData = (IDictionary)Json.Deserialize(www.text);
			
			if(jsonData != null && jsonData["ads"] != null){
				int index = 0;
				IList ads = (IList)jsonData["ads"];
				foreach(IDictionary ad in ads){
					m_urlList.Add((string)ad["url"]);
					m_titleList.Add((string)ad["title"]);
					StartCoroutine(requestImage( (string)ad["icon"], (string)ad["title"], index, true ));
					index++;

					// The check runs after the increment, so m_ShowCount 3 keeps entries 0 to 2. A
					// count of 0 or less never matches and keeps every entry.
					if( m_ShowCount == index ){
						break;
					}
				}
			}	
		}
		
		if(www.error != null){
			this.gameObject.SetActive(false);
		}
		www.Dispose();
	}

	IEnumerator requestImage( string iconurl, string title, int index, bool isNew ){
		WWW www = new WWW(iconurl);
		yield return www;

		// Icons may finish in any order, but each keeps the index it was started with. Positions
		// and name lookups therefore stay aligned even when an icon is skipped.
		Texture2D tex = www.texture;
		if( tex != null ) {

			//レコメンドサーバがエラーの場合、8x8のテクスチャが返ってくるため除外
			if(tex.width == 8 && tex.height == 8) {
				www.Dispose();
				yield break;
			}

			GameObject button = Instantiate(m_LinkButtonPrefab) as GameObject;

			Transform trans = button.transform;
			trans.parent = this.transform;
			trans.name = ICON_PREFIX + index;
			trans.localScale = m_IconSize;
			// Rows split the background height into m_ShowCount+1 steps down from its top edge,
			// then are raised by 50. With height 600 and 3 icons, y is 200, 50 and -100.
			trans.localPosition = new Vector3( 0, m_SpriteBg.localScale.y * 0.5f - ( (index + 1) * m_SpriteBg.localScale.y / (m_ShowCount+1) ) + 50, -1);

			Material material = new Material(m_IconShader);
			material.mainTexture = tex;

			button.GetComponent<UITexture>().material = material;
			button.GetComponentInChildren<TextMesh>().text = title;

			//サイズ可変
			TweenScale tweenScale = button.GetComponent<TweenScale>();
			tweenScale.duration = 1.0f;
			tweenScale.from = m_IconSize;
			tweenScale.to = m_IconSize * 1.05f;
			tweenScale.Play(true);

			UIButtonMessage buttonMessage = button.GetComponent<UIButtonMessage>();
			if(buttonMessage != null) {
				buttonMessage.target = this.gameObject;
				buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			}
		}
		www.Dispose();
	}

	public void OnButtonPressed( GameObject Icon ){
		// The tapped button passes itself. The name "AdsIcon_2" yields 2, the index into both
		// lists.
		int tappedIndex = int.Parse(Icon.name.Replace( ICON_PREFIX, string.Empty ));
		Application.OpenURL(m_urlList[tappedIndex]);
		Native.TrackPageView("/result_ad/" + m_titleList[tappedIndex]);
	}
}
