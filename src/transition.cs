/*
 * A parameterless close callback and the GUI transition kinds: none, fades, or directional slides.
 */
using UnityEngine;

public delegate void OnCloseCallBackDelegate();

public enum GUI_TRANSITION
{
	None,
	FadeIn,
	FadeOut,
	LeftIn,
	LeftOut,
	RightIn,
	RightOut,
	UpIn,
	UpOut,
	DownIn,
	DownOut,
}
