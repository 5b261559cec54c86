/*
 * Holds serialized honor entries, each pairing an ID with a message key and a border value. Param
 * returns the stored array itself; this class does no lookup or sorting of it.
 */
using UnityEngine;
using System;

public class HonorList : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param;

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_Id;

		[SerializeField]
		private string m_MessageKey= string.Empty;		// ランクインしたときに出すメッセージ

		[SerializeField]
		private int m_BorderValue;						// ランクイン基準

		public int ID
		{
			get{return m_Id;}
			set{m_Id = value;}
		}

		public string MessageKey
		{
			get{return m_MessageKey;}
			set{m_MessageKey = value;}
		}

		public int BorderValue
		{
			get{return m_BorderValue;}
			set{m_BorderValue = value;}
		}
	}

	public InnerClass[] Param
	{
		get
		{
			return m_Param;
		}
	}
}
