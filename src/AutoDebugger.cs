/*
 * Debug switch for auto mode and game speed. In non-release builds it copies its inspector values
 * into Property.auto and Time.timeScale every frame and draws an on-screen toggle; in release
 * builds it forces both off and does nothing further.
 */
using UnityEngine;

public class AutoDebugger : MonoBehaviour
{
	static AutoDebugger Instance;
    [SerializeField]
    private bool m_IsAutoMode       =   false;
    [SerializeField]
    private float m_TimeScareRate       =  1f;

    /// <summary>
    /// Instance is set in Start, so these static properties throw if read before that runs.
    /// </summary>
    public static bool IsAutoMode   {   get { return Instance.m_IsAutoMode; }}
    public static float TimeScareRate   {   get { return Instance.m_TimeScareRate; }}

	// Use this for initialization
	void Start ()
	{
		Instance = this;

		if (Property.release) {
			Property.auto = false;
			
			m_IsAutoMode = false;
			m_TimeScareRate = 1;
			return;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Property.release) {
			return;
		}

		Property.auto = m_IsAutoMode;

		Time.timeScale = m_TimeScareRate;
	}

	void OnGUI ()
	{
		if (Property.release) {
			return;
		}

		// Scale factors against a 960x480 layout; the button ends at 832+128 = 960, the right edge
		// of the screen.
		float sw = Screen.width / 960.0f;
		float sh = Screen.height / 480.0f;

		if (GUI.Button (new Rect (832 * sw, 80 * sh, 128 * sw, 64 * sh), Property.auto ? "DEBUG" : "NORMAL")) {
			Property.auto = !Property.auto;
			
			// Both flags are flipped because Update copies m_IsAutoMode over Property.auto each
			// frame; flipping only Property.auto would be undone on the next frame.
			m_IsAutoMode = !m_IsAutoMode;
		}
	}
}
