using UnityEngine;
using System.Collections;																			//※追加
using System.Collections.Generic;																	//※追加

/// <summary>
/// Member names are written in lower case.
/// </summary>
public enum PurchaseItems																			//※追加
{
	removeads,																						//※追加
}																									//※追加

public struct RankingData
{
	public int		rank;    //順位
	public string	name;    //名前
	public string	score;   //スコア
	/// <summary>
	/// Held as a string, so it reads as given and is never parsed as a number here.
	/// </summary>
	public string	track_record;//1/100秒まで
	/// <summary>
	/// Compared against the local player's uid to pick out the player's own row.
	/// </summary>
	public string	uid;  //uid。自分かどうか調べるのに使用する
}
