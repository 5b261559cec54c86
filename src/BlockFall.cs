/*
 * Drops a black or white block onto a slope tile. Setup creates the block sprite above or below
 * the tile. Update starts a single fall tween once the tile scrolls left of x 8, and OnComplete
 * snaps the tile to its final height and removes the block. The fall time shrinks as GameManager
 * speed grows.
 */
using UnityEngine;

public class BlockFall : MonoBehaviour {
	private bool	is_fall;
	private float	block_y;
	private float	y_end;
	private GameObject blockObj;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (is_fall) {
			// Once past x -3, OnComplete runs every frame; after the first call it only re-snaps
			// the height, because blockObj is already null.
			if (transform.position.x <= -3.0f) {
				OnComplete();
			}
		}
		else {
			if (transform.position.x < 8.0f) {
                // Example: speed 5 gives a 2 second fall; a non-positive result skips the tween
                // and finishes at once.
                float fall_time = 10.0f / GameManager.Instance.speed;

                if (fall_time <= 0f) 
                {
                    OnComplete();
                }
                else 
                {
                    iTween.MoveTo(
                        blockObj,
                        iTween.Hash	(
                            "y"                 , block_y,
                            "time"              , fall_time,
                            "islocal"           , true,
                            "easetype"          , iTween.EaseType.easeInQuad,
                            "oncomplete"        , "OnComplete",
                            "oncompletetarget"  , gameObject
                            )
                    );
                    GameManager.Instance.PlaySE(GameManager.Se.Down2);
                }
                // Set in both branches so the fall is started only once.
                is_fall = true;
			}
		}

	}
	
	void OnComplete() {
		transform.position = new Vector3(transform.position.x, y_end, transform.position.z);
		
		if (blockObj) {
			Destroy (blockObj);
			blockObj = null;
			GameManager.Instance.PlaySE(GameManager.Se.Down1);
		}
	}
	
	public void Setup(float end_y, Slope.Block block) {
		bool is_upper;
		is_upper = (block == Slope.Block.Upper);
		block_y = is_upper ? 0.005f : -0.005f;
		y_end = end_y;
		
		transform.position += new Vector3(0.0f, (is_upper ? -1.0f : 1.0f), 0.0f);
		
		blockObj = (GameObject)Instantiate (GameManager.Instance._block);
		blockObj.transform.parent = transform;
		blockObj.transform.localPosition = new Vector3 (0.0f, 0.0f, -1.0f);

		Vector3 v = blockObj.transform.position;
		// The block starts at world y 9 (1.1*10-2) when upper or -6 when lower, and the tween then
		// brings it to local y plus or minus 0.005.
		blockObj.transform.position = new Vector3 (v.x, is_upper ? (1.1f * 10) - 2 : -6, v.z);
		blockObj.GetComponent<exSprite> ().color = is_upper ? Color.black : Color.white;
	}
}
