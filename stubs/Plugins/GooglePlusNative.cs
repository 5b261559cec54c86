// Stand-in for the phone's Google Play Games plugin (Java class jp.brarovik.services.social.GooglePlusNative):
// sign-in answers the GooglePlayGameService object; unlocked achievements are kept and printed.
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	public class GooglePlusNative
	{
		public bool SignedIn;
		public readonly List<string> Unlocked = new List<string>();

		public void login()
		{
			EngineHost.Print("GooglePlusNative.login()");
			SignedIn = !EngineHost.Offline;
			EngineHost.UnitySendMessage("GooglePlayGameService", SignedIn ? "OnSignInSucceeded" : "OnSignInFailed", "");
		}

		// Not printed: a plain query the game asks before each use.
		public bool isSignedIn() { return SignedIn; }

		public void unlockAchievement(string id)
		{
			EngineHost.Print("GooglePlusNative.unlockAchievement(\"" + id + "\")");
			if (!Unlocked.Contains(id)) Unlocked.Add(id);
		}

		public void showAchievements()
		{
			EngineHost.Print("GooglePlusNative.showAchievements(): unlocked [" + string.Join(", ", Unlocked) + "]");
		}
	}
}
