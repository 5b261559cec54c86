/*
 * Shows a bobbing record marker with a distance read out in digit sprites. Start runs an endless
 * 0-to-1 ping-pong tween, OnUpdate turns it into the anchor's vertical offset, and Update keeps
 * the marker upright. SetDistance rebuilds the digits, reusing the sprites kept in
 * _distanceNumber.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBRecord : MonoBehaviour {
	public exSprite faceImage;
	public GameObject distance;
	public int	recordValue = 0;
	public EX2D_FacebookPhoto	fb_photo;
	List<exSprite> _distanceNumber = new List<exSprite>();
	UIAnchor _anchor;
	// Use this for initialization
	void Start () 
	{
		_anchor = GetComponent<UIAnchor>();
		
		iTween.ValueTo(
						gameObject, 
						iTween.Hash	(
										"from", 0.0f, 
										"to", 1.0f,
										"islocal", true,
										"looptype", iTween.LoopType.pingPong,
										"easetype", iTween.EaseType.easeInOutQuad,
										"onupdate", "OnUpdate"
									)
					);
	}
	
	void OnUpdate(float value_) 
	{
		// Maps 0..1 to an offset going from 0.2 down to 0.15.
		_anchor.relativeOffset.y = Mathf.Lerp( 0.2f, 0.15f, value_ );
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.localRotation = Quaternion.identity;
	}
	
	public void SetDistance(float num)
	{
		// The distance is truncated, so 12.9 shows as 12.
		List<int> num_list = GameManager.GetNumberList ((int)num);
		int index = 0;
		foreach (int n in num_list) 
		{
			if (_distanceNumber.Count <= index) {
				exSprite obj = (exSprite)exSprite.Instantiate(GameManager.Instance._numberSpr);
				obj.transform.parent = distance.transform;
				// Each later entry sits 40 units further left: index 0 at x -44, index 1 at -84.
				obj.transform.localPosition = new Vector3(-(index * 40) -44, -18.5f, 0);
				obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				_distanceNumber.Add(obj);
			}
			exSprite spr = _distanceNumber[index];
			spr.transform.localRotation = Quaternion.identity;
			spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName("g_figure_" + n.ToString()), false);
			spr.Commit ();
			++index;
		}
		// Removes sprites left from a longer previous number, from the end; for example, 4 sprites
		// and a new 3-entry list destroy one.
		while (index < _distanceNumber.Count) {
			int	last = _distanceNumber.Count - 1;
			exSprite obj = _distanceNumber[last];
			Destroy(obj.gameObject);
			_distanceNumber.RemoveAt(last);
		}
	}
}
