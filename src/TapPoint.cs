/*
 * Shrinks the object's height to zero over 0.25 s when GameManager's reversed flag differs from
 * its own isReverse, and grows it back to its starting height when they match again. isIdle blocks
 * a new tween until the running one's completion callback fires, and isValid records whether the
 * object is currently shown.
 */
using UnityEngine;

public class TapPoint : MonoBehaviour {
	
	private bool isValid = true;
	
	private bool isIdle = true;
	
	public bool isReverse;
	
	private float backup_scale_y;
	
	void Start () {
		// Captured once and used as the restore target for every grow tween.
		backup_scale_y = transform.localScale.y;
	}
	
	void Update () {
		if(isReverse)
		{
			if(Singleton<GameManager>.GetInstance().isReversed == false)
			{
				if(isValid == true && isIdle == true)
				{
					iTween.ScaleTo(gameObject, iTween.Hash("y", 0f, "islocal", true, "time", 0.25f, "oncomplete", "OnCompleteOut"));
					isIdle = false;
				}
			}
			else
			{
				if(isValid == false && isIdle == true)
				{
					iTween.ScaleTo(gameObject, iTween.Hash("y", backup_scale_y, "islocal", true, "time", 0.25f, "oncomplete", "OnCompleteIn"));
					isIdle = false;
				}
			}
		}
		else
		{
			if(Singleton<GameManager>.GetInstance().isReversed == true)
			{
				if(isValid == true && isIdle == true)
				{
					iTween.ScaleTo(gameObject, iTween.Hash("y", 0f, "islocal", true, "time", 0.25f, "oncomplete", "OnCompleteOut"));
					isIdle = false;
				}
			}
			else
			{
				if(isValid == false && isIdle == true)
				{
					iTween.ScaleTo(gameObject, iTween.Hash("y", backup_scale_y, "islocal", true, "time", 0.25f, "oncomplete", "OnCompleteIn"));
					isIdle = false;
				}
			}
		}
	}
	
	void OnCompleteIn()
	{
		isIdle = true;
		isValid = true;
	}
	
	void OnCompleteOut()
	{
		isIdle = true;
		isValid = false;
	}
}
