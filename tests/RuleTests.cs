// Rules, branches and error paths of the game (ranking, naming, Facebook, achievements, saving, results),
// each driven through the game's own code as the example joins it.
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Object paths are joined with "/", so each prefix ends in a slash for its children to be
		/// appended; TrimEnd('/') turns a prefix back into the path of the panel itself.
		/// </summary>
		const string UI = Scene.UIRootName + "/", Menu = UI + "Menu/", Reg = UI + "RegisterRanking/", Rank = UI + "Ranking/";

		// ---- helpers: a launch with saved prefs / a social graph, a run ended at a set distance ----

		static Player.Game Launch(Harness h, object prefs = null, object graph = null, bool offline = false)
		{
			// The folder must exist before the prefs or graph files are written into it.
			Directory.CreateDirectory(h.DataDir);
			// Saved preferences are written as JSON into PlayerPrefs.json before the game starts,
			// so they are what the game reads as already stored; with no prefs the game starts
			// from an empty store.
			if (prefs != null) File.WriteAllText(Path.Combine(h.DataDir, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
			string fb = Path.Combine(h.DataDir, "graph.json");
			if (graph != null) File.WriteAllText(fb, JsonSerializer.Serialize(graph));
			// The Facebook file is only handed to the game when a graph was given; otherwise the
			// option is left as the harness sets it.
			return h.Start(o => { o.Offline = offline; if (graph != null) o.FacebookFile = fb; });
		}

		/// <summary>
		/// The property names become the JSON keys of a graph user; the last name is always "X", so
		/// ranking rows read like "Me X", and a null score means the user has no score entry.
		/// </summary>
		static object User(long uid, string name, bool app, long? score = null) { return new { uid, first_name = name, last_name = "X", is_app_user = app, score }; }

		/// <summary>
		/// The friend list is passed as given, and the app requests are always an empty array.
		/// </summary>
		static object Graph(object me, params object[] friends) { return new { me, friends, app_requests = new object[0] }; }

		static string State(GameManager gm)
		{
			// Reads the private _state field by reflection and returns the enum value's name, such
			// as "Damage".
			return typeof(GameManager).GetField("_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm).ToString();
		}

		/// Starts a run from the menu; once the runner crashes, the distance is set (when given) during the tumble,
		/// then the result screen comes up.
		static void Run(Harness h, float? meters = null)
		{
			h.Run("click " + Menu + "Button Start");
			GameManager gm = Singleton<GameManager>.Instance;
			// Advances one frame at a time, for at most 3000 frames, until the runner crashes.
			for (int i = 0; i < 3000 && State(gm) != "Damage"; i++) h.Run("frames 1");
			// Fails here, not later, if the runner never crashed within the frame budget.
			Assert.Equal("Damage", State(gm));
			// Setting the distance while the runner tumbles makes the result screen use this value
			// instead of the distance actually run.
			if (meters.HasValue) EngineHost.SetField(gm, "_distance", meters.Value);
			// The 120 frames let the result screen come up before anything is checked.
			h.Run("frames 120");
		}

		static void ToTitle(Harness h) { h.Run("click " + UI + "Result/Panel Rank/Button Title", "frames 120"); }

		static void TypeName(Harness h, string name)
		{
			// An empty name sends no input at all, so OK is pressed on an empty field.
			if (name.Length > 0) h.Run("send \"" + Reg + "Input\" OnInput " + name);
			h.Run("click " + Reg + "Button OK", "frames 1");
		}

		/// <summary>
		/// A path that finds nothing counts as not shown, so a missing object and an inactive one
		/// give the same answer.
		/// </summary>
		static bool Shown(Player.Game g, string path) { GameObject o = g.Find(path); return o != null && o.activeInHierarchy; }

		/// <summary>
		/// Throws if the path finds nothing or the object has no UILabel.
		/// </summary>
		static string Text(Player.Game g, string path) { return g.Find(path).GetComponent<UILabel>().text; }

		static string Msg(Message.Game_msg k) { return App.UI.GetGameMessage(k); }

		static string Common(Message.Common_msg k) { return App.UI.GetCommonMessage(k); }

		static string SaveKey(string key) { return Property.SaveVersion() + key; }

		/// The friends' ranking rows as "rank name score".
		static string Rows(Player.Game g)
		{
			// Each row in the dump with a quoted NoEx, Name and Score becomes text such as "1 Me X
			// 2000 m", and the rows are joined with ", "; with no rows the result is "".
			return string.Join(", ", Regex.Matches(g.Dump("FacebookRanking"), "NoEx \"(\\d+)\"\\s+Name \"([^\"]*)\"\\s+Score \"([^\"]*)\"")
				.Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value));
		}

		/// <summary>
		/// Regex.Escape makes dots, quotes and parentheses in the text match literally, so this
		/// counts plain occurrences in the harness output.
		/// </summary>
		static int Count(Harness h, string s) { return Regex.Matches(h.Output, Regex.Escape(s)).Count; }

		// ---- the honour for a distance and the best record ----

		[Theory]
		[InlineData(50.9f, "50 m", "HONOR_00")]     // a border is inclusive, whole metres
		[InlineData(51f, "51 m", "HONOR_01")]
		[InlineData(10001f, "10001 m", "HONOR_29")] // beyond every border: the last entry
		public void Honour_IsTheFirstWhoseBorderIsReached(float meters, string score, string honour)
		{
			using var h = new Harness();
			var g = Launch(h);
			// With 50.9 the score shows as "50 m" and the honour is still the first one, while 51
			// already reaches the next border.
			Run(h, meters);
			Assert.Equal(score, Text(g, UI + "Result/Panel Middle/Label Score"));
			// The honour name from the data row is parsed into its message key and compared with
			// the localized text.
			Assert.Equal(Msg(Enum.Parse<Message.Game_msg>(honour)), Text(g, UI + "Result/Panel Rank/Label Rank"));
		}

		[Theory]
		[InlineData(-1, 300f, 300, false)]   // first run: stored, no mark
		[InlineData(200, 300f, 300, true)]   // beaten
		[InlineData(400, 300f, 400, false)]  // not beaten: kept
		public void BestRecord_ReplacedOnlyWhenBeaten(int saved, float meters, int best, bool mark)
		{
			using var h = new Harness();
			// A negative saved value stands for no prefs file at all, so the run is the first one
			// recorded.
			var g = Launch(h, saved < 0 ? null : new Dictionary<string, int> { ["myRecord"] = saved });
			Run(h, meters);
			// The record is stored as a whole number, so a run of 300f is kept as 300.
			Assert.Equal(best, PlayerPrefs.GetInt("myRecord"));
			Assert.Equal("BEST : " + best + " m", Text(g, UI + "Result/Panel Middle/Label BestScore"));
			Assert.Equal(mark, Shown(g, UI + "Result/Panel Middle/Sprite HighScore"));
		}

		[Fact]
		public void ReviewPrompt_OnceAFirstRunOf1000m()
		{
			using var h = new Harness();
			// A preset RegisterFlag keeps the name dialog from opening on the way back to the
			// title.
			Launch(h, new Dictionary<string, int> { ["9999_RegisterFlag"] = 1 });
			string review = "market://details?id=" + Property.BundleIdentifier;
			// 999.9 m stays below the threshold, so no review link is opened.
			Run(h, 999.9f);
			Assert.Equal(0, Count(h, review));
			ToTitle(h);
			// Exactly 1000 m is enough to open the review link.
			Run(h, 1000f);
			Assert.Equal(1, Count(h, review));
			// The prompt stores a REVIEW flag under the save-version key.
			Assert.Equal(1, PlayerPrefs.GetInt(SaveKey("REVIEW")));
			ToTitle(h);
			// A later, longer run does not open the link again, because the flag is already set.
			Run(h, 1500f);
			Assert.Equal(1, Count(h, review));
		}

		// ---- the name rule ----

		[Theory]
		[InlineData("")]       // empty
		[InlineData("a😀")]    // surrogate pair
		public void Name_OtherThanAsciiLettersAndDigits_ShowsTheAlert_ThenRetryWorks(string bad)
		{
			using var h = new Harness();
			var g = Launch(h);
			// With no saved name, the Ranking button opens the name dialog instead of the ranking.
			h.Run("click " + Menu + "Button Ranking");
			TypeName(h, bad);
			Assert.True(Shown(g, Reg + "Name Alert"));
			Assert.True(Shown(g, Reg.TrimEnd('/')));
			// A rejected name is never stored, so the saved name stays empty.
			Assert.Equal("", SaveData.SystemSaveData.UserName);
			// A second OK while the alert is up does nothing; the alert's OK lets the player try again.
			h.Run("click " + Reg + "Button OK", "click " + Reg + "Name Alert/Button OK");
			Assert.False(Shown(g, Reg + "Name Alert"));
			// Sends one \b escape per UTF-16 unit of the bad name: "a😀" has Length 3 because the
			// emoji is a surrogate pair, so three are sent.
			if (bad.Length > 0) h.Run("send \"" + Reg + "Input\" OnInput " + string.Concat(Enumerable.Repeat("\\b", bad.Length)));
			TypeName(h, "Abc12");
			h.Run("frames 120");
			Assert.False(Shown(g, Reg.TrimEnd('/')));
			// An accepted name is saved under the save-version key, and the ranking screen
			// follows.
			Assert.Equal("Abc12", PlayerPrefs.GetString(SaveKey("UserName")));
			Assert.True(Shown(g, Rank.TrimEnd('/')));
		}

		[Fact]
		public void Name_IsKeptAcrossLaunches()
		{
			using var h = new Harness();
			var g = Launch(h);
			h.Run("click " + Menu + "Button Ranking");
			TypeName(h, "Zoe9");
			// Starting again on the same harness reuses the data folder, so the saved name is read
			// back.
			g = h.Start();
			Assert.Equal("Zoe9", SaveData.SystemSaveData.UserName);
			h.Run("click " + Menu + "Button Ranking", "frames 120");
			// With a name already saved, the Ranking button goes straight to the ranking.
			Assert.False(Shown(g, Reg.TrimEnd('/')));
			Assert.Contains("Zoe9", Text(g, Rank + "Panel Middle/Label Name"));
		}

		// ---- saving: RegisterFlag and TrackRecord under the save-version key ----

		[Fact]
		public void SaveData_RoundTripsRegisterFlagAndTrackRecord()
		{
			using var h = new Harness();
			// Both values are saved under the versioned keys, and the game reads them at start.
			var g = Launch(h, new Dictionary<string, int> { ["9999_RegisterFlag"] = 1, ["9999_TrackRecord"] = 3 });
			Assert.True(SaveData.SystemSaveData.RegisterFlag);
			// The stored 3 is read back as the matching TRACK_RECORD value.
			Assert.Equal((SaveData.TRACK_RECORD)3, SaveData.SystemSaveData.TrackRecord);
			Run(h);
			ToTitle(h);   // asked before: no name dialog
			Assert.False(Shown(g, Reg.TrimEnd('/')));
			h.Run("click " + Menu + "Button Ranking");
			TypeName(h, "Ann");
			h.Run("frames 180");
			Assert.Equal(1, PlayerPrefs.GetInt("9999_RegisterFlag"));
			Assert.Equal(3, PlayerPrefs.GetInt("9999_TrackRecord"));
			Assert.Equal("Ann", PlayerPrefs.GetString("9999_UserName"));
			// The rank icon follows the saved TrackRecord: rank_03 is shown and rank_00 is hidden.
			Assert.True(Shown(g, Rank + "Panel Middle/Icon/Sprite (rank_03)"));
			Assert.False(Shown(g, Rank + "Panel Middle/Icon/Sprite (rank_00)"));
		}

		[Fact]
		public void RegisterFlag_AskedOnce_EvenAfterCancelAndRelaunch()
		{
			using var h = new Harness();
			var g = Launch(h);
			Run(h);
			// Without RegisterFlag, the first trip back to the title after a run opens the name
			// dialog.
			h.Run("click " + UI + "Result/Panel Rank/Button Title");
			Assert.True(Shown(g, Reg.TrimEnd('/')));
			h.Run("click " + Reg + "Button Cancel", "frames 120");
			Assert.True(Shown(g, Menu.TrimEnd('/')));
			// Even though the dialog was cancelled, asking once sets the flag, so it does not open
			// again after a relaunch.
			g = h.Start();
			Run(h);
			h.Run("click " + UI + "Result/Panel Rank/Button Title");
			Assert.False(Shown(g, Reg.TrimEnd('/')));
		}

		// ---- the online ranking (RankingController) ----

		static string ServerGet(Player.Game g, string name)
		{
			using var c = new System.Net.Http.HttpClient();
			// Asks the harness's ranking server for the top ten in descending order, plus the
			// entry for this name; .Result blocks until the reply arrives.
			return c.GetStringAsync(g.Server.Url + "ranking/get?app=12&order=desc&num=10&name=" + name).Result;
		}

		[Fact]
		public void ScoreSentAfterNameOK_ReachesTheServerWithItsRank()
		{
			using var h = new Harness();
			var g = Launch(h);
			Run(h, 321.7f);
			// Without RegisterFlag, the Title button opens the name dialog, and OK there sends the
			// score before the menu returns.
			h.Run("click " + UI + "Result/Panel Rank/Button Title");
			TypeName(h, "Kai");
			h.Run("frames 120");
			var my = JsonDocument.Parse(ServerGet(g, "Kai")).RootElement.GetProperty("my");
			Assert.Equal(1, my.GetProperty("rank").GetInt32());
			// The distance of 321.7 reaches the server as the whole number 321.
			Assert.Equal(321, my.GetProperty("score").GetInt64());
			Assert.True(Shown(g, Menu.TrimEnd('/')));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RankingReply_RankOrOutOfRank(bool ranked)
		{
			using var h = new Harness();
			// Values of mixed type are saved together: a string name and an integer record.
			var g = Launch(h, new Dictionary<string, object> { ["9999_UserName"] = "Ida", ["myRecord"] = 42 });
			// When ranked, a score of 42 for this name is posted straight to the server before the
			// ranking opens.
			if (ranked) using (var c = new System.Net.Http.HttpClient()) c.GetStringAsync(g.Server.Url + "ranking/send?app=12&name=Ida&score=42&track=-1&order=desc").Wait();
			h.Run("click " + Menu + "Button Ranking", "frames 180");
			// Labels are wrapped in colour markup; a name with no server entry shows the
			// out-of-rank message instead of a number.
			Assert.Equal("[FFFFFF]" + (ranked ? "1" : Common(Message.Common_msg.RANKING_OUT_OF_RANK)) + "[-]", Text(g, Rank + "Panel Middle/Label Rank"));
			Assert.Equal("[FFFFFF]42 m[-]", Text(g, Rank + "Panel Middle/Label HighScore"));
		}

		[Fact]
		public void RankingRequestFailed_KeepsTheScreen()
		{
			using var h = new Harness();
			// Offline, the ranking request fails.
			var g = Launch(h, new Dictionary<string, object> { ["9999_UserName"] = "Ida" }, offline: true);
			h.Run("click " + Menu + "Button Ranking", "frames 180");
			Assert.True(Shown(g, Rank.TrimEnd('/')));
			// After the failed request the screen stays up with an empty name label, and Close
			// still returns to the menu.
			Assert.Equal("", Text(g, Rank + "Panel Middle/Label Name"));
			h.Run("click " + Rank + "Button Close", "frames 120");
			Assert.True(Shown(g, Menu.TrimEnd('/')));
			Assert.False(Shown(g, Rank.TrimEnd('/')));
		}

		// ---- Facebook: score reconciliation, ranking order, receiver answers ----

		[Fact]
		public void Facebook_AHigherLocalBestIsPostedAndRanked()
		{
			using var h = new Harness();
			// The local best of 2000 is above the 1250 that Facebook holds for the player.
			var g = Launch(h, new Dictionary<string, int> { ["myRecord"] = 2000 },
				Graph(User(1, "Me", true, 1250), User(2, "Ann", true, 1000)));
			h.Run("click " + Menu + "Button FB", "frames 5");
			// The higher local best is posted, the local record is left unchanged, and the
			// player's row shows 2000.
			Assert.Contains("FacebookNative.postScore(2000)", h.Output);
			Assert.Equal(2000, PlayerPrefs.GetInt("myRecord"));
			Assert.Equal("1 Me X 2000 m, 2 Ann X 1000 m", Rows(g));
		}

		[Fact]
		public void Facebook_ARunAboveTheFacebookBestIsPostedOnce()
		{
			using var h = new Harness();
			Launch(h, new Dictionary<string, int> { ["9999_RegisterFlag"] = 1 }, Graph(User(1, "Me", true, 1250)));
			h.Run("click " + Menu + "Button FB", "frames 5");
			// A run of 1300 beats the Facebook best of 1250 and is posted exactly once.
			Run(h, 1300f);
			Assert.Equal(1, Count(h, "FacebookNative.postScore("));
			Assert.Contains("FacebookNative.postScore(1300)", h.Output);
		}

		[Theory]
		[InlineData(true, 1500, "1 A X 3000 m, 2 Me X 1500 m, 3 B X 1000 m")]   // the player among the app users
		[InlineData(false, 1500, "1 A X 3000 m, 2 Me X 1500 m, 3 B X 1000 m")]  // not in the list: inserted by score
		[InlineData(false, 500, "1 A X 3000 m, 2 B X 1000 m, 3 Me X 500 m")]    // below everyone: last
		public void Facebook_RanksAppUsersByScore_WithThePlayerPlacedByScore(bool meAppUser, int me, string rows)
		{
			using var h = new Harness();
			// NoScore has no score and Out is not an app user, so neither appears among the rows,
			// not even Out with 9000.
			var g = Launch(h, null, Graph(User(1, "Me", meAppUser, me), User(2, "B", true, 1000), User(3, "A", true, 3000),
				User(4, "NoScore", true), User(5, "Out", false, 9000)));
			h.Run("click " + Menu + "Button FB", "frames 5");
			Assert.Equal(rows, Rows(g));
			Assert.Equal(Common(Message.Common_msg.FB_RANKING), Text(g, Menu + "Label FB Ranking"));
			// Pressing the connect button saves a flag under the save-version key.
			Assert.Equal(1, PlayerPrefs.GetInt(SaveKey("FB_PressedConnectButton")));
		}

		[Theory]
		[InlineData("[{\"name\":\"users\",\"fql_result_set\":[{\"uid\":1,\"first_name\":\"Q\",\"last_name\":\"R\",\"is_app_user\":true}]}]")]
		[InlineData("[{\"name\":\"scores\",\"fql_result_set\":[{\"user_id\":1,\"value\":5}]}]")]
		public void FacebookReceiver_ReplyMissingASet_AnswersNobody(string reply)
		{
			using var h = new Harness();
			var g = Launch(h);
			// Injects a reply that lacks either the users set or the scores set; this leaves no
			// rows, the login label, and no exception in the output.
			h.Run("click " + Menu + "Button FB", "send FacebookReceiver OnGetScoresCompleted " + reply, "frames 5");
			Assert.Equal("", Rows(g));
			Assert.Equal(Common(Message.Common_msg.FB_LOGIN), Text(g, Menu + "Label FB Ranking"));
			Assert.DoesNotContain("Exception", h.Output);
			// The button asks again and the answer then arrives.
			h.Run("click " + Menu + "Button FB", "frames 5");
			// No graph file was given, so the answer to the second request comes from the
			// harness's default data.
			Assert.StartsWith("1 Ben Carter 3120 m", Rows(g));
		}

		[Theory]
		[InlineData(0)]   // the player's own score fails
		[InlineData(1)]   // the friends' scores fail
		public void FacebookReceiver_ErrorAnswer_ResetsTheConnectState(int frames)
		{
			using var h = new Harness();
			var g = Launch(h);
			h.Run("click " + Menu + "Button FB", "frames 5");
			Assert.Equal(1, PlayerPrefs.GetInt(SaveKey("FB_PressedConnectButton")));
			// The frame count decides which request the error lands on: with 0 frames it hits the
			// player's own score, and with 1 it hits the friends' scores; either way the connect
			// flag is reset to 0.
			h.Run("click " + Menu + "Button FB", "frames " + frames, "send FacebookReceiver OnGetScoresError boom", "frames 5");
			Assert.Equal(0, PlayerPrefs.GetInt(SaveKey("FB_PressedConnectButton")));
			Assert.Equal(Common(Message.Common_msg.FB_LOGIN), Text(g, Menu + "Label FB Ranking"));
			// When the player's own score fails, the rows from the first connection stay; when the
			// friends' scores fail, no rows are left.
			Assert.Equal(frames == 1 ? "" : "1 Ben Carter 3120 m", Rows(g).Split(',')[0]);
		}

		// ---- achievements on closing a result ----

		[Fact]
		public void Achievements_UnlockAtTheirThresholds_PageViewOnlyTheFirstTime()
		{
			using var h = new Harness();
			// The prefs set a record of 1000, 1000 down steps and 8 plays, with Google Play and
			// Facebook already connected.
			Launch(h, new Dictionary<string, int> { ["9999_GP_LOGINED"] = 1, ["9999_RegisterFlag"] = 1, ["9999_FB_PressedConnectButton"] = 1,
				["myRecord"] = 1000, ["DownStepNum"] = 1000, ["TotalPlayNum"] = 8 },
				Graph(User(1, "Me", true, 1000), User(2, "A", true, 30), User(3, "B", true, 5000), User(4, "C", true, 6000)));
			h.Run("frames 10");   // reconnects: 3 friends
			// Build the text of an unlock call and of a page-view call for a given achievement
			// number.
			Func<int, string> id = i => "unlockAchievement(\"YOUR_ACHIEVEMENT_ID_" + i + "\")";
			Func<int, string> view = i => "TrackPageView(\"/Achieve/YOUR_ACHIEVEMENT_ID_" + i + "\")";
			// Achievement 4 is unlocked once on reconnecting, before any run.
			Assert.Equal(1, Count(h, id(4)));
			Run(h);     // 9th play, passes no flag (the course was laid before the friends came)
			ToTitle(h);
			// After the first run's result closes, achievements 1, 2 and 8 are each unlocked and
			// viewed once, and 3, 5, 6 and 7 stay locked.
			foreach (int i in new[] { 1, 2, 8 }) { Assert.Equal(1, Count(h, id(i))); Assert.Equal(1, Count(h, view(i))); }
			foreach (int i in new[] { 3, 5, 6, 7 }) Assert.Equal(0, Count(h, id(i)));
			Run(h);     // 10th play, passes A's flag at 30 m
			// Passing a friend's flag is counted on the GameManager.
			Assert.Equal(1, Singleton<GameManager>.Instance.totalFriendRecordClearNum);
			ToTitle(h);
			Assert.Equal(1, Count(h, id(6)));
			Assert.Equal(1, Count(h, view(6)));
			// Achievement 1 is unlocked again on the second close, but its page view is still
			// counted only once.
			Assert.Equal(2, Count(h, id(1)));
			Assert.Equal(1, Count(h, view(1)));
			Assert.Equal(0, Count(h, id(7)) + Count(h, id(3)));
		}

		// ---- UIController rules ----

		[Fact]
		public void ButtonPush_IgnoredWhileLocked_UntilTheHandlerReleasesIt()
		{
			using var h = new Harness();
			Launch(h);
			// Two clicks in the same frame send only one pickup-list request, because the second
			// push comes while the button is locked.
			h.Run("click " + Menu + "Button Recommend", "click " + Menu + "Button Recommend", "frames 1");
			Assert.Equal(1, Count(h, "ads/pickuplist"));
			// Once the recommend screen is closed and two frames pass, the button answers again
			// and a second request goes out.
			h.Run("click " + UI + "RecommendApp/Button Close", "frames 2", "click " + Menu + "Button Recommend", "frames 1");
			Assert.Equal(2, Count(h, "ads/pickuplist"));
		}
	}
}
