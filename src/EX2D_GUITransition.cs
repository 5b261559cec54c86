/*
 * Panel transitions that ExecAnimation calls by name through reflection, passing the panel's
 * GameObject. Each one slides, scales or fades the object with iTween, or just waits. It then
 * sends the "OnOpened" or "OnClosed" message, which lands in EX2D_GUIController's OnOpened or
 * OnClosed and finishes the state change. "In" transitions first put the object at a start
 * position; "Out" transitions move it from wherever it is.
 */
using System.Collections;

using UnityEngine;

public static class EX2D_GUITransition
{
	public static string OnOpened = "OnOpened";
	public static string OnClosed = "OnClosed";

	public static void ExecAnimation(GameObject aObject, string iAnimation)
	{
		try
		{
			// GetMethod finds only public methods. An unknown name, or an exception inside the
			// transition, is caught and logged, not rethrown.
			typeof(EX2D_GUITransition).GetMethod(iAnimation).Invoke(null, new object[] { aObject });
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
	}
	
	public static void ExecAnimation(GameObject aObject, GUI_TRANSITION iAnimation)
	{
		// Works only while each enum value's name matches a public static method here.
		ExecAnimation(aObject, iAnimation.ToString());
	}
	
	/// <summary>
	/// Shared by the slide and scale transitions; the fades use linear easing.
	/// </summary>
	public static iTween.EaseType EaseType = iTween.EaseType.easeInOutQuad;
	
	public static void DefaultClose(GameObject aObject)
	{
		// SendMessage calls a method of that name on each MonoBehaviour of the object.
		aObject.SendMessage(OnClosed);
	}
	
	public static void DefaultOpen(GameObject aObject)
	{
		aObject.SendMessage(OnOpened);
	}
	
	/// <summary>
	/// Waits 0.5 s, then sends OnOpened or OnClosed as the panel is opening or closing.
	/// </summary>
	public static void Delay(GameObject aObject)
	{
		// The coroutine runs on the first MonoBehaviour that GetComponent returns for the object.
		aObject.GetComponent<MonoBehaviour>().StartCoroutine(Delay(aObject.GetComponent<EX2D_GUIController>()));
	}
	
	static IEnumerator Delay(EX2D_GUIController aPanel)
	{
		yield return new WaitForSeconds(0.5f);
		// The state is read after the wait: Opening sends OnOpened, and any other state sends
		// OnClosed.
		aPanel.SendMessage(aPanel.GetState() == EX2D_GUIController.State.Opening ? OnOpened : OnClosed);
	}
	
	public static void FadeIn(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.zero;

		exSprite[] sprites = aObject.GetComponentsInChildren<exSprite>(true); 
		exSpriteBorder[] borders = aObject.GetComponentsInChildren<exSpriteBorder>(true); 

		// Tweens a float from 0 to 1 over 0.75 s, and each update writes it as alpha into every
		// sprite and border found, inactive ones included. The oncomplete message is sent to the
		// object.
		Hashtable args = iTween.Hash("from", 0f, "to", 1f, "time", 0.75f, "easetype", iTween.EaseType.linear, "onupdate", (System.Action<float>)((float val) =>
		{
			SetAlphaToExSprites(sprites, val);
			SetAlphaToExBorders(borders, val);
		}), "oncomplete", OnOpened);
		iTween.ValueTo(aObject, args);
	}
	
	public static void FadeOut(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.zero;

		exSprite[] sprites = aObject.GetComponentsInChildren<exSprite>(true); 
		exSpriteBorder[] borders = aObject.GetComponentsInChildren<exSpriteBorder>(true); 

		Hashtable args = iTween.Hash("from", 1f, "to", 0f, "time", 0.75f, "easetype", iTween.EaseType.linear, "onupdate", (System.Action<float>)((float val) =>
		{
			SetAlphaToExSprites(sprites, val);
			SetAlphaToExBorders(borders, val);
		}), "oncomplete", OnClosed);
		iTween.ValueTo(aObject, args);
	}
	
	public static void LeftIn(GameObject aObject)
	{
		// Starts 1000 units right of the origin and moves by -1000 on x over 0.5 s, ending at
		// local x 0.
		aObject.transform.localPosition = Vector3.right * 1000;
		Hashtable args = iTween.Hash("amount", Vector3.right * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnOpened);
		iTween.MoveBy(aObject, args);
	}

	public static void LeftOut(GameObject aObject)
	{
		// Moves by the same amount from the current spot, so a panel at x 0 ends at x -1000.
		Hashtable args = iTween.Hash("amount", Vector3.right * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnClosed);
		iTween.MoveBy(aObject, args);
	}

	public static void RightIn(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.left * 1000;
		// Vector3.left * -1000 is +1000 on x: the panel starts at x -1000 and ends at 0. The Up
		// and Down pairs work the same way on y.
		Hashtable args = iTween.Hash("amount", Vector3.left * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnOpened);
		iTween.MoveBy(aObject, args);
	}
	
	public static void RightOut(GameObject aObject)
	{
		Hashtable args = iTween.Hash("amount", Vector3.left * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnClosed);
		iTween.MoveBy(aObject, args);
	}
	
	public static void UpIn(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.down * 1000;
		Hashtable args = iTween.Hash("amount", Vector3.down * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnOpened);
		iTween.MoveBy(aObject, args);
	}
	
	public static void UpOut(GameObject aObject)
	{
		Hashtable args = iTween.Hash("amount", Vector3.down * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnClosed);
		iTween.MoveBy(aObject, args);
	}

	public static void DownIn(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.up * 1000;
		Hashtable args = iTween.Hash("amount", Vector3.up * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnOpened);
		iTween.MoveBy(aObject, args);
	}
	
	public static void DownOut(GameObject aObject)
	{
		Hashtable args = iTween.Hash("amount", Vector3.up * -1000f, "time", 0.5f, "easetype", EaseType, "oncomplete", OnClosed);
		iTween.MoveBy(aObject, args);
	}
	
	public static void ScaleHeightIn(GameObject aObject)
	{
		aObject.transform.localPosition = Vector3.zero;
		// Flattened to zero height at the origin, then scaled back to Vector3.one.
		aObject.transform.localScale = new Vector3(1f, 0f, 1f);
		Hashtable args = iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", EaseType, "oncomplete", OnOpened);
		iTween.ScaleTo(aObject, args);
	}
	
	public static void ScaleHeightOut(GameObject aObject)
	{
		Hashtable args = iTween.Hash("scale", new Vector3(1f, 0f, 0f), "time", 0.5f, "easetype", EaseType, "oncomplete", OnClosed);
		iTween.ScaleTo(aObject, args);
	}

	static void SetAlphaToExSprites(exSprite[] sprites, float alpha)
	{
		foreach (exSprite sp in sprites)
		{
			Color color = sp.color;
			color.a = alpha;
			sp.color = color;
			sp.Commit();
		}
	}

	static void SetAlphaToExBorders(exSpriteBorder[] borders, float alpha)
	{
		foreach (exSpriteBorder border in borders)
		{
			Color color = border.color;
			color.a = alpha;
			border.color = color;
			border.Commit();
		}
	}
}
