using UnityEngine;
using System;

/// <summary>
/// Sound table: each entry names a key and the Resources path of its clip.
/// </summary>
public class SoundList : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param;

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private string m_Key = string.Empty;		// 再生キー

		[SerializeField]
		private string m_FileName = string.Empty;	// Resources以下のパス

		public string Key
		{
			get{return m_Key;}
		}

		public string FileName
		{
			get{return m_FileName;}
		}
	}

	public InnerClass[] Param
	{
		get
		{
			return m_Param;
		}
	}

	/// <summary>
	/// The first entry with that key, or null when none has it.
	/// </summary>
	public InnerClass GetParam(string key)
	{
		foreach (InnerClass param in m_Param)
		{
			if (param.Key == key)
			{
				return param;
			}
		}
		return null;
	}
}
