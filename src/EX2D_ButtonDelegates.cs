/*
 * Callback signatures for touch, press and long-press events, each given the button.
 */
using UnityEngine;

public delegate void OnButtonTouchedDelegate( EX2D_Button btn );
public delegate void OnButtonPressedDelegate( EX2D_Button btn );
public delegate void OnButtonLongPressedDelegate( EX2D_Button btn );
