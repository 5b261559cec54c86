/*
 * Holds serialized achievement data: an array of entries, each with an ID, a native key and one
 * threshold per kind of progress, plus separate integer ID arrays per progress kind and a string
 * array of native keys. GetParam looks an entry up by ID with a linear scan of the entry array.
 * Nothing in this class links the ID arrays to the entries or checks that they agree.
 */
using UnityEngine;
using System;

public class AchievementList : DataClassBase
{
	[SerializeField]
	private InnerClass[] m_Param;

	[SerializeField]
	private string[] m_NativeKey;

	[SerializeField]
	private int[] m_DistanceIDList;

	[SerializeField]
	private int[] m_FriendIDList;

	[SerializeField]
	private int[] m_FallFriendIDList;

	[SerializeField]
	private int[] m_TotalPlayCntIDList;

	[SerializeField]
	private int[] m_StaircaseCntIDList;

	[Serializable]
	public class InnerClass
	{
		[SerializeField]
		private int m_ID;

		/// <summary>
		/// m_Name has no SerializeField, so Unity does not save it with the asset; it starts empty
		/// on each load and only holds text once Name is set at run time.
		/// </summary>
		private string m_Name = string.Empty;

		[SerializeField]
		private string m_NativeIDKey = string.Empty;

		[SerializeField]
		private int m_Distance;

		[SerializeField]
		private int m_Friend;

		[SerializeField]
		private int m_FallFriendCount;

		[SerializeField]
		private int m_TotalPlayCount;

		[SerializeField]
		private int m_StaircaseCount;

		public int ID
		{
			get
			{
				return this.m_ID;
			}
			set
			{
				this.m_ID = value;
			}
		}

		public string Name
		{
			get
			{
				return this.m_Name;
			}
			set
			{
				this.m_Name = value;
			}
		}

		public string NativeIDKey
		{
			get
			{
				return this.m_NativeIDKey;
			}
			set
			{
				this.m_NativeIDKey = value;
			}
		}

		public int Distance
		{
			get
			{
				return this.m_Distance;
			}
			set
			{
				this.m_Distance = value;
			}
		}

		public int Friend
		{
			get
			{
				return this.m_Friend;
			}
			set
			{
				this.m_Friend = value;
			}
		}

		public int FallFriendCount
		{
			get
			{
				return this.m_FallFriendCount;
			}
			set
			{
				this.m_FallFriendCount = value;
			}
		}

		public int TotalPlayCount
		{
			get
			{
				return this.m_TotalPlayCount;
			}
			set
			{
				this.m_TotalPlayCount = value;
			}
		}

		public int StaircaseCount
		{
			get
			{
				return this.m_StaircaseCount;
			}
			set
			{
				this.m_StaircaseCount = value;
			}
		}
	}

	public InnerClass[] Param
	{
		get
		{
			return this.m_Param;
		}
	}

	public string[] NativeKey
	{
		get
		{
			return this.m_NativeKey;
		}
	}

	public int[] DistanceIDList
	{
		get
		{
			return this.m_DistanceIDList;
		}
	}

	public int[] FriendIDList
	{
		get
		{
			return this.m_FriendIDList;
		}
	}

	public int[] FallFriendIDList
	{
		get
		{
			return this.m_FallFriendIDList;
		}
	}

	public int[] TotalPlayCntIDList
	{
		get
		{
			return this.m_TotalPlayCntIDList;
		}
	}

	public int[] StaircaseCntIDList
	{
		get
		{
			return this.m_StaircaseCntIDList;
		}
	}

	/// <summary>
	/// Returns the first entry whose ID equals iID, or null when none matches; with entries whose
	/// IDs are 3, 7, 7, a call with 7 returns the second element and the third is never reached.
	/// </summary>
	public InnerClass GetParam(int iID)
	{
		for (int i = 0; i < m_Param.Length; i++)
		{
			InnerClass param = m_Param[i];
			if (param.ID == iID)
			{
				return param;
			}
		}
		return null;
	}
}
