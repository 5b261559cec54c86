// One test a feature of the game, each driving the game through the example with the commands a player types.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test uses a new Harness with its own data folder and drives the game only through typed
	/// commands. It then checks scene dumps, the printed log or PlayerPrefs, so the expected
	/// strings must match labels and sprite names exactly.
	/// </summary>
	public class JobTests
	{
		const string R = Player.Scene.UIRootName;

		/// <summary>
		/// Listing this package as installed is what makes the Line button appear. more runs
		/// afterwards, so a caller can add options on top.
		/// </summary>
		static Player.Game Start(Harness h, Action<Player.Options> more = null)
		{
			return h.Start(o => { o.Installed.Add("jp.naver.line.android"); if (more != null) more(o); });
		}

		// Start, run until the crash and the result screen.
		static Player.Game Crash(Harness h, Action<Player.Options> more = null)
		{
			Player.Game g = Start(h, more);
			// No tap is sent, and callers read the result screen straight afterwards, so 600
			// untouched frames must be enough for the run to crash.
			h.Run("click " + R + "/Menu/Button Start", "frames 600");
			return g;
		}

		static void EnterName(Harness h, string name)
		{
			// The name reaches the input as an OnInput message, not as typed keys. OK submits it,
			// and the 5 frames let the dialog respond before the caller checks.
			h.Run("send " + R + "/RegisterRanking/Input OnInput " + name, "click " + R + "/RegisterRanking/Button OK", "frames 5");
		}

		[Fact]
		public void Launch_OpensMenuAdAndLineOnlyWhenInstalled()
		{
			using var h = new Harness();
			var g = Start(h);
			string menu = g.Dump(R + "/Menu");
			Assert.Contains("Button Start [OnPushGameStart]", menu);
			Assert.Contains("Line [OnPushSNS]", menu);
			// The port is whatever the local server got, and the app value only has to be
			// non-empty. The escaped dots keep the loopback address literal.
			Assert.Matches(@"WebView: LoadURL http://127\.0\.0\.1:\d+/ads/create\?app=.+&window=portrait&market=googleplay", h.Output);
			Assert.Contains("(bgm_title playing)", g.Dump("Main Camera"));
			// Starting through the Harness directly skips the installed package, so the menu must
			// now lack the Line button.
			g = h.Start();
			Assert.DoesNotContain("Line [OnPushSNS]", g.Dump(R + "/Menu"));
		}

		[Fact]
		public void Run_CrashShowsResultAndSavesBest()
		{
			using var h = new Harness();
			var g = Start(h);
			h.Run("click " + R + "/Menu/Button Start", "frames 30");
			Assert.Contains("Distance = ", g.Dump(R + "/HUD"));
			Assert.Contains("(camera size 10.0", g.Dump("Main Camera"));
			// One tap must flip the player within 5 frames.
			h.Run("tap", "frames 5");
			Assert.Contains("flipped>", g.Dump("Game/GameManager/Player(Clone)"));
			h.Run("frames 600");
			// The stored best must be positive and must appear both as the score and as the BEST
			// label, which holds when this first run sets the record.
			int best = PlayerPrefs.GetInt("myRecord");
			Assert.True(best > 0);
			string res = g.Dump(R + "/Result");
			Assert.Contains("Label Score \"" + best + " m\"", res);
			Assert.Contains("Label BestScore \"BEST : " + best + " m\"", res);
		}

		[Fact]
		public void Pause_ClosesResumesAndGoesToTitle()
		{
			using var h = new Harness();
			var g = Start(h);
			h.Run("click " + R + "/Menu/Button Start", "frames 60", "click " + R + "/HUD/Button Pause");
			Assert.Contains("Button Retry [OnPushRetry]", g.Dump(R + "/PauseMenu"));
			// The HUD is captured while paused. It must stay identical for 30 frames, and after
			// the menu closes it must change again.
			string d = g.Dump(R + "/HUD");
			h.Run("frames 30");
			Assert.Equal(d, g.Dump(R + "/HUD"));
			h.Run("click " + R + "/PauseMenu/Panel Front/Button Close", "frames 10");
			Assert.False(g.Find(R + "/PauseMenu").activeSelf);
			Assert.NotEqual(d, g.Dump(R + "/HUD"));
			// The pause menu's button named Pricy opens the privacy policy in the web view.
			h.Run("click " + R + "/HUD/Button Pause", "click " + R + "/PauseMenu/Panel Button/Pricy");
			Assert.Contains("WebView: LoadURL http://policy.example/app/privacypolicy/", h.Output);
			h.Run("click " + R + "/PrivacyPolicy/Button Close", "frames 30", "click " + R + "/PauseMenu/Panel Button/Button Title", "frames 100");
			Assert.True(g.Find(R + "/Menu").activeInHierarchy);
		}

		[Fact]
		public void Result_NameDialogFirstTimeOnlyThenRetry()
		{
			using var h = new Harness();
			var g = Crash(h);
			h.Run("click " + R + "/Result/Panel Rank/Button Title", "frames 5");
			// Leaving the first result with Title must open the name dialog.
			Assert.True(g.Find(R + "/RegisterRanking").activeInHierarchy);
			h.Run("click " + R + "/RegisterRanking/Button Cancel", "frames 100");
			Assert.True(g.Find(R + "/Menu").activeInHierarchy);
			h.Run("click " + R + "/Menu/Button Start", "frames 600", "click " + R + "/Result/Panel Rank/Button Retry", "frames 60");
			// After one cancel, the second result is left with Retry and the dialog must not
			// return. The result object must be gone (Find gives null), and the HUD with its pause
			// button must be back.
			Assert.False(g.Find(R + "/RegisterRanking").activeInHierarchy);
			Assert.Null(g.Find(R + "/Result"));
			Assert.Contains("Button Pause", g.Dump(R + "/HUD"));
		}

		[Fact]
		public async Task Name_BadNameAlertsGoodOneIsSavedAndSent()
		{
			using var h = new Harness();
			var g = Crash(h);
			h.Run("click " + R + "/Result/Panel Rank/Button Title", "frames 5");
			EnterName(h, "B-b");
			// B-b must be refused with the alert.
			Assert.True(g.Find(R + "/RegisterRanking/Name Alert").activeInHierarchy);
			h.Run("click " + R + "/RegisterRanking/Name Alert/Button OK", "frames 5");
			// The input still holds the three refused characters. Three \b sequences come before
			// the new name, and only Bob may end up saved.
			EnterName(h, "\\b\\b\\bBob");
			h.Run("frames 100");
			Assert.Equal("Bob", PlayerPrefs.GetString(Property.SaveVersion() + "UserName"));
			// The game's local server is queried directly, bypassing the UI, to check that the
			// name and the stored best were submitted.
			string got = await new HttpClient().GetStringAsync(g.Server.Url + "ranking/get?app=12&name=Bob&order=desc&num=10");
			Assert.Contains("\"name\":\"Bob\"", got);
			Assert.Contains("\"score\":" + PlayerPrefs.GetInt("myRecord"), got);
		}

		[Fact]
		public void Ranking_ShowsTheServersWeeklyRowsTabsAndCloses()
		{
			using var first = new Harness();
			// The first game registers a name, and its server is reused by the second game. Both
			// Harness objects stay alive until the method ends.
			var server = Crash(first).Server;
			first.Run("click " + R + "/Result/Panel Rank/Button Title", "frames 5");
			EnterName(first, "Ann");
			first.Run("frames 100");
			// This is read now because at the end the same key must give the second game's score.
			int ann = PlayerPrefs.GetInt("myRecord");
			using var h = new Harness();
			var g = Start(h);
			Property.ApiUrl = server.Url;   // a second phone, on the first one's server
			h.Run("click " + R + "/Menu/Button Start", "tap", "frames 600", "click " + R + "/Result/Panel Rank/Button Title", "frames 5");
			EnterName(h, "Bob");
			h.Run("frames 100", "click " + R + "/Menu/Button Ranking", "frames 80");
			string r = g.Dump(R + "/Ranking");
			// Each ranking row becomes "sprite name score", built from regex groups 3, 1 and 2.
			string rows = string.Join(", ", System.Text.RegularExpressions.Regex.Matches(r, "Label Name \"([^\"]*)\"\\s+Label Score \"([^\"]*)\"\\s+Rank\\s+Sprite (\\w+)")
				.Select(m => m.Groups[3] + " " + m.Groups[1] + " " + m.Groups[2]));
			// The other game's row comes first as plain text. The own row comes second, with its
			// name and score each wrapped in [FFFFFF]…[-] tags.
			Assert.Equal("1st Ann " + ann + " m, 2nd [FFFFFF]Bob[-] [FFFFFF]" + PlayerPrefs.GetInt("myRecord") + " m[-]", rows);
			Assert.Contains("Label Rank \"[FFFFFF]2[-]\"", r);
			h.Run("click " + R + "/Ranking/Tab Top", "frames 20");
			r = g.Dump(R + "/Ranking");
			// Only the part of the dump from Tab Top up to Tab Around is searched, so the on
			// sprite must belong to the Top tab.
			Assert.Contains("On <tab_on>", r.Substring(r.IndexOf("Tab Top"), r.IndexOf("Tab Around") - r.IndexOf("Tab Top")));
			h.Run("click " + R + "/Ranking/Button Close", "frames 80");
			Assert.True(g.Find(R + "/Menu").activeInHierarchy);
		}

		[Fact]
		public void Sharing_OpensTwitterLineFacebookAndGooglePlus()
		{
			using var h = new Harness();
			Start(h);
			// Three services are clicked on the SNS menu. The fourth is reached by sending
			// OnPushGooglePlus to the menu and then clicking Share in the dialog it opens.
			h.Run("click " + R + "/Menu/Button SNS", "frames 20", "click " + R + "/SNSMenu/Scale/Button Twitter", "click " + R + "/SNSMenu/Scale/Button Line",
				"click " + R + "/SNSMenu/Scale/Button Facebook", "frames 5", "send " + R + "/SNSMenu OnPushGooglePlus", "frames 20",
				"click " + R + "/GooglePlus/Button Share");
			Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=", h.Output);
			Assert.Contains("OpenURL: line://msg/text/", h.Output);
			Assert.Contains("FacebookNative.postToWall(", h.Output);
			Assert.Contains("OpenURL: https://plus.google.com/share?text=", h.Output);
		}

		[Fact]
		public void Facebook_ConnectRanksFriendsAndPlantsFlags()
		{
			using var h = new Harness();
			string fb = Path.Combine(h.DataDir, "fb.json");
			// The folder is created here because the Harness only names it, and the profile file
			// must exist before the game starts.
			Directory.CreateDirectory(h.DataDir);
			File.WriteAllText(fb, "{\"me\":{\"uid\":1,\"first_name\":\"Alex\",\"last_name\":\"M\",\"is_app_user\":true,\"score\":1250},\"friends\":["
				+ "{\"uid\":2,\"first_name\":\"Ben\",\"last_name\":\"C\",\"is_app_user\":true,\"score\":3120},{\"uid\":3,\"first_name\":\"Chloe\",\"last_name\":\"D\",\"is_app_user\":true,\"score\":50},"
				+ "{\"uid\":4,\"first_name\":\"Daniel\",\"last_name\":\"E\",\"is_app_user\":true,\"score\":2045}]}");
			var g = Start(h, o => o.FacebookFile = fb);
			h.Run("click " + R + "/Menu/Button FB", "frames 60");
			string fr = g.Dump("FacebookRanking");
			Assert.Contains("Name \"Ben C\"", fr);
			// Entries must be ordered highest score first: 3120, then 2045, then the player's own
			// 1250. The friend with 50 is not checked.
			Assert.True(fr.IndexOf("Ben") < fr.IndexOf("Daniel") && fr.IndexOf("Daniel") < fr.IndexOf("Alex"));
			// Connecting must set the stored best to the file's own score, 1250.
			Assert.Equal(1250, PlayerPrefs.GetInt("myRecord"));
			h.Run("click " + R + "/Menu/Button Start", "frames 600", "click " + R + "/Result/Panel Rank/Button Title", "click " + R + "/RegisterRanking/Button Cancel", "frames 100");
			// A flag clone must sit under field62. The newline and six spaces mark it as a child
			// in the dump.
			Assert.Contains("field62 <field>\n      FB Flag(Clone)", g.Dump("Game"));
			h.Run("click " + R + "/Menu/Button Ranking", "frames 5");
			EnterName(h, "Ann");
			h.Run("frames 200");
			UIRankingPanel own = g.Find(R + "/Ranking/DraggablePanel/Grid/Item_00").GetComponent<UIRankingPanel>();
			// The first row is filled directly through SetRankScore, and its FB name label must
			// come out wrapped in a color tag.
			own.SetRankScore(1, "Alex M", "1250 m", SaveData.TRACK_RECORD.NONE, true, "1");
			Assert.Contains("FB Name \"<color=#000000>Alex M</color>\"", g.Dump(R + "/Ranking/DraggablePanel/Grid/Item_00"));
		}

		[Fact]
		public void Achievements_UnlockOnResultCloseAndShow()
		{
			using var h = new Harness();
			// The stored best is 600 before the first frame, yet nothing may be unlocked until a
			// run's result is closed.
			var g = Start(h, o => o.BeforeFirstFrame = s => PlayerPrefs.SetInt("myRecord", 600));
			h.Run("click " + R + "/Menu/Button Achievement", "frames 200");
			Assert.Contains("GooglePlusNative.showAchievements(): unlocked []", h.Output);
			h.Run("click " + R + "/Menu/Button Start", "frames 600", "click " + R + "/Result/Panel Rank/Button Retry", "click " + R + "/RegisterRanking/Button Cancel", "frames 60");
			// Exactly one achievement, the first id, must be unlocked after the result closes.
			Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1" }, g.GooglePlus.Unlocked);
			h.Run("click " + R + "/HUD/Button Pause", "click " + R + "/PauseMenu/Panel Button/Button Title", "frames 100", "click " + R + "/Menu/Button Achievement", "frames 200");
			Assert.Contains("GooglePlusNative.showAchievements(): unlocked [" + g.GooglePlus.Unlocked[0], h.Output);
			// Authenticate comes first, and then both the progress report and the signed-in check
			// must succeed.
			GameCenterHelper.Instance.Authenticate();
			Assert.True(GameCenterHelper.Instance.ReportAchievementProgress("ach1", 100f));
			Assert.True(GameCenterHelper.Instance.IsUserAuthenticated());
		}

		[Fact]
		public void WebPages_RecommendLinkOpensBrowserCloseRestoresAds()
		{
			using var h = new Harness();
			Start(h);
			// The CallFromJS message imitates the page passing a link to the app, and the link
			// must open in the browser.
			h.Run("click " + R + "/Menu/Button Recommend", "frames 30", "send WebView CallFromJS http://x");
			Assert.Contains("/ads/pickuplist?app=" + Property.BundleIdentifier + "&window=portrait&market=googleplay", h.Output);
			Assert.Contains("OpenURL: http://x", h.Output);
			h.Run("click " + R + "/RecommendApp/Button Close", "frames 30");
			Assert.Contains("WebView: closed", h.Output);
			// Only the last enableAds call counts, and it must switch ads back on.
			Assert.Equal("Native.enableAds(True)", h.Log.FindLast(l => l.StartsWith("Native.enableAds")));
			// The state is changed directly, with no button, to reach the fortune page.
			App.State.Change(ApplicationManager.STATE.FORTUNETELLING);
			h.Run("frames 60");
			Assert.Contains("/ads/fortune?app=", h.Output);
			// An offline restart must raise no alert by itself. Only opening the recommended apps
			// may report the network error, and no list request may be logged.
			Start(h, o => o.Offline = true);
			Assert.DoesNotContain("[Alert]", h.Output);
			h.Run("click " + R + "/Menu/Button Recommend", "frames 30");
			Assert.Contains("[Alert] " + App.UI.GetCommonMessage(Message.Common_msg.RANKING_NETWORK_ERROR_TITLE), h.Output);
			Assert.DoesNotContain("ads/pickuplist", h.Output);
		}

		[Fact]
		public void ResultAds_ShowIconsAndOpenTheLink()
		{
			using var h = new Harness();
			var g = Crash(h);
			string ads = g.Dump(R + "/Result/Panel Ads");
			// Exactly one ad icon is expected: AdsIcon_0 is present and AdsIcon_1 is absent.
			Assert.Contains("AdsIcon_0", ads);
			Assert.DoesNotContain("AdsIcon_1", ads);
			h.Run("click " + R + "/Result/Panel Ads/AdsIcon_0");
			Assert.Contains("OpenURL: market://details?id=jp.example.puzzledrop", h.Output);
		}

		[Fact]
		public void HowTo_OpensAndClosesBackToMenu()
		{
			using var h = new Harness();
			var g = Start(h);
			h.Run("click " + R + "/Menu/Button HowTo", "frames 30");
			Assert.True(g.Find(R + "/HowTo").activeInHierarchy);
			h.Run("click " + R + "/HowTo/Button Close", "frames 30");
			Assert.False(g.Find(R + "/HowTo").activeInHierarchy);
			Assert.True(g.Find(R + "/Menu").activeInHierarchy);
		}

		[Fact]
		public void BackKey_QuitsFromTitleOnly()
		{
			using var h = new Harness();
			var g = Start(h);
			// Escape must not quit from the how-to screen. It must quit once the menu is back.
			h.Run("click " + R + "/Menu/Button HowTo", "frames 30", "key Escape", "frames 5");
			Assert.False(g.Quit);
			h.Run("click " + R + "/HowTo/Button Close", "frames 30", "key Escape", "frames 5");
			Assert.True(g.Quit);
		}

		[Fact]
		public void Pictures_LoadOverHttpSaveAndQueue()
		{
			using var h = new Harness();
			var g = Start(h);
			Texture2D a = null, b = null, c = null; string err = null;
			// The picture is requested at 50 by 40, and its width must come back as 50.
			FacebookPhotoLoader.Load("100004000000002", 50, 40, 0f, t => a = t);
			// A file the server lacks must reach the error callback.
			TextureLoader.Load(g.Server.Url + "nothing.png", 0f, t => { }, e => err = e);
			// Two requests for the same id at different widths must each get their own texture, 20
			// and 30 wide.
			TextureFactory.LoadTexture(g.Server.Url + "100004000000003/picture?width=20&height=10", t => b = t);
			TextureFactory.LoadTexture(g.Server.Url + "100004000000003/picture?width=30&height=10", t => c = t);
			h.Run("frames 10");
			Assert.Equal(50, a.width);
			Assert.NotNull(err);
			Assert.Equal(20, b.width);
			Assert.Equal(30, c.width);
			// A bare file name is saved into the game's data folder.
			TextureFactory.SaveTexture("pic.png", b);
			Assert.True(File.Exists(Path.Combine(h.DataDir, "pic.png")));
		}

		[Fact]
		public void FacebookDebugPanel_MeFriendsAndAppRequests()
		{
			using var h = new Harness();
			var g = Start(h);
			// The profile list must be shown before Me fills in the signed-in name.
			h.Run("click FacebookDebugPanel/Buttons/Button ShowProfiles", "click FacebookDebugPanel/Buttons/Button Me", "frames 10");
			Assert.Contains("Label UserName \"MorganAlex\"", g.Dump("FacebookDebugPanel"));
			h.Run("click FacebookDebugPanel/Buttons/Button Friends", "frames 10");
			string d = g.Dump("FacebookDebugPanel/Profiles/Grid");
			// The friend grid must hold the two checked entries, in this order.
			Assert.True(d.IndexOf("Ben") >= 0 && d.IndexOf("Ben") < d.IndexOf("Daniel"));
			h.Run("click FacebookDebugPanel/Buttons/Button ShowAppRequests", "click FacebookDebugPanel/Buttons/Button AppRequests", "frames 10");
			Assert.Contains("Ben beat your record!", g.Dump("FacebookDebugPanel/AppRequests"));
			h.Run("click FacebookDebugPanel/Buttons/Button Logout", "frames 5");
			Assert.False(g.Facebook.Session);
			// Pressing Me while logged out, and a second logout through the service with a
			// permission list, must both leave the session closed.
			h.Run("click FacebookDebugPanel/Buttons/Button Me", "frames 5");
			Singleton<FacebookService>.GetInstance().Logout(new[] { "publish_actions" }, ok => { });
			Assert.False(g.Facebook.Session);
		}

		class Panel : EX2D_GUIController
		{
			/// <summary>
			/// Holds the names of the buttons whose press reached this controller, in order.
			/// </summary>
			public List<string> Pressed = new List<string>();
			public override void OnButtonPressed(EX2D_Button b) { Pressed.Add(b.name); }
		}

		[Fact]
		public void Ex2dGui_TapOnButtonFiresOnRelease()
		{
			using var h = new Harness();
			Panel p = null;
			Start(h, o => o.BeforeFirstFrame = s =>
			{
				GameObject cam = new GameObject("GUI Camera");
				Camera c = cam.AddComponent<Camera>();
				c.orthographic = true;
				// An orthographicSize of 400 makes the view 800 units tall, 400 above and 400
				// below the camera's centre.
				c.orthographicSize = 400f;
				cam.transform.position = new Vector3(0f, 0f, -10f);
				GameObject root = new GameObject("GUI");
				p = root.AddComponent<Panel>();
				p.GUICamera = c;
				// 1 << 8 is 256, the bit for layer 8, which the button is set to below. A button
				// on any other layer would miss the mask.
				p.GUILayerMask = 1 << 8;
				p.ControllerEnabled = true;
				GameObject btn = new GameObject("OK");
				btn.layer = 8;
				btn.transform.parent = root.transform;
				btn.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
				// CallBackClass points the button at the root, so the Panel on the root records
				// the press.
				btn.AddComponent<EX2D_Button>().CallBackClass = root;
			});
			h.Run("tap 100 100");
			Assert.Empty(p.Pressed);
			// The first tap misses the 100 by 100 box at the origin. This one hits it and must
			// record exactly one press.
			h.Run("tap 240 400");
			Assert.Equal(new[] { "OK" }, p.Pressed);
		}

		[Fact]
		public void DebugBuild_AutoButtonAndHonourStep()
		{
			using var h = new Harness();
			var g = Start(h, o => o.Debug = true);
			h.Run("gui NORMAL", "frames 2");
			Assert.True(Property.auto);
			h.Run("click " + R + "/Menu/Button Start", "frames 600");
			// With auto play on, 600 frames must not end the run. DEBUG turns auto play off, and
			// the next 600 frames end it.
			Assert.Null(g.Find(R + "/Result"));
			h.Run("gui DEBUG", "frames 600");
			Assert.False(Property.auto);
			h.Run("tap 170 760");   // the second "-" steps up from the first honour
			Assert.Contains("\"Rookie\"", g.Dump(R + "/Result/Panel Rank/Label Rank"));
			h.Run("tap 20 760");    // the first steps down
			Assert.Contains("\"Beginner\"", g.Dump(R + "/Result/Panel Rank/Label Rank"));
			h.Run("gui -");         // the caption presses the first: from the first honour it wraps to the last
			Assert.Contains("\"The Unstoppable\"", g.Dump(R + "/Result/Panel Rank/Label Rank"));
			// The rate is written straight into the debugger's private field by reflection.
			EngineHost.SetField(g.Find("AutoDebugger").GetComponent<AutoDebugger>(), "m_TimeScareRate", 2f);
			h.Run("frames 3");
			Assert.Equal(2f, Time.timeScale);   // the set rate, not compounded each frame
		}

		[Fact]
		public void Sound_TitleThenMainMusicAndMenuKey()
		{
			using var h = new Harness();
			// The menu music key is set by reflection before the first frame, so the sound manager
			// must play its clip alongside the title music on the camera.
			var g = Start(h, o => o.BeforeFirstFrame = s => EngineHost.SetField(s.Game.transform.Find("GameController").GetComponent<GameController>(), "m_MenuBGM_Key", "MENU_BGM"));
			Assert.Contains("(bgm_title playing)", g.Dump("Main Camera"));
			Assert.Contains("(MenuBGM playing)", g.Dump("Common/SoundManager"));
			h.Run("click " + R + "/Menu/Button Start", "frames 30");
			// Starting a run must switch the camera to the main track within 30 frames, and the
			// crash must switch it to the result track.
			Assert.Contains("(bgm_main playing)", g.Dump("Main Camera"));
			h.Run("frames 600");
			Assert.Contains("(bgm_result playing)", g.Dump("Main Camera"));
		}
	}
}
