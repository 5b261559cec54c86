using UnityEngine;

/// <summary>
/// Only the empty Unity template; it holds no state logic.
/// </summary>
public class AppStateLine : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
