/*
 * Enums for scroll axis and scroll style, plus a callback taking the view and page index.
 */
using UnityEngine;

public enum EX2D_ScrollView_Direction {
	Horizontal,
	Vertical,
}

public enum EX2D_ScrollView_ScrollType {
	Bounce,
	Paging,
}

public delegate void EX2D_ScrollView_PageScrolled( EX2D_ScrollView aScrollView, int aPageIndex );
