using UnityEngine;
using LitJson;


/// <summary>
/// Kinds of command; None is the default value, so an unset CommandType does nothing.
/// </summary>
public enum CommandType
{
	None,		//	何もしない
	SendMail,	//	メールを送る.
	RestoreItem,//	アイテムを復元する
};
