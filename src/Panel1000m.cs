using UnityEngine;

/// <summary>
/// The board that stands on the course every 1000 m, showing the count in number sprites.
/// </summary>
public class Panel1000m : MonoBehaviour {
	public Field ParentField;

	/// <summary>
	/// Lays the digits out right to left, 55 units apart, as GameManager.CreateToppa does.
	/// </summary>
	public void SetNumber(int num) {
		int i = 0;
		foreach (int n in GameManager.GetNumberList(num)) {
			exSprite spr = Instantiate(GameManager.Instance._numberSpr) as exSprite;
			spr.transform.parent = transform;
			spr.transform.localPosition = new Vector3(i * -55.0f - 100.0f, 18.0f, 0.0f);
			spr.transform.localScale = Vector3.one;
			spr.SetSprite(spr.atlas, spr.atlas.GetIndexByName("g_figure_" + n.ToString()), false);
			spr.color = Color.white;
			i++;
		}
	}
}
