using UnityEngine;

/// <summary>
/// A ground pile: once its field scrolls in, the field rises one step out of the ground (Lower) or
/// drops one step from above (Upper), in 10 / speed seconds, like BlockFall's block.
/// </summary>
public class Pile : MonoBehaviour {
	private bool	is_move;
	private bool	is_end;
	private float	y_start;
	private float	y_end;
	private float	move_time;
	private float	timer;

	void Update () {
		if (is_end) {
			return;
		}

		if (is_move) {
			timer += Time.deltaTime;
			float rate = Mathf.Clamp01(timer / move_time);
			transform.position = new Vector3(transform.position.x, Mathf.Lerp(y_start, y_end, rate), transform.position.z);
			if (rate >= 1.0f) {
				is_end = true;
				GameManager.Instance.PlaySE(GameManager.Se.Up1);
			}
		}
		// Starts once, when the field scrolls left past x 8, as BlockFall does.
		else if (transform.position.x < 8.0f) {
			move_time = 10.0f / GameManager.Instance.speed;
			is_move = true;
			GameManager.Instance.PlaySE(GameManager.Se.Up2);
		}
	}

	/// <summary>
	/// def_height is the field's world height; it ends one step above it (Lower) or below (Upper).
	/// </summary>
	public void Setup(float def_height, Slope.Pile pile) {
		y_start = def_height;
		y_end = def_height + (pile == Slope.Pile.Upper ? -1.0f : 1.0f);
	}
}
