/*
 * Factory for a TextureLoader aimed at a Facebook profile picture. Load creates a new GameObject,
 * adds this component and fills the inherited URL, timeout and callback fields. The Vector2
 * overload only unpacks size into width and height.
 */
using UnityEngine;

public class FacebookPhotoLoader : TextureLoader
{
    private const string URL_FORMAT = "https://graph.facebook.com/{0}/picture?width={1}&height={2}";

    public static FacebookPhotoLoader Load( string uid, float width, float height, float timeout = 0f, System.Action<Texture2D> onLoad = null, System.Action<string> onError = null, System.Action<float> onProgressChanged = null )
    {
        FacebookPhotoLoader loader = new GameObject( "FacebookPhotoLoader" ).AddComponent<FacebookPhotoLoader>();
        // The uid, width and height fill the three placeholders in that order.
        loader.mUrl                 =   string.Format( URL_FORMAT, uid, width, height );
        loader.mTimeout             =   timeout;
        loader.mOnLoad              =   onLoad;
        loader.mOnError             =   onError;
        loader.mOnProgressChanged   =   onProgressChanged;

        return loader;
    }

    public static FacebookPhotoLoader Load( string uid, Vector2 size, float timeout = 0f, System.Action<Texture2D> onLoad = null, System.Action<string> onError = null, System.Action<float> onProgressChanged = null )
    {
        return Load( uid, size.x, size.y, timeout, onLoad, onError, onProgressChanged );
    }
}
