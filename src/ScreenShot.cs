using UnityEngine;

/// <summary>
/// Copies what is on the screen into a new texture.
/// </summary>
public class ScreenShot
{
	public Texture2D Capture()
	{
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		return texture;
	}
}
