using System;

namespace LibBraderen
{
	/// <summary>
	/// Hands out the game's services; GameManager holds one (GameManager.Service).
	/// </summary>
	[Serializable]
	public class ServiceManager
	{
		public FacebookService Facebook
		{
			get
			{
				return Singleton<FacebookService>.GetInstance();
			}
		}
	}
}
