using UnityEngine;

public class BestRecordUpdate : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Bounces 20 units to the right of where it was placed and back, a quarter second each
		// way, looping with no end.
		Vector3 pos = transform.localPosition;
		
		iTween.MoveTo(
						gameObject, 
						iTween.Hash	(
										"position", pos + new Vector3(20, 0, 0), 
										"islocal", true,
										"time", 0.25f,
										"looptype", iTween.LoopType.pingPong,
										"easetype", iTween.EaseType.easeOutQuad
									)
					);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
