/*
 * Asset base class whose only data is a DATA_VERSION integer shared by derived data assets.
 */
using UnityEngine;

// 全データ管理基底クラス
public class DataClassBase : ScriptableObject{
	public int DATA_VERSION;
}
