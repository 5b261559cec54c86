/*
 * Places a panel at a normalized viewport point on a design 480 units high, with x scaled by the
 * screen aspect. In edit mode the gizmo pass uses 800 by 480 instead.
 */
using UnityEngine;
using ex2D;

public class PanelViewport : MonoBehaviour
{
	public const int TARGET_SCREEN_WIDTH = 800;
	public const int TARGET_SCREEN_HEIGHT = 480;

	public Vector2 Viewport;
	
	// Use this for initialization
	void Start ()
	{
		SetViewport();
	}

	public void SetViewport()
	{
		Vector3 aPoint = transform.localPosition;
		// Viewport (1, 0.5) at 1280 by 720 gives x = 0.5·480·1280/720 ≈ 426.7, y = 0.
		transform.localPosition = new Vector3((Viewport.x - 0.5f) * TARGET_SCREEN_HEIGHT * Screen.width / Screen.height, (Viewport.y - 0.5f) * TARGET_SCREEN_HEIGHT, aPoint.z);
	}

	void OnDrawGizmos()
	{
		if(Application.isPlaying == false)
		{
			Vector3 aPoint = transform.localPosition;
			transform.localPosition = new Vector3((Viewport.x - 0.5f) * TARGET_SCREEN_HEIGHT * TARGET_SCREEN_WIDTH / TARGET_SCREEN_HEIGHT, (Viewport.y - 0.5f) * TARGET_SCREEN_HEIGHT, aPoint.z);
		}
	}

	public void Reset()
	{
		SetViewport();
	}
}
