// The game's scene, as the engine's scene loader would load it: every object that the code finds by name or
// path, every serialised field that it needs (set by reflection, as the loader does), prefabs kept active under
// an inactive root. Each root is built inactive and activated once all its fields are set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Builds the whole scene in memory. Build makes one and fills it; the public root fields let
	/// the game and tests reach the main trees, and Roots keeps every root in the order it was
	/// made, which is also the order Make activates them in.
	/// </summary>
	public class Scene
	{
		public const string UIRootName = "UI Root (2D) Portrait";

		/// Every root built here, in order (prefab holder included).
		public readonly List<GameObject> Roots = new List<GameObject>();
		/// <summary>
		/// Each field is set by the step that makes it: Prefabs by Make, MainCamera by MakeCamera,
		/// Game by MakeGame, UIRoot by MakeUI. Later steps read the earlier ones, so the order of
		/// the calls in Make matters.
		/// </summary>
		public GameObject Prefabs, UIRoot, Game, MainCamera;
		/// <summary>
		/// Made by MakeAtlas. Ex and Anim look sprites up in it by name, so it must exist before
		/// either of them runs.
		/// </summary>
		exAtlas atlas;

		// ---- helpers ----

		GameObject Root(string name)
		{
			GameObject g = new GameObject(name);
			// The root starts inactive, so components added anywhere under it do not wake until
			// Make activates it, after all their fields have been filled in.
			g.SetActive(false);
			// Creation order is activation order. The thirteen roots made in Make and its steps
			// give twelve activations, because Prefabs is skipped.
			Roots.Add(g);
			return g;
		}

		/// The object at path under parent (made when missing), with these components added.
		static GameObject Obj(GameObject parent, string path, params Type[] types)
		{
			// Walks the path one name at a time. A child that already exists is reused, and a
			// missing one is made with its parent's layer. For example, Obj(m, "Button FB/Icon")
			// reuses the "Button FB" made earlier and adds only "Icon" under it.
			GameObject go = parent;
			foreach (string name in path.Split('/'))
			{
				Transform t = go.transform.Find(name);
				if (t == null)
				{
					GameObject n = new GameObject(name);
					n.transform.parent = go.transform;
					n.layer = go.layer;
					t = n.transform;
				}
				go = t.gameObject;
			}
			// The types are added even when the object already existed, so calling twice with the
			// same path and types adds the components twice.
			foreach (Type ty in types) go.AddComponent(ty);
			return go;
		}

		/// <summary>
		/// Reuses a component of type T already on the object. That lets several helpers work on
		/// one object: Field and the "field" sprite share the "Field" prefab, and Tab and Button
		/// share one tab object.
		/// </summary>
		static T Add<T>(GameObject parent, string path) where T : Component
		{
			GameObject go = Obj(parent, path);
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		/// <summary>
		/// Serialised private fields are set by name through the host, as the scene loader would,
		/// since the code shows no public setter for them.
		/// </summary>
		static void Set(object target, string field, object value) { EngineHost.SetField(target, field, value); }

		static UILabel Label(GameObject parent, string path, string text)
		{
			UILabel l = Add<UILabel>(parent, path);
			l.text = text;
			return l;
		}

		static UISprite Sprite(GameObject parent, string path, string name)
		{
			UISprite s = Add<UISprite>(parent, path);
			s.spriteName = name;
			return s;
		}

		/// An NGUI button: a UIButtonMessage sending fn to target (the panel that handles it), a caption label.
		static UIButtonMessage Button(GameObject parent, string path, GameObject target, string fn, string caption = null)
		{
			UIButtonMessage b = Add<UIButtonMessage>(parent, path);
			// The collider goes on the same object as the message component; the helpers reuse the
			// object through its path.
			Add<BoxCollider>(parent, path);
			b.target = target;
			b.functionName = fn;
			// When there is no caption, no "Label" child is made, and the caller may add its own
			// label, as MakeMenu does for the Facebook button.
			if (caption != null) Label(b.gameObject, "Label", caption);
			return b;
		}

		/// An ex2D sprite showing the atlas' sprite of that name.
		exSprite Ex(GameObject parent, string path, string sprite)
		{
			exSprite s = Add<exSprite>(parent, path);
			Add<MeshRenderer>(parent, path);
			// The sprite name must be one of those listed in MakeAtlas, because the index comes
			// from looking that name up in the atlas.
			s.SetSprite(atlas, atlas.GetIndexByName(sprite), false);
			return s;
		}

		/// A Facebook photo: an ex2D sprite whose texture is the user's picture.
		EX2D_FacebookPhoto Photo(GameObject parent, string path)
		{
			// Starts on the placeholder sprite "face_dummy", and the photo component is then given
			// that sprite through its private m_Sprite field.
			exSprite s = Ex(parent, path, "face_dummy");
			EX2D_FacebookPhoto p = s.gameObject.AddComponent<EX2D_FacebookPhoto>();
			Set(p, "m_Sprite", s);
			return p;
		}

		static T Load<T>(string path) where T : UnityEngine.Object
		{
			T t = Resources.Load(path, typeof(T)) as T;
			// Required resources fail the build at once with the path and type named. The optional
			// SoundList is loaded directly in MakeGame instead.
			if (t == null) throw new InvalidOperationException("example: missing resource " + path + " (" + typeof(T).Name + ")");
			return t;
		}

		static AudioClip Clip(string name)
		{
			// A clip that carries only a name. Dump shows clips by that name.
			return new AudioClip { name = name };
		}

		// ---- the scene ----

		public static Scene Build()
		{
			Scene s = new Scene();
			s.Make();
			return s;
		}

		void Make()
		{
			// The atlas comes first because every Ex and Anim call reads it.
			MakeAtlas();
			Prefabs = Root("Prefabs");   // never activated: its children are the prefabs

			GameObject app = Root("ApplicationManager");
			app.AddComponent<ApplicationManager>();

			GameObject common = Root("Common");
			Add<SoundManager>(common, "SoundManager");
			Add<RankingController>(common, "RankingController");

			// Order of the steps: MakeGame reads MainCamera, MakeUI finds Game's GameManager,
			// MakeMenu (inside MakeUI) sets FacebookRankingTargets for MakeServices, and MakeDebug
			// finds the "Facebook Ranking Item" prefab that MakeServices makes.
			MakeCamera();
			MakeGame();
			MakeUI();
			MakeServices();
			MakeDebug();

			// ApplicationManager first: its Start finds the UI and opens the menu before the others start.
			foreach (GameObject r in Roots)
				if (r != Prefabs) r.SetActive(true);
		}

		void MakeAtlas()
		{
			List<string> names = new List<string>();
			// Each digit gets a "g_figure_N" name and a plain "N" name, so 20 names in all. Dump's
			// Digit strips the "g_figure_" prefix, so a number built from those sprites reads as
			// one number.
			for (int i = 0; i < 10; i++) { names.Add("g_figure_" + i); names.Add(i.ToString()); }
			foreach (string c in new[] { "black", "white" })
			{
				// Four run frames and two guts frames for each colour, matching the frame counts
				// that MakeGame passes to Anim.
				for (int i = 0; i < 4; i++) names.Add("player_run_" + c + "_" + i);
				for (int i = 0; i < 2; i++) names.Add("player_guts_" + c + "_" + i);
			}
			names.AddRange(new[] { "player", "field", "block", "title", "toppa", "flag", "jump", "arrow", "arrow_maru_batu",
				"tap_point", "tap_point_white", "fire", "fb_record", "panel_1000m", "face_dummy" });
			atlas = ScriptableObject.CreateInstance<exAtlas>();
			atlas.name = "GameAtlas";
			// Every element is 32 by 32. An element's index is its place in this list, and that
			// index is what GetIndexByName returns.
			atlas.elements = names.ConvertAll(n => new exAtlas.Element { name = n, width = 32f, height = 32f }).ToArray();
		}

		void MakeCamera()
		{
			MainCamera = Root("Main Camera");
			Camera cam = MainCamera.AddComponent<Camera>();
			cam.orthographic = true;
			// Dump prints this as the camera size, and the value stays put until game code changes
			// it.
			cam.orthographicSize = 3.5f;
			MainCamera.transform.position = new Vector3(-7.25f, -1.25f, -10f);
			// GameManager plays music on the first source and effects on the second.
			MainCamera.AddComponent<AudioSource>();
			MainCamera.AddComponent<AudioSource>();
		}

		exSpriteAnimClip Anim(string name, string sprite, int frames)
		{
			// Frames are atlas indices of the names sprite_0, sprite_1 and so on. For example,
			// Anim("PlayerGutsWhite", "player_guts_white", 2) gives the indices of
			// player_guts_white_0 and player_guts_white_1.
			exSpriteAnimClip c = new exSpriteAnimClip();
			c.name = name;
			c.atlas = atlas;
			c.frames = new int[frames];
			for (int i = 0; i < frames; i++) c.frames[i] = atlas.GetIndexByName(sprite + "_" + i);
			return c;
		}

		void MakeGame()
		{
			// Prefabs of the course.
			exSprite player = Ex(Prefabs, "Player", "player");
			exSpriteAnimation anim = player.gameObject.AddComponent<exSpriteAnimation>();
			anim.animations = new[] {
				Anim("PlayerRunBlack", "player_run_black", 4), Anim("PlayerRunWhite", "player_run_white", 4),
				Anim("PlayerGutsBlack", "player_guts_black", 2), Anim("PlayerGutsWhite", "player_guts_white", 2) };

			// The Field component and the "field" sprite end up on the same prefab object.
			Field field = Add<Field>(Prefabs, "Field");
			Ex(Prefabs, "Field", "field");
			exSprite block = Ex(Prefabs, "Block", "block");
			exSprite number = Ex(Prefabs, "Number", "g_figure_0");
			exSprite title = Ex(Prefabs, "Title", "title");
			exSprite toppa = Ex(Prefabs, "Toppa", "toppa");
			toppa.gameObject.AddComponent<Toppa>();
			exSprite flag = Ex(Prefabs, "Flag", "flag");
			exSprite jump = Ex(Prefabs, "Jump", "jump");
			exSprite arrow = Ex(Prefabs, "Navigate Arrow", "arrow");
			exSprite arrowMB = Ex(Prefabs, "Navigate Arrow MaruBatu", "arrow_maru_batu");
			exSprite tap = Ex(Prefabs, "Tap Point", "tap_point");
			// The two tap-point prefabs differ only in sprite and in isReverse.
			tap.gameObject.AddComponent<TapPoint>().isReverse = false;
			exSprite tapWhite = Ex(Prefabs, "Tap Point White", "tap_point_white");
			tapWhite.gameObject.AddComponent<TapPoint>().isReverse = true;
			exSprite fire = Ex(Prefabs, "Fire", "fire");

			GameObject rec = Obj(Prefabs, "FB Record", typeof(UIAnchor));
			FBRecord fbRecord = rec.AddComponent<FBRecord>();
			fbRecord.faceImage = Ex(rec, "Face", "fb_record");
			fbRecord.distance = Obj(rec, "Distance");
			fbRecord.fb_photo = Photo(rec, "Photo");

			GameObject fl = Obj(Prefabs, "FB Flag");
			FBFlag fbFlag = fl.AddComponent<FBFlag>();
			fbFlag.fb_photo = Photo(fl, "Photo");
			fbFlag.flag_border = Add<exSpriteBorder>(fl, "Border");

			Panel1000m panel = Add<Panel1000m>(Prefabs, "Panel 1000m");
			Ex(Prefabs, "Panel 1000m", "panel_1000m");

			// The course: GameController and GameManager under "Game".
			Game = Root("Game");
			GameObject gmObj = Obj(Game, "GameManager");
			GameManager gm = gmObj.AddComponent<GameManager>();
			GameController gc = Add<GameController>(Game, "GameController");
			gc.gameManagerObj = gmObj;
			gc.honorList = Load<HonorList>("HonorList");
			SoundList sounds = Resources.Load("SoundList", typeof(SoundList)) as SoundList;
			// The sound list is optional. When the resource is missing, m_SoundList keeps whatever
			// value it has by default.
			if (sounds != null) Set(gc, "m_SoundList", sounds);

			// All of these refer to children of the inactive Prefabs root, so the manager gets
			// objects it can copy rather than live ones.
			gm._player = player.gameObject;
			gm._field = field;
			gm._block = block.gameObject;
			gm._mainCamera = MainCamera.GetComponent<Camera>();
			gm._numberSpr = number;
			gm._bgmList = new[] { Clip("bgm_title"), Clip("bgm_main"), Clip("bgm_result") };
			gm._seList = new[] { Clip("se_change"), Clip("se_clap"), Clip("se_down1"), Clip("se_down2"), Clip("se_out"), Clip("se_turn"),
				Clip("se_up1"), Clip("se_up2"), Clip("se_landing"), Clip("se_fbpanel"), Clip("se_hanabi") };
			gm._title = title.gameObject;
			gm._toppa = toppa.gameObject;
			gm._flag = flag.gameObject;
			gm._jump = jump.gameObject;
			gm._navigateArrow = arrow.gameObject;
			gm._navigateArrowMaruBatu = arrowMB.gameObject;
			gm._tapPoint = tap.gameObject;
			gm._tapPointWhite = tapWhite.gameObject;
			gm._fire = fire.gameObject;
			gm._fbRecord = fbRecord;
			// The flag is handed over as its GameObject, while the record is handed over as its
			// FBRecord component.
			gm._fbFlag = fl;
			gm._1000mBoarder = panel;
		}

		void MakeUI()
		{
			UIRoot = Root(UIRootName);
			UIManager ui = UIRoot.AddComponent<UIManager>();

			// The in-game display (GameManager's distance, speed, best record, record and menu button).
			GameManager gm = Game.transform.Find("GameManager").GetComponent<GameManager>();
			GameObject hud = Obj(UIRoot, "HUD");
			// These are empty containers for the number sprites. Dump's Digit counts only exSprite
			// leaves, so the "Unit" label here is never read as a digit.
			gm._distanceSpr = Obj(hud, "Distance");
			Label(gm._distanceSpr, "Unit", "m");
			gm._velocitySpr = Obj(hud, "Speed");
			gm._bestRecord = Obj(hud, "Best Record");
			gm._record = Obj(hud, "Record", typeof(UIAnchor));
			Label(gm._record, "Label", "BEST");
			gm._bestRecordUpdate = Obj(gm._record, "Update", typeof(BestRecordUpdate));
			Sprite(gm._bestRecordUpdate, "Sprite", "new_record");
			// The pause button sends OnPause to the GameManager object and not to a panel; its
			// caption is "II".
			gm._menu = Button(hud, "Button Pause", gm.gameObject, "OnPause", "II").gameObject;
			gm._menu.AddComponent<UIAnchor>();

			// Panels, each hidden until opened.
			ui.Menu = Panel<UIMenu>("Menu");
			ui.Ranking = Panel<UIRanking>("Ranking");
			ui.PauseMenu = Panel<UIPauseMenu>("PauseMenu");
			ui.RegisterRanking = Panel<UIRegisterRanking>("RegisterRanking");
			ui.SNSMenu = Panel<UISNS>("SNSMenu");
			ui.GooglePlus = Panel<UIGooglePlus>("GooglePlus");
			ui.HowTo = Panel<UIHowTo>("HowTo");
			ui.RecommendApp = Panel<UIRecommendApp>("RecommendApp");
			ui.PrivacyPolicy = Panel<UIPrivacyPolicy>("PrivacyPolicy");
			// FortuneTelling has no panel type of its own and uses the base UIController.
			ui.FortuneTelling = Panel<UIController>("FortuneTelling");

			MakeMenu(ui);
			MakeRanking(ui.Ranking.gameObject);
			MakePauseMenu(ui.PauseMenu.gameObject);
			MakeRegisterRanking(ui.RegisterRanking.gameObject);
			MakeSNS(ui);
			Button(ui.GooglePlus.gameObject, "Button Share", ui.GooglePlus.gameObject, "OnPushShare", "SHARE");
			Button(ui.GooglePlus.gameObject, "Button Close", ui.GooglePlus.gameObject, "OnPushClose", "CLOSE");
			Label(ui.HowTo.gameObject, "Label", "Tap to flip gravity. Do not get crushed.");
			// Only HowTo's close button names a function. The other two close buttons have no
			// target or function, and their panels receive them through m_CloseButtonMessage.
			Set(ui.HowTo, "m_CloseButtonMessage", Button(ui.HowTo.gameObject, "Button Close", null, "OnPushCloseHowTo", "CLOSE"));
			Set(ui.RecommendApp, "m_CloseButtonMessage", Button(ui.RecommendApp.gameObject, "Button Close", null, null, "CLOSE"));
			Set(ui.PrivacyPolicy, "m_CloseButtonMessage", Button(ui.PrivacyPolicy.gameObject, "Button Close", null, null, "CLOSE"));
			Label(ui.FortuneTelling.gameObject, "Label", "Fortune telling");

			// The dimming behind dialogs and the fade over everything, shown only while not clear.
			Set(ui, "m_DispFadeSprite", Sprite(UIRoot, "Disp Fade", "black"));
			Set(ui, "m_FadeSprite", Sprite(UIRoot, "Fade", "black"));
			// Both fades are set first and hidden after; Find works here because each name appears
			// once under the root.
			UIRoot.transform.Find("Disp Fade").gameObject.SetActive(false);
			UIRoot.transform.Find("Fade").gameObject.SetActive(false);

			// The result screen is a prefab under Prefabs, and UIManager receives it through
			// m_ResultPrefab.
			Set(ui, "m_ResultPrefab", MakeResult());
		}

		T Panel<T>(string name) where T : Component
		{
			T p = Add<T>(UIRoot, name);
			// The panel stays inactive after UIRoot is activated, until code opens it.
			p.gameObject.SetActive(false);
			return p;
		}

		void MakeMenu(UIManager ui)
		{
			GameObject m = ui.Menu.gameObject;
			Button(m, "Button Start", m, "OnPushGameStart", "START");
			Button(m, "Button HowTo", m, "OnPushHowTo", "HOW TO PLAY");
			Button(m, "Button Ranking", m, "OnPushRanking", "RANKING");
			Button(m, "Button SNS", m, "OnPushSNS", "SHARE");
			Button(m, "Button Recommend", m, "OnPushRecommend", "MORE APPS");
			Button(m, "Button Achievement", m, "OnPushAchievement", "ACHIEVEMENTS");
			// The Facebook button: its label and icon are hidden once connected; the second label then names the
			// friends' ranking.
			Button(m, "Button FB", m, "OnPushFBLogin");
			Sprite(m, "Button FB/Icon", "fb_icon");
			// Made separately with empty text, since Button got no caption and so made no "Label".
			UILabel fbButtonLabel = Label(m, "Button FB/Label", "");
			UILabel fbRankingLabel = Label(m, "Label FB Ranking", "");
			// Shown only when LINE is installed; the menu has no LINE handler of its own, so it opens the share menu.
			Button(m, "Line", m, "OnPushSNS", "LINE");
			// Kept for MakeServices, which hands these two labels to FacebookRanking.
			FacebookRankingTargets = new[] { fbButtonLabel, fbRankingLabel };
		}

		UILabel[] FacebookRankingTargets;

		void MakeRanking(GameObject r)
		{
			UIRanking ranking = r.GetComponent<UIRanking>();
			GameObject drag = Obj(r, "DraggablePanel", typeof(UIPanel), typeof(UIDraggablePanel));
			// The clip range is 440 by 480, and with 80-unit cells the visible part of the list
			// holds 480 / 80 = 6 rows.
			drag.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, 440f, 480f);
			UIGrid grid = Add<UIGrid>(drag, "Grid");
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 80f;

			Set(ranking, "m_MyNameLabel", Label(r, "Panel Middle/Label Name", ""));
			Set(ranking, "m_MyRankLabel", Label(r, "Panel Middle/Label Rank", ""));
			Set(ranking, "m_MyHighScoreLabel", Label(r, "Panel Middle/Label HighScore", ""));
			// Eleven icons, rank_00 to rank_10, named with two digits by the "D2" format.
			for (int i = 0; i < 11; i++) Sprite(r, "Panel Middle/Icon/Sprite (rank_" + i.ToString("D2") + ")", "rank_" + i.ToString("D2"));

			Set(ranking, "m_WeeklyButton", Tab(r, "Tab Weekly", "OnPushWeeklyRanking", "WEEKLY"));
			Set(ranking, "m_TopLankerButton", Tab(r, "Tab Top", "OnPushTopRankerRanking", "TOP"));
			Set(ranking, "m_MyRankingButton", Tab(r, "Tab Around", "OnPushMyRanking", "AROUND ME"));
			// The friends tab is a plain button, stored as its GameObject rather than as a
			// UIRankingTabButton.
			Set(ranking, "m_FbButton", Button(r, "Tab Facebook", r, "OnPushFacebookRanking", "FRIENDS").gameObject);
			Button(r, "Button Close", r, "OnPushClose", "CLOSE");

			// One row of the list.
			GameObject row = Obj(Prefabs, "Ranking Item", typeof(UIDragPanelContents));
			UIRankingPanel p = row.AddComponent<UIRankingPanel>();
			Set(p, "m_NameLabel", Label(row, "Label Name", ""));
			Set(p, "m_ScoreLabel", Label(row, "Label Score", ""));
			GameObject rank = Obj(row, "Rank");
			Set(p, "m_RankParentObject", rank);
			Set(p, "m_RankLabel", Label(rank, "Label Rank", ""));
			Set(p, "m_TopRankSprite", Sprite(rank, "Sprite 1st", "rank_1st"));
			Set(p, "m_SecondRankSprite", Sprite(rank, "Sprite 2nd", "rank_2nd"));
			Set(p, "m_ThirdRankSprite", Sprite(rank, "Sprite 3rd", "rank_3rd"));
			EX2D_FacebookPhoto photo = Photo(row, "Photo");
			Set(p, "m_FbPhotoEx", photo);
			Set(p, "m_FbName", Text(row, "FB Name"));
			Set(p, "m_FbScore", Text(row, "FB Score"));
			// The same eleven rank names as the icons above, stored in order as an array.
			UISprite[] track = new UISprite[11];
			for (int i = 0; i < 11; i++) track[i] = Sprite(row, "Track/Sprite (rank_" + i.ToString("D2") + ")", "rank_" + i.ToString("D2"));
			Set(p, "m_TrackRecords", track);
			Set(ranking, "m_RankingPanel_Prefab", row);
		}

		static TextMesh Text(GameObject parent, string path)
		{
			Add<MeshRenderer>(parent, path);
			// The renderer is added before the TextMesh on the same object.
			return Add<TextMesh>(parent, path);
		}

		static UIRankingTabButton Tab(GameObject r, string path, string fn, string caption)
		{
			UIRankingTabButton t = Add<UIRankingTabButton>(r, path);
			// Button is called without a caption, so Tab makes the label itself and the "On" and
			// "Off" sprites.
			Button(r, path, r, fn);
			Set(t, "m_Label", Label(t.gameObject, "Label", caption).gameObject);
			Set(t, "m_OnButton", Sprite(t.gameObject, "On", "tab_on").gameObject);
			Set(t, "m_OffButton", Sprite(t.gameObject, "Off", "tab_off").gameObject);
			return t;
		}

		static void MakePauseMenu(GameObject p)
		{
			// UIPauseMenu points these buttons at itself when it wakes.
			Label(p, "Label", "PAUSE");
			string[][] buttons = { new[] { "Button Title", "TITLE" }, new[] { "Button Retry", "RETRY" }, new[] { "Button StageSelect", "STAGES" },
				new[] { "HowTo", "HOW TO PLAY" }, new[] { "RecommendApplication", "MORE APPS" }, new[] { "Pricy", "PRIVACY POLICY" } };
			// Two button panels are built. "Panel Button" gets every entry except StageSelect, and
			// "Panel Button StageSelect" gets every entry except Pricy, so each ends up with five
			// buttons.
			foreach (string[] b in buttons)
			{
				if (b[0] != "Button StageSelect") Button(p, "Panel Button/" + b[0], null, null, b[1]);
				if (b[0] != "Pricy") Button(p, "Panel Button StageSelect/" + b[0], null, null, b[1]);
			}
			Button(p, "Panel Front/Button Close", null, null, "CLOSE");
		}

		static void MakeRegisterRanking(GameObject r)
		{
			UIRegisterRanking reg = r.GetComponent<UIRegisterRanking>();
			Label(r, "Label", "Enter your name for the ranking");
			UIInput input = Add<UIInput>(r, "Input");
			// The input's label is a child of the input, so whatever the player types shows under
			// "Input".
			input.label = Label(r, "Input/Label", "");
			Set(reg, "m_UIInput", input);
			Button(r, "Button OK", r, "OnPushOKButton", "OK");
			Button(r, "Button Cancel", r, "OnPushCancelButton", "CANCEL");
			Button(r, "Button Privacy", r, "OnPushPrivacyPlicy", "PRIVACY POLICY");
			GameObject alert = Obj(r, "Name Alert");
			Label(alert, "Label", "Use letters and digits only.");
			Button(alert, "Button OK", r, "OnPushNameAlertOKButton", "OK");
			// The alert is hidden and stays hidden after the root wakes, until code shows it.
			alert.SetActive(false);
			Set(reg, "m_NameAlert", alert);
		}

		static void MakeSNS(UIManager ui)
		{
			GameObject s = ui.SNSMenu.gameObject;
			GameObject scale = Obj(s, "Scale");
			// The buttons sit under "Scale" while their messages go to the panel itself.
			Set(ui.SNSMenu, "m_ScaleObject", scale);
			Set(ui.SNSMenu, "m_TwitterButton", Button(scale, "Button Twitter", s, "OnPushTwitter", "TWITTER").gameObject);
			Set(ui.SNSMenu, "m_LineButton", Button(scale, "Button Line", s, "OnPushLine", "LINE").gameObject);
			Set(ui.SNSMenu, "m_FacebookButton", Button(scale, "Button Facebook", s, "OnPushFacebook", "FACEBOOK").gameObject);
			Set(ui.SNSMenu, "m_GooglePlusButton", Button(scale, "Button GooglePlus", s, "OnPushGooglePlus", "GOOGLE+").gameObject);
			Button(scale, "Button Close", s, "OnPushClose", "CLOSE");
		}

		/// The result screen, a prefab that UIManager copies under the UI root after each run.
		GameObject MakeResult()
		{
			// Built under Prefabs, so it stays inactive and is only ever copied.
			GameObject r = Obj(Prefabs, "Result");
			UIResultClear result = r.AddComponent<UIResultClear>();
			// UIResultClear points its buttons at itself when it wakes.
			Button(r, "Panel Background/Button SNS", null, null, "SHARE");
			Button(r, "Panel Star/Button StageSelect Icon", null, null, "STAGES");
			Button(r, "Panel Star/Button Retry Icon", null, null, "RETRY");
			Button(r, "Panel Star/Button Next Icon", null, null, "NEXT");
			// Three empty-star sprites, one each for Left, Center and Right.
			foreach (string side in new[] { "Left", "Center", "Right" }) Sprite(r, "Panel Star/" + side + " Sprite (icon_nostar)", "icon_nostar");
			Button(r, "Panel Rank/Button Title", null, null, "TITLE");
			Button(r, "Panel Rank/Button Retry", null, null, "RETRY");
			Label(r, "Panel Rank/Label Rank", "");
			Button(r, "Panel Rank/Button Line", r, "OnPushSNS", "LINE");   // as the menu's: the share menu (result mode)
			Label(r, "Panel Middle/Label Score", "");
			Label(r, "Panel Middle/Label BestScore", "");
			Set(result, "m_HighScoreSprite", Sprite(r, "Panel Middle/Sprite HighScore", "new_record"));

			// Recommended apps: up to three icons from the game server.
			GameObject ads = Obj(r, "Panel Ads");
			// The background is stretched to 120 by 400.
			Obj(ads, "Sprite (BackGround)").transform.localScale = new Vector3(120f, 400f, 1f);
			GameObject icon = Obj(Prefabs, "Ads Icon", typeof(UITexture), typeof(TweenScale));
			// Button reuses the icon object, adding the message and collider with no target and no
			// caption; "Title" then adds a TextMesh.
			Button(Prefabs, "Ads Icon", null, "OnButtonPressed");
			Text(icon, "Title");
			icon.GetComponent<TweenScale>().style = TweenScale.Style.PingPong;
			// The scale tween is ping-pong but disabled, so it runs only when code enables it.
			icon.GetComponent<TweenScale>().enabled = false;
			UIResultAds ra = ads.AddComponent<UIResultAds>();
			Set(ra, "m_LinkButtonPrefab", icon);
			Set(ra, "m_IconSize", new Vector2(80f, 80f));
			// Up to three icons are shown, each 80 by 80.
			Set(ra, "m_ShowCount", 3);
			return r;
		}

		void MakeServices()
		{
			Root("FacebookService").AddComponent<FacebookService>();
			Root("FacebookReceiver").AddComponent<FacebookReceiver>();

			// One row of the friends' ranking (also the debug panel's list row).
			GameObject item = Obj(Prefabs, "Facebook Ranking Item", typeof(UIPanel));
			FacebookRankingItem fi = item.AddComponent<FacebookRankingItem>();
			fi.No = Label(item, "No", "");
			fi.NoEx = Add<exSpriteFont>(item, "NoEx");
			fi.NameEx = Add<exSpriteFont>(item, "Name");
			fi.ScoreEx = Add<exSpriteFont>(item, "Score");
			fi.Photo = Photo(item, "Photo");
			// Adds the button parts to the same row object made above, sending ShowProfile with no
			// target set.
			Button(Prefabs, "Facebook Ranking Item", null, "ShowProfile");

			GameObject fr = Root("FacebookRanking");
			FacebookRanking ranking = fr.AddComponent<FacebookRanking>();
			ranking.ItemPrefab = fi;
			// These are the two labels that MakeMenu stored.
			ranking.m_TargetLabel = FacebookRankingTargets;

			Root("GooglePlayGameService").AddComponent<GooglePlayGameService>();
			AchievementChecker ach = Root("AchievementChecker").AddComponent<AchievementChecker>();
			// AchievementList is required; Load throws if it is missing.
			Set(ach, "m_AchievementListParam", Load<AchievementList>("AchievementList"));
		}

		void MakeDebug()
		{
			// The Facebook debug panel: buttons for each call, a profile view and the app requests list.
			GameObject d = Root("FacebookDebugPanel");
			FacebookDebugPanel p = d.AddComponent<FacebookDebugPanel>();
			string[][] buttons = {
				new[] { "Button Me", "MeRequest" }, new[] { "Button Friends", "FriendsRequest" },
				new[] { "Button AppRequests", "AppRequest" }, new[] { "Button SendTo", "SendTo" },
				new[] { "Button PostToWall", "PostToWall" }, new[] { "Button PostToWall2", "PostToWall2" },
				new[] { "Button PostPhoto", "PostPhoto" }, new[] { "Button Logout", "Logout" },
				new[] { "Button ShowProfiles", "ShowProfiles" }, new[] { "Button ShowAppRequests", "ShowAppRequests" } };
			// Each debug button sends its function name to the debug panel object.
			foreach (string[] b in buttons) Button(d, "Buttons/" + b[0], d, b[1]);
			p.Profiles = Obj(d, "Profiles");
			p.UserName = Label(p.Profiles, "Label UserName", "");
			p.UID = Label(p.Profiles, "Label UID", "");
			p.IsAppUser = Label(p.Profiles, "Label IsAppUser", "");
			p.Score = Label(p.Profiles, "Label Score", "");
			p.Photo = Photo(p.Profiles, "Photo");
			p.UsersGrid = Add<UIGrid>(p.Profiles, "Grid");
			// The function names here are used exactly as the panel receives them.
			Button(p.Profiles, "Button Close", d, "ClseProfiles", "CLOSE");
			p.AppRequests = Obj(d, "AppRequests");
			p.MessageGrid = Add<UIGrid>(p.AppRequests, "Grid");
			Button(p.AppRequests, "Button Close", d, "ClseAppRequests", "CLOSE");
			// Reuses the friends' ranking row that MakeServices built, so MakeServices must run
			// first.
			p.ItemPrefab = Prefabs.transform.Find("Facebook Ranking Item").GetComponent<FacebookRankingItem>();

			GameObject req = Obj(Prefabs, "App Request Item", typeof(UIPanel));
			FacebookAppRequestsItem ri = req.AddComponent<FacebookAppRequestsItem>();
			ri.No = Label(req, "No", "");
			ri.Message = Label(req, "Message", "");
			ri.Button = Button(req, "Button Delete", null, "DeleteAppRequest", "DELETE");
			p.AppRequestItemPrefab = ri;

			// The last root made, and so the last one activated.
			Root("AutoDebugger").AddComponent<AutoDebugger>();
		}
	}
}
