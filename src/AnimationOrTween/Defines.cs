using UnityEngine;

#region	AnimationOrTuwwenに定義されているenum型.
namespace AnimationOrTween
{
	//		ブールに暗黙的な型変換ができないのでenum型を用意
	//	TweenPlayOrderのStateをトリガーにして処理を制御する時に使用.
	public enum EnableCondition 
	{
		// 何もしない.
		DoNothing			= 0,
		// 状態を切り替えてからトゥイーンを実行する.
		EnableThenPlay		= 1,
	}

	//	TweenDisableOrderのStateをトリガーにして処理を制御する時に使用.
	public enum DisableCondition
	{
		// アニメーションが終了してからSetActive(false)を適用する.
		DisableAfterReverse	= -1,
		// アニメーションが終了してもSetActive(trye)のままにする.
		DoNotDisable		=  0,
		// アニメーションが始まるタイミングでSetActive(false)にする.
		DisableAfterForward =  1,
	}

	//	再生方向.
	public enum Direction 
	{
		//	反方向のアニメーション.
		Reverse = -1,
		//	アニメーション中だったら反方向に再生するが、再生中でない場合は順方向に再生する.
		Toggle = 0,
		//	順方向のアニメーション.
		Forward = 1,
	}
}
#endregion	//	AnimationOrTuwwenに定義されているenum型.
