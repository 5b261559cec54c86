// Stand-in for UnityEngine.Social and the Game Center platform: the local user signs in, reported achievement
// progress is kept in memory and loaded back, a reset clears it, the UIs print what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback)
		{
			Social.progress.Clear();
			EngineHost.Print("GameCenter: achievements reset");
			if (callback != null) callback(true);
		}
		/// <summary>
		/// Unity's version sets whether the completion banner is shown. This stub ignores the
		/// value.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static Dictionary<string, double> progress = new Dictionary<string, double>();
		static LocalUser user = new LocalUser();
		internal static void Reset() { progress.Clear(); user = new LocalUser(); }

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			/// <summary>
			/// Sign-in always succeeds at once in this stub, with no prompt and no failure. On the
			/// real platform, sign-in can fail.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null) callback(true);
			}
		}
		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100; } }
		}

		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double percent, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok) progress[achievementID] = percent;
			if (callback != null) callback(ok);
		}
		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
		}
		public static void ShowAchievementsUI()
		{
			EngineHost.Print("Social.ShowAchievementsUI: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
		}
		public static void ShowLeaderboardUI() { EngineHost.Print("Social.ShowLeaderboardUI"); }
	}
}
