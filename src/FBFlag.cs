/*
 * Flag marker that acts on its first Pass only. It spins six full turns and plays a sound. When it
 * carries another player's record, it also adds one to GameManager's cleared-friend count.
 */
using UnityEngine;

public class FBFlag : MonoBehaviour {
	private bool is_passed = false;
    public GameManager.RecordData recordData = null;
	public EX2D_FacebookPhoto fb_photo;
	public exSpriteBorder flag_border;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Pass() {
		if (!is_passed) {
			iTween.RotateAdd(gameObject, iTween.Hash("y", (360 * 6)));
			GameManager.Instance.PlaySE (GameManager.Se.FBPanel);

            if(recordData != null)
            {
                if (!recordData.isMyself)
                {
                    // 友達抜きクリアチェック
                    GameManager.Instance.totalFriendRecordClearNum += 1;
                }
            }
			
			is_passed = true;
		}
	}
}
