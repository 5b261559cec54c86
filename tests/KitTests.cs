// The ex2D GUI kit, pictures, web-view pages, the back key, the pause menu, GameCenterHelper and the course rules.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// A panel as a game would write one: records its hooks, hands drags to its scroll view, cancels a tap after a scroll.
	public class KitPanel : EX2D_GUIController
	{
		/// <summary>
		/// Hook calls are appended in the order they happen, and tests compare the whole sequence,
		/// so Kit clears this after its own Open to keep the opening hooks out.
		/// </summary>
		public List<string> Log = new List<string>();
		/// <summary>
		/// View sets this after Kit returns. While it is null, drags are ignored and every touch
		/// end lets the tap through.
		/// </summary>
		public EX2D_ScrollView Scroll;
		/// <summary>
		/// Each hook only logs its name with the button's object name, which is the name passed to
		/// Button, so assertions read like "pressed A".
		/// </summary>
		public override void OnButtonTouched(EX2D_Button b) { Log.Add("touched " + b.name); }
		public override void OnButtonPressed(EX2D_Button b) { Log.Add("pressed " + b.name); }
		public override void OnButtonLongPressed(EX2D_Button b) { Log.Add("long " + b.name); }
		/// <summary>
		/// Base runs first so its open handling still happens. The transition test relies on
		/// "closed" and "opened" being the only entries after a close and reopen.
		/// </summary>
		public override void OnOpened() { base.OnOpened(); Log.Add("opened"); }
		public override void OnClosed() { base.OnClosed(); Log.Add("closed"); }
		/// <summary>
		/// After base, the named transition is run on this panel's own object through
		/// EX2D_GUITransition. Closing works the same way in the override below.
		/// </summary>
		protected override void PlayOpenAnimation(string n) { base.PlayOpenAnimation(n); EX2D_GUITransition.ExecAnimation(gameObject, n); }
		protected override void PlayCloseAnimation(string n) { base.PlayCloseAnimation(n); EX2D_GUITransition.ExecAnimation(gameObject, n); }
		/// <summary>
		/// Every drag sample's position and delta is forwarded to the scroll view. True is returned
		/// whether or not a view is attached.
		/// </summary>
		protected override bool OnTouchMoved(Vector3 p, Vector3 d) { if (Scroll != null) Scroll.Scroll(p, d); return true; }
		/// <summary>
		/// Returning false while the scroll view reports it is scrolling is what cancels the tap at
		/// the end of a drag. With no view, this is always true.
		/// </summary>
		protected override bool OnTouchEnded() { return Scroll == null || !Scroll.IsScrolling(); }
	}

	/// <summary>
	/// Each test builds a Harness, starts the game, drives it with text commands and single frames,
	/// and then checks the harness log, the output or a dump of the scene tree.
	/// </summary>
	public class KitTests
	{
		// ---- the ex2D kit: a camera of 480x800 world units over the 480x800 screen (screen = world + (240, 400)),
		// buttons A at world x -100 and B at +100 (100 wide) on layer 8 ----
		static readonly Vector3 A = new Vector3(140, 400), B = new Vector3(340, 400), Empty = new Vector3(240, 400);

		/// <summary>
		/// The root stays inactive while it is built, so its components only wake up once the
		/// camera, mask, buttons and the build callback's extras are all in place.
		/// </summary>
		static KitPanel Kit(Harness h, Action<GameObject> build = null)
		{
			h.Start();
			h.Game.Find(UI + "Menu").SetActive(false);   // else its Escape quits the game
			GameObject cam = new GameObject("Kit Camera");
			// The camera sits at z -10 looking along +z. An orthographic size of 400 is half of
			// 800 world units of height, so one world unit maps to one screen pixel.
			cam.transform.position = new Vector3(0, 0, -10);
			Camera c = cam.AddComponent<Camera>();
			c.orthographicSize = 400;
			GameObject root = new GameObject("Kit");
			root.SetActive(false);
			KitPanel p = root.AddComponent<KitPanel>();
			p.GUICamera = c;
			// Bit 8 matches the layer that Button and View put on every collider, so the panel's
			// raycasts can hit them.
			p.GUILayerMask = 1 << 8;
			p.BackKeyEnabled = true;
			Button(root, "A", -100);
			Button(root, "B", 100);
			if (build != null) build(root);
			root.SetActive(true);
			// One frame passes after activation before Open, and the log is cleared afterwards, so
			// tests start in the opened state with an empty log.
			h.Run("frames 1");
			p.Open("None");
			p.Log.Clear();
			return p;
		}

		/// <summary>
		/// A child collider is 100x100 at local (x, y) on layer 8, and CallBackClass points at the
		/// root so the hooks reach KitPanel. For example, x -100 gives world -100, which is screen
		/// 140.
		/// </summary>
		static EX2D_Button Button(GameObject root, string name, float x, float y = 0)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = root.transform;
			go.transform.localPosition = new Vector3(x, y, 0);
			go.layer = 8;
			go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			EX2D_Button b = go.AddComponent<EX2D_Button>();
			b.CallBackClass = root;
			return b;
		}

		static EX2D_Button Btn(KitPanel p, string name) { return p.transform.Find(name).GetComponent<EX2D_Button>(); }
		/// <summary>
		/// Tap is a single harness command. Press holds the mouse down for the given number of
		/// frames, while Move and Release each spend one frame.
		/// </summary>
		static void Tap(Harness h, Vector3 p) { h.Run("tap " + p.x + " " + p.y); }
		static void Press(Harness h, Vector3 p, int frames) { EngineHost.MouseDown(p); h.Game.Frames(frames); }
		static void Move(Harness h, Vector3 p) { EngineHost.MouseMove(p); h.Game.Frames(1); }
		static void Release(Harness h, Vector3 p) { EngineHost.MouseUp(p); h.Game.Frames(1); }

		[Fact]
		public void Button_ScalesWhilePressed_FiresOnlyOnReleaseOverTheSameButton()
		{
			using var h = new Harness();
			KitPanel p = Kit(h);
			Press(h, A, 1);
			Assert.Equal(new[] { "touched A" }, p.Log);
			// While the press is held, the button is scaled to 1.05 on x and y.
			Assert.Equal(new Vector3(1.05f, 1.05f, 1f), Btn(p, "A").transform.localScale);
			Release(h, B);   // slid off onto another button: no tap, scale back
			Assert.Equal(new[] { "touched A" }, p.Log);
			Assert.Equal(Vector3.one, Btn(p, "A").transform.localScale);
			Press(h, Empty, 1);
			// The release is over A but the press began on nothing. No touch was logged for Empty,
			// so nothing is logged here either.
			Release(h, A);   // pressed on nothing: a release over a button is no tap
			Tap(h, A);
			// The first "touched A" comes from the slid-off press and the second from the Tap.
			// Only the Tap adds "pressed A".
			Assert.Equal(new[] { "touched A", "touched A", "pressed A" }, p.Log);
		}

		[Fact]
		public void Button_LongPressFiresOnceAfter08s_AndTheReleaseIsNoTap()
		{
			using var h = new Harness();
			KitPanel p = Kit(h);
			Btn(p, "A").LongTapDetect = true;
			// At 1/60 s a frame (9000 frames make 150 s, as RunTo says), 40 frames is about 0.67
			// s, short of the long-press time. The 20 further frames bring it to 1 s.
			Press(h, A, 40);
			Assert.DoesNotContain("long A", p.Log);
			h.Game.Frames(20);
			Release(h, A);
			// The long press is logged once, and the release after it adds no "pressed A".
			Assert.Equal(new[] { "touched A", "long A" }, p.Log);
			Assert.Equal(Vector3.one, Btn(p, "A").transform.localScale);
			Press(h, B, 60);   // B does not detect long presses: its release is a tap
			Release(h, B);
			Assert.Equal(new[] { "touched A", "long A", "touched B", "pressed B" }, p.Log);
		}

		[Fact]
		public void Back_KeyAndBackButtonGoThroughOnEscape_OnlyWhenEnabledAndOpened()
		{
			using var h = new Harness();
			// The extra Back button sits at local (0, 200), which is screen (240, 600), the point
			// tapped below.
			KitPanel p = Kit(h, root => Button(root, "Back", 0, 200));
			h.Run("key Escape");
			// Holding Escape for three more frames adds no further "pressed ButtonBack" after the
			// single key press.
			for (int i = 0; i < 3; i++) { EngineHost.KeyHeld(KeyCode.Escape); h.Game.Frames(1); }   // held on: no repeat
			Tap(h, new Vector3(240, 600));
			// The key logs "pressed ButtonBack". The Back button logs its own touch and then the
			// same "pressed ButtonBack", not "pressed Back".
			Assert.Equal(new[] { "pressed ButtonBack", "touched Back", "pressed ButtonBack" }, p.Log);
			p.Log.Clear();
			p.BackKeyEnabled = false;
			// With BackKeyEnabled off, the key logs nothing, and the Back button's tap only
			// reaches the touch hook.
			h.Run("key Escape");
			Tap(h, new Vector3(240, 600));
			Assert.Equal(new[] { "touched Back" }, p.Log);
		}

		[Fact]
		public void OpenClose_TransitionsRunThroughOpeningAndClosing_IgnoringInputMeanwhile()
		{
			using var h = new Harness();
			KitPanel p = Kit(h);
			Press(h, A, 1);
			// The close starts while A is still held.
			p.Close("LeftOut");
			Assert.Equal(Vector3.one, Btn(p, "A").transform.localScale);   // a close drops the press
			p.Log.Clear();
			// The log was cleared after the close began, so this release, the tap and the Escape
			// below must add nothing while the state is Closing.
			Release(h, A);
			Assert.Equal(EX2D_GUIController.State.Closing, p.GetState());
			Tap(h, A);
			h.Run("key Escape");
			// Forty frames are enough for "LeftOut" to finish. A closed panel has its object
			// deactivated.
			h.Game.Frames(40);
			Assert.Equal(EX2D_GUIController.State.Closed, p.GetState());
			Assert.False(p.gameObject.activeSelf);
			// Opening reactivates the panel and enters Opening at once. The tap that follows is
			// ignored until the state is Opened.
			p.Open("RightIn");
			Assert.Equal(EX2D_GUIController.State.Opening, p.GetState());
			Tap(h, A);
			h.Game.Frames(40);
			Assert.Equal(EX2D_GUIController.State.Opened, p.GetState());
			// "RightIn" ends with the panel back at local zero.
			Assert.Equal(Vector3.zero, p.transform.localPosition);
			Assert.Equal(new[] { "closed", "opened" }, p.Log);
			Tap(h, A);
			Assert.Equal("pressed A", p.Log.Last());

			// A fade-out clears every sprite, hidden ones too, then closes; a payload object goes and the close callback runs.
			GameObject payload = new GameObject("Payload");
			exSprite s = new GameObject("Sprite").AddComponent<exSprite>();
			s.transform.parent = p.transform;
			// The sprite is inactive, so the assertions show the fade still reaches sprites that
			// are hidden.
			s.gameObject.SetActive(false);
			bool called = false;
			p.OnCloseCallback = () => called = true;
			// The payload is handed to Open, and the later close is expected to destroy it.
			p.Open("None", payload);
			p.Close("FadeOut");
			h.Game.Frames(60);
			Assert.True(called);
			Assert.True(payload == null);
			Assert.Equal(0f, s.color.a);
			Assert.Equal(EX2D_GUIController.State.Closed, p.GetState());
			// Fading in brings the same hidden sprite's alpha back to 1.
			p.Open("FadeIn");
			h.Game.Frames(60);
			Assert.Equal(EX2D_GUIController.State.Opened, p.GetState());
			Assert.Equal(1f, s.color.a);
			// "Delay" is also accepted for both close and open, and each finishes within 40
			// frames.
			p.Close("Delay");
			h.Game.Frames(40);
			Assert.Equal(EX2D_GUIController.State.Closed, p.GetState());
			p.Open("Delay");
			h.Game.Frames(40);
			Assert.Equal(EX2D_GUIController.State.Opened, p.GetState());
		}

		[Fact]
		public void Button_DisableGreysAndBlocksTaps_EnableRestores()
		{
			using var h = new Harness();
			exSprite s = null;
			// The Face sprite is placed under A so that disabling A has a colour to change.
			KitPanel p = Kit(h, root => { s = new GameObject("Face").AddComponent<exSprite>(); s.transform.parent = root.transform.Find("A"); });
			EX2D_Button a = Btn(p, "A");
			// Disable both blocks the tap, leaving the log empty, and halves the child sprite's
			// alpha.
			a.Disable();
			Tap(h, A);
			Assert.Empty(p.Log);
			Assert.Equal(0.5f, s.color.a);
			a.Enable();
			Tap(h, A);
			Assert.Equal(1f, s.color.a);
			// Clearing ButtonEnable also blocks taps. The log therefore keeps only the one pair
			// from the tap after Enable.
			a.ButtonEnable = false;
			Tap(h, A);
			Assert.Equal(new[] { "touched A", "pressed A" }, p.Log);
		}

		[Fact]
		public void PanelViewport_PlacesByScreenFraction()
		{
			using var h = new Harness();
			PanelViewport v = null;
			// Viewport (1, 0) names the right and bottom edges of the screen. The expected local
			// position is asserted as given.
			Kit(h, root => { v = new GameObject("Corner").AddComponent<PanelViewport>(); v.transform.parent = root.transform; v.Viewport = new Vector2(1f, 0f); });
			Assert.Equal(new Vector3(144f, -240f, 0f), v.transform.localPosition);
		}

		// ---- the scroll view: 320x480 pages, three of them, behind the buttons ----

		static EX2D_ScrollView View(Harness h, EX2D_ScrollView_ScrollType type, List<int> pages, EX2D_ScrollView_Direction dir = EX2D_ScrollView_Direction.Horizontal)
		{
			// The view sits on layer 8 at local z 1, behind the buttons at z 0 from a camera at z
			// -10, so a tap on a button hits the button. Its 800x480 collider covers screen y
			// 160..640.
			EX2D_ScrollView v = null;
			KitPanel p = Kit(h, root =>
			{
				GameObject go = new GameObject("View");
				go.layer = 8;
				go.transform.parent = root.transform;
				go.transform.localPosition = new Vector3(0, 0, 1);
				go.AddComponent<BoxCollider>().size = new Vector3(800, 480, 1);
				v = go.AddComponent<EX2D_ScrollView>();
				v.ScrollType = type;
				v.direction = dir;
				// With 320-wide pages, page i rests at content x = -320 * i. MaxPage 3 allows
				// pages 0 to 2.
				v.ScrollViewSize = new Vector2(320, 480);
				v.ScrollContentSize = new Vector2(1600, 1600);
				v.MaxPage = 3;
				v.CallBackPageScrolled = (sv, i) => pages.Add(i);
			});
			// The panel only exists once Kit returns, so the two are linked here in both
			// directions. One more frame passes before the view is used.
			v.Panel = p;
			p.Scroll = v;
			h.Game.Frames(1);
			return v;
		}

		/// <summary>
		/// The child named ScrollViewContent holds the scroll offset as its local position.
		/// </summary>
		static Vector3 Content(EX2D_ScrollView v) { return v.transform.Find("ScrollViewContent").localPosition; }

		[Fact]
		public void Scroll_DragThroughThePanelMovesContentAlongItsAxis_AndSnapsToTheNearestPageOnRelease()
		{
			using var h = new Harness();
			List<int> pages = new List<int>();
			EX2D_ScrollView v = View(h, EX2D_ScrollView_ScrollType.Paging, pages);
			Tap(h, A);   // released the frame after the press, before any drag sample
			Assert.Equal(new[] { "touched A", "pressed A" }, ((KitPanel)v.Panel).Log);
			pages.Clear();
			// The drag is 200 left and 50 up. In horizontal mode only x follows, so the content
			// moves to (-200, 0).
			Vector3 left = Empty + new Vector3(-200, 50, 0);
			Press(h, Empty, 1);
			Move(h, left);
			Assert.Equal(new Vector3(-200, 0, 0), Content(v));
			Release(h, left);
			h.Game.Frames(150);
			// Released at -200, the content is 120 from page 1's -320 and 200 from page 0's 0, so
			// it snaps to page 1. The callback reports 1 once, and the view disables itself when
			// settled.
			Assert.Equal(1, v.CurrentPage);
			Assert.Equal(new[] { 1 }, pages);
			Assert.InRange(Content(v).x, -321f, -318f);
			Assert.False(v.enabled);
			Press(h, Empty, 1);
			Move(h, A);                       // onto a button that is not the view's
			// Screen y 50 is below the view's collider (160..640). A drag that crossed button A
			// and ended there leaves the content where it was.
			Move(h, new Vector3(240, 50));    // below the view
			Release(h, new Vector3(240, 50));
			Assert.InRange(Content(v).x, -321f, -318f);
			Assert.False(v.enabled);
		}

		[Fact]
		public void Scroll_NextAndPrevPageStepFromThePendingTarget_WithinBounds()
		{
			using var h = new Harness();
			List<int> pages = new List<int>();
			EX2D_ScrollView v = View(h, EX2D_ScrollView_ScrollType.Paging, pages);
			// PrevPage on page 0 stays at 0 but still reports it. Three NextPage calls then step
			// 1, 2 and stay at 2, giving the list [0, 1, 2, 2].
			v.PrevPage();
			h.Game.Frames(100);
			v.NextPage(); v.NextPage(); v.NextPage();
			h.Game.Frames(150);
			Assert.Equal(new[] { 0, 1, 2, 2 }, pages);
			Assert.Equal(2, v.CurrentPage);
			Assert.InRange(Content(v).x, -641f, -638f);
			// From page 2, one PrevPage settles on page 1 at -320.
			v.PrevPage();
			h.Game.Frames(150);
			Assert.Equal(1, v.CurrentPage);
			Assert.InRange(Content(v).x, -321f, -318f);
		}

		// 1600x1600 content in a 320x480 view: x runs from -1280 to 0, y starts at 0.
		[Theory]
		[InlineData(false, 300f, 0f)]
		[InlineData(false, -1500f, -1280f)]
		[InlineData(true, -300f, 0f)]
		public void Scroll_BounceSpringsBackPastAnEdge(bool vertical, float drag, float edge)
		{
			using var h = new Harness();
			EX2D_ScrollView v = View(h, EX2D_ScrollView_ScrollType.Bounce, new List<int>(), vertical ? EX2D_ScrollView_Direction.Vertical : EX2D_ScrollView_Direction.Horizontal);
			// A drag straight past an edge with Bounce springs back to that edge within 300
			// frames. For x, the far edge is 320 - 1600 = -1280, and the view then disables
			// itself.
			v.Scroll(Empty, vertical ? new Vector3(0, drag, 0) : new Vector3(drag, 0, 0));
			h.Game.Frames(300);
			Assert.InRange(vertical ? Content(v).y : Content(v).x, edge - 1f, edge + 1f);
			Assert.False(v.enabled);
		}

		// ---- pictures ----

		static byte[] Picture(Player.Game g, string uid, int w, int height)
		{
			using HttpClient c = new HttpClient();
			// The same picture is fetched straight from the test server so the photo's bytes can
			// be compared with it.
			return c.GetByteArrayAsync(g.Server.Url + uid + "/picture?width=" + w + "&height=" + height).Result;
		}

		/// <summary>
		/// The sprite is sized 40x30 before the photo component is added, and the loaded picture is
		/// expected at that size.
		/// </summary>
		static EX2D_FacebookPhoto Photo(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			exSprite s = go.AddComponent<exSprite>();
			s.width = 40; s.height = 30;
			return go.AddComponent<EX2D_FacebookPhoto>();
		}

		static Texture2D Tex(EX2D_FacebookPhoto p) { return (Texture2D)p.renderer.material.mainTexture; }
		/// <summary>
		/// Counts the live TextureLoader objects. Tests expect zero once every load has finished or
		/// been cancelled.
		/// </summary>
		static int Loaders() { return UnityEngine.Object.FindObjectsOfType(typeof(TextureLoader)).Length; }

		[Fact]
		public void Photo_ShowsTheLastAskedUsersPicture_CancellingTheEarlierLoad()
		{
			using var h = new Harness();
			var g = h.Start();
			EX2D_FacebookPhoto p = Photo("Photo");
			p.Refresh("111");
			// The second Refresh replaces the first, so only user 222's picture may end up on the
			// renderer.
			p.Refresh("222");
			h.Game.Frames(3);
			Texture2D t = Tex(p);
			Assert.Equal(40, t.width);
			Assert.Equal(30, t.height);
			Assert.Equal(Picture(g, "222", 40, 30), t.EncodeToPNG());
			Assert.Equal(0, Loaders());
		}

		[Fact]
		public void Photo_ErrorLogsAndKeepsTheTexture_DisablingCancels()
		{
			using var h = new Harness();
			// Offline, the load fails. The error reaches the output and the renderer keeps its
			// texture.
			h.Start(o => o.Offline = true);
			EX2D_FacebookPhoto p = Photo("Photo");
			Texture before = p.renderer.material.mainTexture;
			p.Refresh("333");
			h.Game.Frames(3);
			Assert.Contains("Could not resolve host", h.Output);
			Assert.Same(before, p.renderer.material.mainTexture);
			EngineHost.Offline = false;
			p.Refresh("333");
			// Deactivating the photo while a load is pending cancels it: the texture stays and no
			// loader remains.
			p.gameObject.SetActive(false);
			h.Game.Frames(3);
			Assert.Same(before, p.renderer.material.mainTexture);
			Assert.Equal(0, Loaders());
		}

		[Fact]
		public void TextureLoader_CancelledLoadCallsNothing()
		{
			using var h = new Harness();
			var g = h.Start();
			List<string> got = new List<string>();
			// Load returns a handle, and cancelling it at once means neither the load callback nor
			// the error callback ever runs.
			TextureLoader.Load(g.Server.Url + "1/picture", 0f, t => got.Add("load"), e => got.Add("error " + e)).Cancel();
			h.Game.Frames(3);
			Assert.Empty(got);
			Assert.Equal(0, Loaders());
		}

		[Fact]
		public void TextureFactory_QueuesLoadsOneAtATime_SkippingFailures()
		{
			using var h = new Harness();
			var g = h.Start();
			List<string> got = new List<string>();
			foreach (string uid in new[] { "1", "missing", "2", "3" })
			{
				// "missing" is requested without a picture path so that it fails. The others ask
				// for width 1, 2 and 3 at height 5, so the logged width identifies which load
				// finished.
				TextureFactory.LoadTexture(g.Server.Url + (uid == "missing" ? uid : uid + "/picture?width=" + uid + "&height=5"), t => got.Add(uid + ":" + t.width));
			}
			h.Game.Frames(1);
			// Loads run one at a time, so after one frame at most one has finished.
			Assert.True(got.Count <= 1);
			h.Game.Frames(10);
			// The failed load is skipped, the rest arrive in queue order, and the queue list ends
			// empty.
			Assert.Equal(new[] { "1:1", "2:2", "3:3" }, got);
			Assert.Empty(TextureFactory.m_LoadUrlList);
		}

		[Fact]
		public void TextureFactory_SavesAPngToTheDataFolder_LoadsItBack_AndDecodesBase64()
		{
			using var h = new Harness();
			h.Start();
			Texture2D t = new Texture2D(3, 5);
			// SaveTexture writes the PNG encoding into the harness data folder under the given
			// name.
			TextureFactory.SaveTexture("shot.png", t);
			byte[] png = File.ReadAllBytes(Path.Combine(h.DataDir, "shot.png"));
			Assert.Equal(t.EncodeToPNG(), png);
			Texture2D back = null;
			// LoadLocalTexture is private and static, so it is reached by reflection. It reads the
			// file back and hands the texture to the callback.
			typeof(TextureFactory).GetMethod("LoadLocalTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { "shot.png", (Action<Texture2D>)(x => back = x) });
			h.Game.Frames(3);
			Assert.Equal(5, back.height);
			// A Base64 string given to LoadTexture is decoded on the spot into a texture of the
			// encoded size.
			Texture d = TextureFactory.LoadTexture(Convert.ToBase64String(png));
			Assert.Equal(3, d.width);
			Assert.Equal(5, d.height);
		}

		[Fact]
		public void TextureFactory_KeepsARenderersTextureFresh()
		{
			using var h = new Harness();
			var g = h.Start();
			GameObject go = new GameObject("Board");
			Renderer r = go.AddComponent<MeshRenderer>();
			// The renderer gets a texture right away, which is replaced once the download of the
			// 6x9 picture finishes.
			TextureFactory.LoadTexture(g.Server.Url + "7/picture?width=6&height=9", r, TextureFormat.RGB24);
			Assert.Equal(4, r.material.mainTexture.width);   // the stand-in until it arrives
			h.Game.Frames(3);
			Assert.Equal(9, r.material.mainTexture.height);
		}

		// ---- web-view pages: "FORTUNE"/"MENU" change the application state, other lines are typed commands ----
		const string UI = Player.Scene.UIRootName + "/";

		/// <summary>
		/// Steps are split on ';'. "click " steps gain the UI root prefix, FORTUNE and MENU switch
		/// the application state directly, and one frame runs after every step.
		/// </summary>
		static void Do(Harness h, string lines)
		{
			foreach (string l in lines.Split(';'))
			{
				if (l == "FORTUNE") App.State.Change(ApplicationManager.STATE.FORTUNETELLING);
				else if (l == "MENU") App.State.Change(ApplicationManager.STATE.MENU);
				else h.Run(l.StartsWith("click ") ? "click " + UI + l.Substring(6) : l);
				h.Run("frames 1");
			}
		}

		[Theory]
		[InlineData("frames 1", "click Menu/Button Start", false)]                                    // header ad
		[InlineData("click Menu/Button Start;frames 100;click HUD/Button Pause;click PauseMenu/Panel Button/Pricy", "click PrivacyPolicy/Button Close", true)]
		[InlineData("FORTUNE", "MENU", false)]
		public void WebPage_LinkOpensTheBrowser_OtherMessagesDoNot_CloseDestroysTheView(string open, string close, bool adsBack)
		{
			using var h = new Harness();
			h.Start();
			Do(h, open);
			h.Log.Clear();
			// The "clicked" message must not open anything, while a URL message opens the browser,
			// so the log holds exactly one OpenURL.
			h.Run("send WebView CallFromJS clicked", "send WebView CallFromJS http://link.example/app?id=1", "frames 1");
			Assert.Equal(new[] { "OpenURL: http://link.example/app?id=1" }, h.Log);
			h.Log.Clear();
			Do(h, close);
			Assert.Contains("WebView: closed", h.Log);
			// Only closing the pause menu's Pricy page is expected to turn ads back on.
			Assert.Equal(adsBack, h.Log.Contains("Native.enableAds(True)"));
		}

		[Theory]
		[InlineData("click Menu/Button Start;frames 100;click HUD/Button Pause;click PauseMenu/Panel Button/RecommendApplication")]
		[InlineData("click Menu/Button Start;frames 100;click HUD/Button Pause;click PauseMenu/Panel Button/Pricy")]
		public void WebPage_OfflineShowsTheNetworkDialogAndNoPage(string open)
		{
			using var h = new Harness();
			h.Start(o => o.Offline = true);
			Do(h, open);
			// Offline, each page shows the network alert instead of initialising a web view.
			Assert.Contains("[Alert] Network Error: Could not connect. Please check your network connection. [OK]", h.Log);
			Assert.DoesNotContain("WebView: Init", h.Log);   // neither the page nor, offline, the header ad
		}

		// ---- the back key on the title ----

		[Theory]
		[InlineData("Button SNS")]
		[InlineData("Button Recommend")]
		public void BackKey_DoesNotQuitWhileAPanelIsOverTheTitle(string button)
		{
			using var h = new Harness();
			var g = h.Start();
			// A panel opened over the title must take the Escape, so the game must not quit.
			h.Run("click " + UI + "Menu/" + button, "frames 2", "key Escape", "frames 1");
			Assert.False(g.Quit);
			Assert.DoesNotContain("Application.Quit", h.Log);
		}

		// ---- the pause menu ----

		[Theory]
		[InlineData(false, "Panel Button", "Pricy")]
		[InlineData(true, "Panel Button StageSelect", "Button StageSelect")]
		public void Pause_ShowsTheButtonSetOfTheStageSelectSetting(bool stages, string shown, string button)
		{
			using var h = new Harness();
			// The private m_UseStageSelect field is set by reflection before the first frame, so
			// the pause menu is built with that setting.
			var g = h.Start(o => o.BeforeFirstFrame = s => EngineHost.SetField(s.Game.GetComponentInChildren<GameController>(), "m_UseStageSelect", stages));
			Do(h, "click Menu/Button Start;frames 100;click HUD/Button Pause");
			string menu = g.Dump(UI + "PauseMenu");
			// In the dump, the chosen panel is followed directly by its Button Title child.
			Assert.Contains("  " + shown + "\n    Button Title", menu);
			Assert.Contains(button, menu);
			// Both panel names begin with "  Panel Button", so a single match means the dump lists
			// only one of the two button sets.
			Assert.Single(menu.Split('\n'), l => l.StartsWith("  Panel Button"));
		}

		[Fact]
		public void Pause_PagesAndHowToLockTheOtherButtonsUntilClosed()
		{
			using var h = new Harness();
			var g = h.Start();
			// Closing the pause menu while the recommend page is open does not close it. The HUD
			// dump taken here is the reference for a paused run.
			Do(h, "click Menu/Button Start;frames 100;click HUD/Button Pause;click PauseMenu/Panel Button/RecommendApplication;click PauseMenu/Panel Front/Button Close;frames 10");
			string hud = g.Dump(UI + "HUD");
			Assert.True(g.Find(UI + "PauseMenu").activeSelf);
			Do(h, "click RecommendApp/Button Close;click PauseMenu/Panel Button/HowTo");
			Assert.Contains("Disp Fade", g.Dump(UI));
			Do(h, "click PauseMenu/Panel Front/Button Close;frames 10");
			// Closing the pause menu while HowTo is open leaves the HUD unchanged, so the run is
			// still paused.
			Assert.Equal(hud, g.Dump(UI + "HUD"));   // still paused: the distance has not grown
			Do(h, "click HowTo/Button Close");
			Assert.DoesNotContain("Disp Fade", g.Dump(UI));
			Do(h, "click PauseMenu/Panel Front/Button Close;frames 10");
			Assert.False(g.Find(UI + "PauseMenu").activeSelf);
			// With HowTo closed, the pause menu closes and the run resumes, changing the HUD.
			Assert.NotEqual(hud, g.Dump(UI + "HUD"));
		}

		// ---- GameCenterHelper ----

		static GameCenterHelper FreshGameCenter()
		{
			// The private static instance is cleared so that Instance builds a new helper, giving
			// each test fresh state.
			typeof(GameCenterHelper).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			return GameCenterHelper.Instance;
		}

		[Fact]
		public void GameCenter_SignsInInsteadOfShowingUIs_AndSignsInAgainAtTheNextLaunch()
		{
			using var h = new Harness();
			h.Start();
			GameCenterHelper gc = FreshGameCenter();
			// Before sign-in, reporting returns false. The first ShowLeaderboardUI signs in
			// instead of showing anything and stores GP_LOGINED as 1 under the save-version
			// prefix.
			Assert.False(gc.ReportAchievementProgress("a", 50f));
			gc.ShowLeaderboardUI();
			Assert.DoesNotContain("Social.ShowLeaderboardUI", h.Log);
			Assert.Equal(1, PlayerPrefs.GetInt(Property.SaveVersion() + "GP_LOGINED"));
			gc.ShowLeaderboardUI();
			Assert.Contains("Social.ShowLeaderboardUI", h.Log);
			// After a restart, a new helper finds the stored flag and counts as authenticated.
			h.Start();
			Assert.True(FreshGameCenter().IsUserAuthenticated());
		}

		[Fact]
		public void GameCenter_ProgressAddsToTheKnownValue_CompletedIsNotReportedAgain_ResetForgets()
		{
			using var h = new Harness();
			h.Start();
			GameCenterHelper gc = FreshGameCenter();
			gc.Authenticate();
			// After sign-in, a starts at 40 and the add makes it 70. b is added from nothing to
			// 25.
			Assert.True(gc.ReportAchievementProgress("a", 40f));
			gc.AchievementProgressAdd("a", 30f);
			gc.AchievementProgressAdd("b", 25f);
			gc.AchievementProgress("c", 100f);
			// c was set to 100, and a later report of 10 still returns true but leaves it at 100.
			Assert.True(gc.ReportAchievementProgress("c", 10f));
			h.Log.Clear();
			gc.ShowAchievementUI();
			Assert.Equal(new[] { "Social.ShowAchievementsUI: a 70%, b 25%, c 100%" }, h.Log);
			// After the reset, a is added from 0, giving 30, and b and c are gone.
			gc.ResetAchievements();
			gc.AchievementProgressAdd("a", 30f);
			h.Log.Clear();
			gc.ShowAchievementUI();
			Assert.Equal(new[] { "Social.ShowAchievementsUI: a 30%" }, h.Log);
		}

		// ---- the course (GameManager) ----

		[Fact]
		public void Course_TapFlipsOnlyWhileStandingAndNotInTheTopRightCorner()
		{
			using var h = new Harness();
			h.Start();
			// Sixty frames after Start, a tap at (470, 790) in the top-right corner must not flip.
			h.Run("click " + UI + "Menu/Button Start", "frames 60", "tap 470 790");
			Assert.False(GameManager.Instance.isReversed);
			h.Run("tap");
			Assert.True(GameManager.Instance.isReversed);
			// Right after a flip, the runner is in the air and the tap is ignored. After ten
			// frames it stands again and the next tap flips back.
			h.Run("tap");   // still in the air
			Assert.True(GameManager.Instance.isReversed);
			h.Run("frames 10", "tap");
			Assert.False(GameManager.Instance.isReversed);
		}

		static int Distance(Player.Game g)
		{
			// The distance is read from the HUD dump, and 0 is used while it is not shown.
			var m = System.Text.RegularExpressions.Regex.Match(g.Dump(UI + "HUD"), "Distance = (\\d+)");
			return m.Success ? int.Parse(m.Groups[1].Value) : 0;
		}

		// Runs until the HUD shows the distance, failing past 9000 frames (150 s of play).
		static void RunTo(Harness h, Player.Game g, int metres)
		{
			// The loop steps 30 frames at a time and fails once 9000 frames have passed without
			// reaching the distance.
			for (int frames = 0; Distance(g) < metres; frames += 30)
			{
				Assert.True(frames < 9000, "the run stopped at " + Distance(g) + " m");
				h.Run("frames 30");
			}
		}

		static int Count<T>() { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Length; }

		[Fact]
		public void Course_AutoModeFlipsInsteadOfCrashing_PilesFrom500m_BlocksFrom1000m()
		{
			using var h = new Harness();
			var g = h.Start(o => o.Debug = true);
			// Debug mode and the "gui NORMAL" command run the course unattended. The run must get
			// past each obstacle by flipping.
			h.Run("gui NORMAL", "click " + UI + "Menu/Button Start");
			RunTo(h, g, 480);
			// Before 500 m, neither piles nor falling blocks exist.
			Assert.Equal(0, Count<Pile>() + Count<BlockFall>());
			RunTo(h, g, 650);
			Assert.NotEqual(0, Count<Pile>());
			Assert.Equal(0, Count<BlockFall>());
			// By 1100 m, blocks have replaced piles. The absence of a Result panel shows the run
			// has not ended in a crash.
			RunTo(h, g, 1100);
			Assert.NotEqual(0, Count<BlockFall>());
			Assert.Equal(0, Count<Pile>());
			Assert.Null(g.Find(UI + "Result"));
		}
	}
}
