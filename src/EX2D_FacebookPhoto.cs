/*
 * Shows a Facebook user's profile picture on an exSprite and can open that user's profile page in
 * a browser. Refresh cancels any loader still running, then requests a picture sized to the
 * sprite's width and height. The success callback puts the texture on the sprite's material, and
 * both callbacks clear the loader reference. Disabling the object cancels a pending load.
 */
using UnityEngine;

public class EX2D_FacebookPhoto: MonoBehaviour {
    private const string ProfileURL = "http://www.facebook.com/profile.php?id={0}";

    [SerializeField]
    private string m_UID;

    [SerializeField]
    private exSprite m_Sprite;

    private FacebookPhotoLoader mLoader;

    private void Start() {
        if (m_Sprite == null) {
            m_Sprite = gameObject.GetComponentInChildren<exSprite>();
        }

        Refresh();
    }

    public void Refresh(string uid) {
        m_UID = uid;
        Refresh();
    }

    public void Refresh() {
        // Without a user id or a sprite there is nothing to load, so any previously shown picture
        // stays in place.
        if (string.IsNullOrEmpty(m_UID) || m_Sprite == null) {
            return;
        }

        if( mLoader != null ) {
            mLoader.Cancel();
        }

        mLoader = FacebookPhotoLoader.Load(
            m_UID,
            m_Sprite.width,
            m_Sprite.height,
            0,
            (t) => {
                m_Sprite.renderer.material.SetTexture("_MainTex", t);
                mLoader = null;
            },
            (e) => {
                Debug.LogError(e);
                mLoader = null;
            });
    }

    private void OnDisable() {
        if( mLoader != null ) {
            mLoader.Cancel();
            mLoader = null;
        }
    }

    public exSprite PhotoSprite { get { return m_Sprite; } }

    public string UID {
        get { return m_UID; }
    }

    public void ShowProfile( GameObject button ) {
        if( !string.IsNullOrEmpty(m_UID) ) {
            Application.OpenURL(string.Format(ProfileURL, m_UID));
        }
    }

}
