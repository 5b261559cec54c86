// Stand-in for the game's own phone plugin (Java class jp.brarovik.services.Native): the alert dialog,
// installed-package check, page-view tracking, the ads banner and the process kill, printed; the alert's
// close answers GameController.OnFinishNativeAlertDialog.
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	public class NativePlugin
	{
		readonly HashSet<string> installed;

		public NativePlugin(IEnumerable<string> installedPackages) { installed = new HashSet<string>(installedPackages ?? new string[0]); }

		// The dialog is shown and the user taps its one button.
		public void ShowMessage(string title, string message, string button)
		{
			EngineHost.Print("[Alert] " + title + ": " + message + " [" + button + "]");
			EngineHost.UnitySendMessage("GameController", "OnFinishNativeAlertDialog", button);
		}

		public bool checkInstallPackage(string package)
		{
			bool found = installed.Contains(package);
			EngineHost.Print("Native.checkInstallPackage(\"" + package + "\") = " + found);
			return found;
		}

		public void TrackPageView(string page) { EngineHost.Print("Native.TrackPageView(\"" + page + "\")"); }

		public void SNSTrackPageView(string page) { EngineHost.Print("Native.SNSTrackPageView(\"" + page + "\")"); }

		public void enableAds(bool enable) { EngineHost.Print("Native.enableAds(" + enable + ")"); }

		public void ProcessKillCommit() { EngineHost.Print("Native.ProcessKillCommit()"); }
	}
}
