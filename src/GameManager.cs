/*
 * Runs one endless-runner round from title screen to result. SetupTitle lays a row of floor fields
 * from a scripted slope queue and spawns the player; OnGameStart tweens the camera into play, and
 * Update dispatches on _state each frame. In Main play the fields scroll left and are recycled,
 * UpdateCollision applies gravity downward or upward depending on isReversed, and a crush calls
 * Damage, which after a 1.5 s tumble saves records and opens the result screen. SetupField
 * consumes the slope queue and UpdateSlope refills it, while timed coroutines mark queued slopes
 * with hazards and ranking records become flags on matching fields.
 */
using LibBraderen;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// ゲームメインを司るクラス----------------------------------------------------
public class GameManager : Singleton<GameManager>
{
	// 定数リソース------------------------------------------------
	private static readonly float kFirstSpeed = 12.0f;
	/// <summary>
	/// Orthographic size the camera reaches at the end of the title zoom in OnUpdateTitle, which
	/// starts from 3.5.
	/// </summary>
	[SerializeField]
	float kPlayingCameraSize = 10f;                          // ゲーム画面時(プレイ中)のカメラのサイズ
	/// <summary>
	/// x and y the camera reaches at the end of the title zoom; z is kept from kTitleCameraPos.
	/// </summary>
	[SerializeField]
	Vector2 kPlayingCameraOffset = new Vector2(0.0f,-2.0f); // ゲーム画面時(プレイ中)のカメラのオフセット
	/// <summary>
	/// Index in _fieldList of the field the player is tested against. Initial fields sit at x =
	/// index minus this value, so with 12 the field at index 12 is at x = 0 under the player; a
	/// field id minus this value gives its meter mark, and fields scrolled past x &lt; -this value
	/// are recycled.
	/// </summary>
	[SerializeField]
	int kChechFieldID = 12;
	/// <summary>
	/// Title camera position, also the start point of the zoom in OnUpdateTitle.
	/// </summary>
	Vector3 kTitleCameraPos = new Vector3(-7.25f,-1.25f,-10.0f);
	
 	public ServiceManager service;
	/// <summary>
	/// Indices into _bgmList, so the inspector array must hold clips in this order; Max is not a
	/// clip.
	/// </summary>
	public enum Bgm{
		Title = 0,
		Main,
		Result,
		Max,
	}
	/// <summary>
	/// Indices into _seList in the same way; these play on the second AudioSource through
	/// PlayOneShot.
	/// </summary>
	public enum Se{
		Change = 0,
		Clap ,
		Down1,
		Down2 ,
		Out ,
		Turn,
		Up1 ,
		Up2 ,
		Landing,
		FBPanel,
		Hanabi,
		Max,
	}
	/// <summary>
	/// Title, Pause and Result do nothing per frame in Update; Main runs play, and Damage runs the
	/// tumble followed by the one-time result hand-off.
	/// </summary>
	private enum State{
		Title = 0,
		Main,
		Pause,
		Damage,
		Result,
		Max,
	}

	/// <summary>
	/// One ranking entry, either the player's own best from PlayerPrefs (isMyself) or a ranking
	/// member. distance is in meters and is matched exactly against field meter marks in
	/// GetRecordsTargetDistance.
	/// </summary>
	public class RecordData{
		public string uid = string.Empty;
		public float distance = 0.0f;
		public bool isMyself = false;
		public Texture2D profileImage = null;
		public exSprite imageSprite = null;
	}
	
	// プロパティ(読み取り専用)-------------------------------------
	public static ServiceManager Service { get { return Instance.service; }}
	public float distance{ get { return _distance ; } }	// 走行距離
	public float speed { get { return _speed ; } }	// 速度

	public int totalFriendRecordClearNum { get { return _totalFriendRecordClearNum ; } set { _totalFriendRecordClearNum = value; } }

	public List<RecordData> records { get{ return _records;}}
	
	// Prefabされている素材への参照---------------------------------
	public GameObject _player ;
	private exSpriteAnimation playerAnime;
	public Field _field ;
	public GameObject _block ;
	public Camera _mainCamera ;
	public GameObject _distanceSpr;
	public GameObject _velocitySpr;
	public exSprite _numberSpr;
	public AudioClip[] _bgmList;	// BGM
	public AudioClip[] _seList;	// SE
	public GameObject _title;
	public GameObject _startMessage;
	public GameObject _toppa ;
	public GameObject _flag ;
	public GameObject _jump ;
	public GameObject _navigateArrow ;
	public GameObject _navigateArrowMaruBatu ;
	public GameObject _tapPoint ;
	public GameObject _tapPointWhite ;
	public GameObject _bestRecord ;
	public GameObject _fire ;
	public FBRecord _fbRecord;
	public GameObject _fbFlag;                          // フラグ
	private FBRecord _nextRecord = null; // Facebookプレイヤーの目印
	public Panel1000m _1000mBoarder;
	public GameObject _record;
	public GameObject _bestRecordUpdate;
	public GameObject _menu;
	/// <summary>
	/// Digit sprites for the distance and best-record readouts (plus the speed readout list); index
	/// 0 is the ones digit. They are created on demand and destroyed in Clear.
	/// </summary>
	List<exSprite> _distanceNumber = new List<exSprite>();
	List<exSprite> _velocityNumber = new List<exSprite>();
	List<exSprite> _bestRecordNumber = new List<exSprite>();
	/// <summary>
	/// Live floor tiles ordered left to right; the element at kChechFieldID is the one collision
	/// uses.
	/// </summary>
	List<Field> _fieldList = new List<Field>();
	float _distance = 0.0f ;					// 走行距離
	float _speed = kFirstSpeed ;					// 移動速度
	Vector3 _velocity = Vector3.zero ;	// ダメージで変化する変数
	public bool isReversed = false ;			// 重力が反転しているかどうか
	/// <summary>
	/// Meter mark of the next 100 m step; the difficulty events fire when it equals 500, 1000,
	/// 2000, 2500, 3000 or 3500.
	/// </summary>
	float _punctuateDistance = 100.0f ;	// 装飾配置できる距離
	float _toppaDistance = 200.0f ;			// トッパ配置できる距離
	/// <summary>
	/// Meter mark of the next clap SE, advanced in 1000 m steps; CreateSlope also turns the slope
	/// that contains this mark plus 30 into a Punctuate stretch.
	/// </summary>
	float _clapDistance = 1000.0f;
	GameObject player = null ;					// プレイヤー
	/// <summary>
	/// Vertical offset added to the player each frame, negative meaning down. UpdateCollision adds
	/// acceleration to it and zeroes it on landing.
	/// </summary>
	float _gravity = 0.0f ;							// 重力による落下判定用
	/// <summary>
	/// Id of the next field; it rises by one per field, so id minus kChechFieldID is the field's
	/// meter mark.
	/// </summary>
	int _fieldNum = 0 ;									// 次に出す足場の種類
	int _downStepNum = 0;								// 足場に着地した回数
	float _counter = 0.0f;							// 無理やりタイミングを作る為のカウンター（処理が浅かったので用意
	int _totalPlayNum = 0;							// 総プレイ回数
	int _totalFriendRecordClearNum = 0;	// 友達の記録抜かした数

	List<RecordData> _records = new List<RecordData>();
	/// <summary>
	/// Set by Reverse so the first landing after a flip skips the landing SE.
	/// </summary>
	bool _stepSeIgnore = false;
	private State _state = State.Title ;
	private AudioSource[] _audioSources;
	/// <summary>
	/// Own best record, or null while PlayerPrefs has no myRecord. UpdateRecords raises its
	/// distance live while the run passes it.
	/// </summary>
	private RecordData _myRecord = null;
	/// <summary>
	/// True while on a Punctuate stretch, so the guts animation starts only once per stretch.
	/// </summary>
	bool isClapJump = false;
	bool _isPause = false;											// ポーズ中のフラグ

	// フィールド情報
	float _damageRotate = 0.0f ;					// ダメージ時の回転
	int _dinstanceOld = -1 ;
	/// <summary>
	/// Queue of upcoming slope runs; element 0 supplies the next field built by SetupField.
	/// </summary>
	List<Slope> _slopeList = new List<Slope>() ;	// 予定している坂
	/// <summary>
	/// Height in field units given to the next field; Upper and Lower slopes change it by one per
	/// field.
	/// </summary>
	int _currentHeight = 0 ;									// 現在の高さ
	Slope.Type _leastSlopeType = Slope.Type.None ;
	int horizon_length = 0 ;
	
	/// <summary>
	/// Splits num into decimal digits, least significant first: 345 gives [5, 4, 3]. Zero or a
	/// negative number gives an empty list, so callers draw no digits for it.
	/// </summary>
	public static List<int> GetNumberList(int num)
	{
		List<int> ret = new List<int>();
		while( num > 0){
			
			ret.Add(num%10);
			num = num/10;
		}
		return ret;
	}
	/// <summary>
	/// Draws the distance with one sprite per digit under _distanceSpr. Digit i sits at x = i*-40 -
	/// 64, so for 345 the 5 is at -64, the 4 at -104 and the 3 at -144, growing leftward. Sprites
	/// are added when the number gains a digit and reused afterwards.
	/// </summary>
	private void UpdateDistance()
	{
		List<int> list = GetNumberList((int)(_distance) );
		int i = 0;
		foreach( var num in list){
			
			if( _distanceNumber.Count <= i ) {
				_distanceNumber.Add( Instantiate(_numberSpr) as exSprite); // instantiates the prefab at its origin
				_distanceNumber[i].transform.parent = _distanceSpr.transform;
				_distanceNumber[i].transform.localPosition = new Vector3(i*-40.0f-64.0f , -18.5f , 0.0f);
				_distanceNumber[i].transform.localScale = new Vector3(.6f , .6f , .6f);
			}
			_distanceNumber[i].transform.localRotation = Quaternion.identity;
			exSprite exSP = _distanceNumber[i].GetComponent<exSprite>();
			// Atlas entries are looked up as g_figure_ plus the digit; Commit applies the new
			// sprite at once.
			exSP.SetSprite(exSP.atlas , exSP.atlas.GetIndexByName("g_figure_" + num.ToString()),false);
			exSP.Commit();
			i++;
		}
	}
	/// <summary>
	/// Same layout for a speed readout showing _speed doubled and truncated (speed 12 shows 24),
	/// using atlas entries named by the bare digit.
	/// </summary>
	private void UpdateVelocity()
	{
		List<int> list = GetNumberList((int)(_speed*2.0f) );
		int i = 0;
		foreach( var num in list){
			if( _velocityNumber.Count <= i ) {
				_velocityNumber.Add( Instantiate(_numberSpr) as exSprite); // instantiates the prefab at its origin
				_velocityNumber[i].transform.parent = _velocitySpr.transform;
				_velocityNumber[i].transform.localPosition = new Vector3(i*-55.0f - 110.0f , 0.0f , 0.0f);
				_velocityNumber[i].transform.localScale = Vector3.one;
			}
			exSprite exSP = _velocityNumber[i].GetComponent<exSprite>();
			exSP.SetSprite(exSP.atlas , exSP.atlas.GetIndexByName(num.ToString()),false);
			i++;
		}
	}
	/// <summary>
	/// Builds a copy of _toppa labelled with m, its digit sprites placed right to left from x =
	/// -100 in steps of 55.
	/// </summary>
	private GameObject CreateToppa( int m )
	{
		GameObject toppa = Instantiate(_toppa) as GameObject;
		List<int> list = GetNumberList(m );
		int i = 0;
		foreach( var num in list){
			exSprite spr = Instantiate(_numberSpr) as exSprite; // instantiates the prefab at its origin
			spr.transform.parent = toppa.transform;
			spr.transform.localPosition = new Vector3(i*-55.0f - 100.0f , 18.0f , 0.0f);
			spr.transform.localScale = Vector3.one;
			spr.SetSprite(spr.atlas , spr.atlas.GetIndexByName("g_figure_" + num.ToString()),false);
			spr.color = Color.white;
			i++;
		}
		return toppa;
	}
	void Start () 
	{
		SetupTitle();
	}
	/// <summary>
	/// Source 0 of the main camera carries BGM and source 1 carries SE. This returns quietly before
	/// SetupTitle has fetched the sources; StopBGM, PauseBGM and PlaySE expect them to exist.
	/// </summary>
	public void PlayBGM(Bgm id)
	{
		if( _audioSources == null ) return;
		_audioSources[0].clip = _bgmList[(int)id];
		_audioSources[0].Play();
    }
    private void StopBGM()
    {
		_audioSources[0].Stop();
	}
	private void PauseBGM()
    {
		_audioSources[0].Pause();
	}
	public void PlaySE(Se id)
	{
		_audioSources[1].PlayOneShot(_seList[(int)id]);
	}
	/// <summary>
	/// Destroys every field, digit sprite and the player, resets run counters and speed to their
	/// starting values, stops the three event coroutines and hides the record, best-update and menu
	/// panels at their off-screen anchor offsets. Objects parented to fields are destroyed along
	/// with them.
	/// </summary>
	private void Clear()
	{
		// 作成したオブジェクトを全部消す
		foreach( Field f in _fieldList )
			Destroy( f.gameObject);
		_fieldList.Clear();
		foreach( var sp in _velocityNumber )
			Destroy( sp.gameObject);
		_velocityNumber.Clear();
		foreach( var sp in _distanceNumber )
			Destroy( sp.gameObject);
		_distanceNumber.Clear();
		foreach( var sp in _bestRecordNumber )
			Destroy( sp.gameObject);
		_bestRecordNumber.Clear();
		if( player != null)
		{
			Destroy( player);
			player = null;
		}
		_currentHeight = 0;
		_fieldNum = 0;
		_clapDistance = 1000.0f;
		_punctuateDistance = 100.0f ;
		isReversed = false ;
		_distance = 0.0f  ;					// 走行距離
		_toppaDistance = 200.0f ;			// トッパ配置できる距離
		_downStepNum = 0;
		_velocity = Vector3.zero ;	// 速度変化用
		_speed = kFirstSpeed ;					// 移動速度

		// StopCoroutine with a string only halts coroutines started with the same string, which is
		// how all three events are started.
		StopCoroutine("EventBlockFall");
        StopCoroutine("EventGroundPile");
        StopCoroutine("EventCameraRotate");

		if( _record != null)
		{
			_record.GetComponent<UIAnchor>().relativeOffset.x = -1.0f;
			_record.SetActive(false);
		}
		if( _bestRecordUpdate != null)
			_bestRecordUpdate.SetActive(false);
		if( _menu != null)
		{
			_menu.SetActive(false);
			_menu.GetComponent<UIAnchor>().relativeOffset.x = 1.0f;
		}

	}
	/// <summary>
	/// Rebuilds the title screen for a round: resets through Clear, reloads records, queues fixed
	/// opening terrain, lays 109 fields, spawns the player and tutorial markers and resets the
	/// camera. It also fetches the audio sources, so it must run before the other sound methods.
	/// </summary>
	public void SetupTitle(){
		if( _audioSources == null )
        {
			_audioSources = _mainCamera.GetComponents<AudioSource>();
		}
		Clear();
		SetupRecords();

		// Slope初期化
		_slopeList.Clear() ;
		// These runs add up to 109, the number of fields laid below, so the opening terrain is
		// fixed: flat at height 0 for 30 fields, down to -3, flat for 35, up to 0, flat for 35,
		// then down to -3.
		_slopeList.Add( new Slope( Slope.Type.None , 0 , 30) );
		_slopeList.Add( new Slope( Slope.Type.Lower , 30 , 3) );
		_slopeList.Add( new Slope( Slope.Type.None , 33 , 35) );
		_slopeList.Add( new Slope( Slope.Type.Upper , 68 , 3) );
		_slopeList.Add( new Slope( Slope.Type.None , 71 , 35) );
		_slopeList.Add( new Slope( Slope.Type.Lower , 106 , 3) );

		// 床の足場を作成
		for( int i = 0 ; i < 109 ; i++ ){
			// Field i goes to x = i - kChechFieldID, putting index kChechFieldID at x = 0 beneath
			// the player.
			_fieldList.Add( CreateField( new Vector3(i-kChechFieldID , 0.0f , 5.0f),true , _fieldNum));
			_fieldNum++;
		}

		// プレイヤーを作成
		player = Instantiate(_player) as GameObject ;
		playerAnime = player.GetComponent<exSpriteAnimation>();
		player.transform.parent = transform;
		player.transform.localPosition = new Vector3(0.0f , 0.0f , 4.0f);
		player.transform.localRotation = Quaternion.Euler(0.0f , 0.0f , 0.0f);
		playerAnime.Play("PlayerRunBlack");
		playerAnime.GetAnimation("PlayerRunBlack").speed = 1.0f;
		playerAnime.GetAnimation("PlayerRunWhite").speed = 1.0f;
		// Damage later switches the anchor to MidCenter for the tumble.
		player.GetComponent<exSprite>().anchor = exPlane.Anchor.BotLeft ;

		// タイトル作成
		GameObject title = Instantiate(_title) as GameObject;
		// Title and tutorial markers are children of fixed fields so they scroll with the floor;
		// the title rides four fields right of the player.
		title.transform.parent = _fieldList[kChechFieldID+4].transform;
		title.transform.localPosition = new Vector3(0.5f , 0.0f , 4.0f);

		// ナビゲーション作成
		GameObject navi = Instantiate(_navigateArrow) as GameObject;
		navi.transform.parent = _fieldList[kChechFieldID+25].transform;
		navi.transform.localPosition = new Vector3(-10.18412f , 0.05387339f , 0.0f);

		GameObject tapPoint = Instantiate(_tapPoint) as GameObject;
		tapPoint.transform.parent = _fieldList[kChechFieldID+44].transform;
		tapPoint.transform.localPosition = new Vector3(0.0f , 0.0f , 0.0f);
		// Ping-pongs the marker 0.01 in local y so it bobs; the white marker below bobs the
		// opposite way.
		iTween.MoveTo(tapPoint,iTween.Hash("y",0.01f,"islocal",true,"looptype",iTween.LoopType.pingPong));
		
		// ナビゲーション作成
		GameObject naviM = Instantiate(_navigateArrowMaruBatu) as GameObject;
		naviM.transform.parent = _fieldList[kChechFieldID+63].transform;
		naviM.transform.localPosition = new Vector3(-10.18412f , -0.05387339f , 0.0f);

		GameObject tapPointWhite = Instantiate(_tapPointWhite) as GameObject;
		tapPointWhite.transform.parent = _fieldList[kChechFieldID+44+40].transform;
		tapPointWhite.transform.localPosition = new Vector3(0.0f , 0.0f , 0.0f);
		iTween.MoveTo(tapPointWhite,iTween.Hash("y",-0.01f,"islocal",true,"looptype",iTween.LoopType.pingPong));

		// Finishes any camera tween still running before the camera is reset to the title view.
		iTween.Complete(_mainCamera.gameObject);
		_mainCamera.orthographicSize = 3.5f ;
		_mainCamera.transform.position = kTitleCameraPos;
		_mainCamera.transform.rotation = Quaternion.Euler( 0.0f , 0.0f , 0.0f );

		_state = State.Title ;
		if( App.State.CurrentStateNo != ApplicationManager.STATE.GAME )
		{
			PlayBGM(Bgm.Title);
		}

		if( PlayerPrefs.HasKey( "DownStepNum" ) ){
			_downStepNum = PlayerPrefs.GetInt( "DownStepNum" );
		}
		// The count rises only when a saved count exists, so the first-ever round stays at 0 and
		// the next one becomes 1.
		if( PlayerPrefs.HasKey( "TotalPlayNum" ) ){
			_totalPlayNum = PlayerPrefs.GetInt( "TotalPlayNum" );
			_totalPlayNum++;
		}
		else{
			_totalPlayNum = 0;
		}

		_totalFriendRecordClearNum = 0;

		_isPause = false;

		// The next-record marker is parented to the camera rather than a field, so Clear leaves it
		// and it is destroyed here.
		if( _nextRecord != null){
			Destroy(_nextRecord.gameObject);
			_nextRecord = null;
		}
		if(_distanceSpr != null)
		{
			_distanceSpr.SetActive(false);
		}
	}

	// ランキングをセットアップ（Facebook,ユーザーの記録）
	public void SetupRecords()
	{
		// Frees the profile textures instantiated on the previous load before the list is rebuilt.
		foreach( RecordData rec in _records ){
			if( rec.profileImage != null ) Destroy(rec.profileImage);
		}
		_records.Clear();
		_myRecord = null;

		// 自分の記録
		if( PlayerPrefs.HasKey( "myRecord" ) ){
			// The uid is the Facebook user id when a session is valid, else
			// FacebookRanking.KUMA_UID.
			_myRecord = new RecordData();
			_myRecord.isMyself = true;
			_myRecord.distance = PlayerPrefs.GetInt( "myRecord" );
			if(FacebookService.IsVaildSession())
				_myRecord.uid = Singleton<FacebookRanking>.GetInstance().m_MyData.uid.ToString();
			else
				_myRecord.uid = FacebookRanking.KUMA_UID;
		}

		FacebookRanking rankManager = Singleton<FacebookRanking>.GetInstance();
		// Entries, including the own record, are listed only after the ranking connection has
		// finished; until then _records stays empty, so no flags or next-record marker appear,
		// while the own best still reaches SetupBestScore.
		if( rankManager.IsFinishConnect() )
		{
			if( _myRecord != null && PlayerPrefs.HasKey( "myRecord" ) )
			{
				_records.Add(_myRecord);
			}

			foreach( FacebookRankingItem mem in rankManager.m_RankItemList ){
				// The member matching the own uid is skipped because the own entry comes from
				// PlayerPrefs; members scoring 0 or less are left out.
				if(mem.UID.Equals(Singleton<FacebookRanking>.GetInstance().m_MyData.uid.ToString()))
				{
					continue;
				}
				else{
					if( mem.ScoreNum <= 0 )continue;
					RecordData p = new RecordData();
					p.profileImage = (Texture2D)Instantiate( Resources.Load("Images/dummyFace") );
					p.imageSprite = mem.Photo.PhotoSprite;
					p.distance = (float)mem.ScoreNum;
					p.uid = mem.UID;
					_records.Add(p);
				}
			}
			// Ascending by distance; GetNextRecord and GetRecordsTargetDistance both depend on
			// this order.
			_records.Sort( (RecordData a, RecordData b) =>  (( a.distance > b.distance ) ? 1 : ((a.distance < b.distance)? -1 : 0)));
		}

		if ( _myRecord != null) {
			SetupBestScore( (int)_myRecord.distance );
		}
	}

	/// <summary>
	/// Draws the best distance under _bestRecord with the same digit scheme as UpdateDistance,
	/// starting at x = -88 in steps of 42, with a fixed tint.
	/// </summary>
	private void SetupBestScore(int length)
	{
		// ベスト記録の設置
		List<int> list = GetNumberList( length );
		int i = 0;
		foreach( var num in list){
			if( _bestRecordNumber.Count <= i ) {
				_bestRecordNumber.Add( Instantiate(_numberSpr) as exSprite); // instantiates the prefab at its origin
				_bestRecordNumber[i].transform.parent = _bestRecord.transform;
				_bestRecordNumber[i].transform.localPosition = new Vector3(i*-42.0f-88.0f , -2.5f , 0.0f);
				_bestRecordNumber[i].transform.localScale = new Vector3(.6f , .6f , .6f);
			}
			_bestRecordNumber[i].transform.localRotation = Quaternion.identity;
			exSprite exSP = _bestRecordNumber[i].GetComponent<exSprite>();
			exSP.color = new Color( 0.95686275f , 0.9529412f , 0.9372549f , 1.0f);
			exSP.SetSprite(exSP.atlas , exSP.atlas.GetIndexByName("g_figure_" + num.ToString()),false);
			exSP.Commit();
			i++;
		}

	}
	/// <summary>
	/// Main play begins at once while a 0.5 s tween feeds OnUpdateTitle a rate from 0 to 1 and then
	/// calls OnCompleteTitleMove.
	/// </summary>
	public void OnGameStart()
	{
		_state = State.Main ;
		StopBGM();
		PlayBGM( Bgm.Main );
		iTween.ValueTo(gameObject,iTween.Hash("from",0.0f,"to",1.0f,"time", 0.5f,"onupdate","OnUpdateTitle","oncomplete","OnCompleteTitleMove"));

		if( _nextRecord != null)
		{
			_nextRecord.GetComponent<UIAnchor>().relativeOffset.x = 0.08f;
		}
		if(_distanceSpr != null)
		{
			_distanceSpr.SetActive(true);
		}
	}
	/// <summary>
	/// Interpolates from the title view to the play view; with the defaults, rate 0.5 gives size
	/// 6.75 and position (-3.625, -1.625, -10).
	/// </summary>
	void OnUpdateTitle(float rate)
	{
		_mainCamera.orthographicSize = Mathf.Lerp(3.5f,kPlayingCameraSize,rate);
		_mainCamera.transform.position = Vector3.Lerp(kTitleCameraPos,new Vector3(kPlayingCameraOffset.x,kPlayingCameraOffset.y,kTitleCameraPos.z),rate) ;

	}
	/// <summary>
	/// Starts a second 0.5 s tween that slides the record and menu panels in, and makes the
	/// next-record marker visible.
	/// </summary>
	void OnCompleteTitleMove()
	{
		iTween.ValueTo(gameObject,iTween.Hash("from",0.0f,"to",1.0f,"time",0.5f,"onupdate","OnUpdateMenuSlideIn"));
		if( _myRecord != null && _record != null)
		{
			_record.SetActive(true);
			_record.GetComponent<UIAnchor>().relativeOffset.x = -1.0f;
		}
		if( _menu != null)
		{
			_menu.SetActive(true);
		}
		if( _nextRecord != null)
		{
			_nextRecord.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Rate 0 puts the record panel off-screen at -1 and the menu at 0.2; rate 1 brings them to 0
	/// and -0.01. The Damage branch calls it with 0 to push both back out.
	/// </summary>
	void OnUpdateMenuSlideIn(float rate)
	{
		if( _myRecord != null && _record != null)
		{
			_record.GetComponent<UIAnchor>().relativeOffset.x = Mathf.Lerp(-1.0f,0.0f,rate);
		}
		if( _menu != null)
		{
			_menu.GetComponent<UIAnchor>().relativeOffset.x = Mathf.Lerp(0.2f,-0.01f,rate);
		}

	}
	// Update is called once per frame
	void Update () 
	{
	
		switch( _state )
		{
			case State.Title:break;
			case State.Main:Update_StateMain();break;
			case State.Pause:break;
			case State.Damage:
				// The tumble lasts 1.5 s; the first frame past that saves results and switches to
				// Result, so this block runs once per round.
				if( _counter > 1.5f )
				{
					bool isUpdated = false;
					// isUpdated is set only when an existing best is beaten; a first-ever record
					// is saved without it.
					if( PlayerPrefs.HasKey( "myRecord" ) ){
						if(PlayerPrefs.GetInt( "myRecord" ) < _distance)
						{
							PlayerPrefs.SetInt( "myRecord",(int)_distance );
							isUpdated = true;
						}
					}
					else{
						PlayerPrefs.SetInt( "myRecord",(int)_distance );
					}

					var honorList = App.GameControl.honorList;
					HonorList.InnerClass honor = null;
					// The first honor whose BorderValue is at least the distance wins, with the
					// last entry as fallback; with borders 100, 500 and 1000 a 700 m run gets the
					// 1000 entry.
					foreach( HonorList.InnerClass entry in honorList.Param ){
						if( (int)_distance <= entry.BorderValue ){
							honor = entry;
							break;
						}
					}
					if( honor == null ){
						honor = honorList.Param[honorList.Param.Length-1];
					}
				
					App.GameControl.lastScore = (int)distance;
					// MessageKey must name a Message.Game_msg member, or Enum.Parse throws.
					App.GameControl.lastHonor = App.UI.GetGameMessage( (Message.Game_msg)Enum.Parse(typeof(Message.Game_msg),honor.MessageKey) );
					App.UI.CreateResult(App.GameControl.lastScore.ToString() + " m",App.GameControl.lastHonor,isUpdated);
				
					PlayerPrefs.SetInt( "DownStepNum", _downStepNum );
					PlayerPrefs.SetInt( "TotalPlayNum", _totalPlayNum );
					if(FacebookService.IsVaildSession())
					{
						Singleton<FacebookRanking>.GetInstance().PostScore(distance);
					}
					// The review prompt opens at most once per save version, on the first run
					// reaching 1000 m, and is remembered under the save-version prefix plus
					// REVIEW.
					if( distance >= 1000.0f && PlayerPrefs.GetInt( Property.SaveVersion() + "REVIEW", 0) == 0 )
                    {
						PlayerPrefs.SetInt( Property.SaveVersion() + "REVIEW" , 1 );
						Native.goReview();
                    }

					PlayBGM(Bgm.Result);
					OnUpdateMenuSlideIn(0.0f);

					_state = State.Result;
				}else{
					// Velocity starts at (-speed, ±10) from Damage and gains 0.2 per frame toward
					// the current gravity side, while the sprite spins 720 degrees per second.
					_counter += Time.deltaTime;
					Vector3 pos = player.transform.localPosition;
					_velocity.y += isReversed ? 0.2f : -0.2f;
					
					pos += _velocity * Time.deltaTime ;
					player.transform.localPosition = pos ;
					player.transform.localRotation = Quaternion.Euler(0.0f , 0.0f , _damageRotate);
					_damageRotate += Time.deltaTime * 720.0f ;
				}
				
				break;
			case State.Result:Update_StateResult();break;
		}

	}
	/// <summary>
	/// A click or tap counts unless it lands in the top-right corner, where viewport x and y both
	/// exceed 0.9.
	/// </summary>
	bool IsTap()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 pos = _mainCamera.ScreenToViewportPoint(Input.mousePosition);
			if( pos.x > 0.9f && pos.y > 0.9f){}
			else return true;
		}
		return false;
        
	}

	/// <summary>
	/// Only Main can pause. The animation speeds zeroed here come back on the next
	/// Update_StateMain, which sets them every frame; the event coroutines check _isPause only
	/// before their timed wait.
	/// </summary>
	public void OnPause()
    {
        if ( _state == State.Main )
        {
			_state = State.Pause;
			PauseBGM();
			playerAnime.GetAnimation("PlayerRunBlack").speed = 0.0f;
			playerAnime.GetAnimation("PlayerRunWhite").speed = 0.0f;
			playerAnime.GetAnimation("PlayerGutsBlack").speed = 0.0f;
			playerAnime.GetAnimation("PlayerGutsWhite").speed = 0.0f;
			_isPause = true;
			App.UI.PauseMenu.Open();
		}
    }
	public void OnPauseClose()
	{
		if ( _state == State.Pause )
		{
			// Play on the paused source resumes it; PlayBGM would set the clip and start over.
			_audioSources[0].Play();
			_state = State.Main;
			_isPause = false;
		}
	}

	/// <summary>
	/// One frame of play: accelerate, add distance, handle a flip tap while grounded, scroll and
	/// recycle fields, fire distance events, then run collision and refresh the UI.
	/// </summary>
	void Update_StateMain()
	{

		// スピードを修正
		_speed += (_distance < 2000.0f ? 0.0022f : 0.0011f);
		_distance += Time.deltaTime * _speed ;

		// Flipping is allowed only while the player stands exactly on the checked field, where a
		// landing in UpdateCollision snaps it.
		if( Mathf.Abs(player.transform.position.y - _fieldList[kChechFieldID].transform.position.y) <= float.Epsilon ){
			player.transform.position = new Vector3( player.transform.position.x , _fieldList[kChechFieldID].transform.position.y , player.transform.position.z);
			if( IsTap() ) Reverse();
		}

		// 足場を移動
		for( int i = 0 ; i < _fieldList.Count ;){
			Field f = _fieldList[i] ;
			f.transform.localPosition += Vector3.left * Time.deltaTime * _speed;

			// もし、だいぶ動いてしまったら位置をリセット
			if( f.transform.localPosition.x < -kChechFieldID ){
				Field old = f ;
				_fieldList.Remove(old);
				Field newField = null;
				if( _fieldList.Count > 48){
					Destroy(old.gameObject);
				}else if( _fieldList.Count == 48){
					newField = old;
					newField.Clear();
					SetupField( newField , new Vector3( _fieldList[_fieldList.Count-1].transform.localPosition.x+1.0f , 0.0f , 5.0f ) , false , _fieldNum );
				}else{
					newField = CreateField( new Vector3( _fieldList[_fieldList.Count-1].transform.localPosition.x+1.0f , 0.0f , 5.0f ) , false , _fieldNum );
				}
				
				if(newField != null)
				{
					_fieldList.Add(newField);
					_fieldNum++;
				}
				
				// 装飾の設置依頼
				if( _distance >= _punctuateDistance ){
					if(_distance >= _toppaDistance ) _toppaDistance += 200.0f;
					
					// 装飾装置
					if(_punctuateDistance == 500)
                    {
						// The Vector2 holds the minimum and maximum seconds between repeats; later
						// stages shorten the gaps, and stopping by name ends a repeat chain.
						StartCoroutine("EventGroundPile", new Vector2(0.5f, 3.0f));
					}
					else if(_punctuateDistance == 1000)
					{
						StopCoroutine("EventGroundPile");
						StartCoroutine("EventBlockFall", new Vector2(0.5f, 3.0f));
					}
                    else if (_punctuateDistance == 2000)
                    {
						StopCoroutine("EventBlockFall");
						StartCoroutine("EventCameraRotate", new Vector2(2.0f, 5.0f));
						StartCoroutine("EventGroundPile" , new Vector2(0.3f , 2.0f));
					}
                    else if (_punctuateDistance == 2500)
                    {
						StopCoroutine("EventGroundPile");
						StartCoroutine("EventBlockFall", new Vector2(0.2f, 1.0f));
                    }
                    else if (_punctuateDistance == 3000)
                    {
						StartCoroutine("EventGroundPile", new Vector2(0.2f, 1.0f));
                    }
                    else if (_punctuateDistance == 3500)
                    {
						StopCoroutine("EventCameraRotate");
						StartCoroutine("EventCameraRotate", new Vector2(0.2f, 4.0f));
					}
					if(_distance >= _clapDistance)
					{
						PlaySE(Se.Clap);
						_clapDistance += 1000.0f;
					}
					_punctuateDistance += 100.0f ;
				}
				
			}else ++i;
		}

		// 衝突判定
		UpdateCollision( isReversed );
		
		// 走行距離などのUI処理
		UpdateDistance();
		// Animation speed follows movement speed as 1 + (speed - 5)/15, so the starting 12 gives
		// about 1.47.
		playerAnime.GetAnimation("PlayerRunBlack").speed = 1.0f + (_speed - 5.0f )/15.0f;
		playerAnime.GetAnimation("PlayerRunWhite").speed = 1.0f + (_speed - 5.0f )/15.0f;
		playerAnime.GetAnimation("PlayerGutsBlack").speed = 1.0f + (_speed - 5.0f )/15.0f;
		playerAnime.GetAnimation("PlayerGutsWhite").speed = 1.0f + (_speed - 5.0f )/15.0f;
		
		UpdateRecords();
		
	}

	/// <summary>
	/// Shows a marker for the nearest record ahead when it is 25 to 200 m away; at 300 m with a
	/// record at 400 m the marker reads 100. Otherwise the marker is removed and, if the own best
	/// is being passed, its digits are redrawn and the update badge shown.
	/// </summary>
	private void UpdateRecords()
	{
		// ラベルの更新
		RecordData record = GetNextRecord(distance);
		if( record != null && _distance + 25.0f < record.distance && record.distance < _distance+200.0f) {
			if( _nextRecord == null){
				_nextRecord = Instantiate(_fbRecord) as FBRecord;
				_nextRecord.transform.parent = _mainCamera.transform;
				
				FacebookRankingItem mem = null;
				foreach( FacebookRankingItem mem_ in Singleton<FacebookRanking>.GetInstance().m_RankItemList ){
					if( mem_.UID.Equals(record.uid)){
						mem = mem_;
						break;
					}
				}
				
				// Reuses the ranking member's photo material when found, else loads the photo by
				// uid.
				if( mem != null ){
					_nextRecord.fb_photo.renderer.material = mem.Photo.renderer.material;
				}else{
					_nextRecord.fb_photo.Refresh( record.uid );
				}
				if( _state == State.Title)
				{
					_nextRecord.gameObject.SetActive(false);
				}
			}
			_nextRecord.SetDistance( record.distance - _distance);
		}
		else{
			if( _nextRecord != null){
				Destroy(_nextRecord.gameObject);
				_nextRecord = null;
			}
			bool isUpdated = false;
			if( _myRecord != null && _myRecord.distance < _distance){
				_myRecord.distance = _distance;
				SetupBestScore((int)_myRecord.distance);
				isUpdated = true;
			}
			if(_bestRecordUpdate != null)
			{
				_bestRecordUpdate.SetActive(isUpdated);
			}
		}

	}
	/// <summary>
	/// Returns the first record beyond my_distance, which in the ascending list is the nearest one
	/// ahead, or null.
	/// </summary>
	private RecordData GetNextRecord(float my_distance)
	{
		foreach (RecordData rec in _records ){
			if(my_distance < rec.distance ){
				return rec;
			}
		}
		
  		return null;
	}
	/// <summary>
	/// Collects records whose distance equals target_distance exactly, stopping at the first larger
	/// one thanks to the ascending order. A target of 0 matches nothing.
	/// </summary>
	private List<RecordData> GetRecordsTargetDistance( int target_distance )
	{
 		List<RecordData> ret = new List<RecordData>();
		foreach (RecordData rec in _records ){
			if(target_distance == 0){
				
			}else if(target_distance == rec.distance ){
				ret.Add(rec);
			}else if(target_distance < rec.distance ){
				return ret;
			}
		}
 		return ret;
	}

	
	
	// 更新・一致判定関数------------------------
	//=============================================================
	// 引数が反転していた場合はfalse , 反転していない場合はtrueを渡せば正しい挙動できる。
    bool Compare_Greater(float a , float b ) { return a > b; }
	bool Compare_Less( float a , float b ) { return a < b; }
    /// <summary>
    /// Gravity and landing against the field under the player, written once and mirrored by
    /// swapping comparisons. Upright (dir -1) the player falls onto the field's top; reversed (dir
    /// +1) gravity pulls upward onto its underside.
    /// </summary>
    void UpdateCollision(bool is_reverse)
	{
		
		Field field = _fieldList[kChechFieldID] ;
		
		// 衝突判定
		float dir = is_reverse? 1.0f : -1.0f ;
		string anime_str =  is_reverse? "White" : "Black";
		Func<float , float , bool> check_crush = Compare_Less;
		Func<float , float , bool> check_colid = Compare_Greater;
		Func<float , float , bool> gravity_min_check = Compare_Less;
		Func<float , float , bool> pos_y_min_check = Compare_Less;
		if(is_reverse)
        {
			check_crush = Compare_Greater;
			check_colid = Compare_Less;
			gravity_min_check = Compare_Greater;
			pos_y_min_check = Compare_Greater;
		}
		// Crushed: the player is over 0.1 past the surface on the wrong side, which happens
		// upright when the terrain steps up a whole unit under a player still at the old height.
		if( check_crush(player.transform.position.y , field.transform.position.y + dir*0.1f )){
        	
        	// * デバッグ * //
        	if( Property.auto ) { Reverse(); return; }
			// * デバッグ * //
			Damage();

		}else if( check_colid(player.transform.position.y , field.transform.position.y ) ){
		// 衝突してる時は上部に補正
			_gravity += dir * GetGravityAccel();
			if( !playerAnime.IsPaused("PlayerRun" + anime_str) ){
				playerAnime.Pause();
			}
		}else{
		// 重力を働かせる
			if( gravity_min_check(_gravity , 0 ) ){
				_gravity = 0.0f;
			}
		}
		
		Vector3 pos = player.transform.localPosition ;
		pos.y += _gravity;
		// ふんだらSE
		if( pos_y_min_check(pos.y , field.transform.position.y ) ){
			if(_stepSeIgnore)
				_stepSeIgnore = false;
			else
				PlaySE(Se.Landing);
			pos.y = field.transform.position.y;
			_gravity = 0.0f;
			if( !playerAnime.IsPlaying("PlayerRun" + anime_str) ){
				playerAnime.Play("PlayerRun" + anime_str);
			}
			if( playerAnime.IsPaused("PlayerRun" + anime_str) ){
				playerAnime.Play("PlayerRun" + anime_str);
			}
			_downStepNum++;
		}

		player.transform.localPosition = pos;


		// On a Punctuate slope the guts animation starts once, and each field launches one
		// firework from a random field 8 to 15 ahead; fields whose id is a multiple of 4 use a
		// different colour.
		if( field.parentSlope != null){
			if(field.parentSlope.type == Slope.Type.Punctuate)
			{
				if(!isClapJump)
				{
					playerAnime.Play("PlayerGuts" + anime_str);
					isClapJump = true;
				}	
				if( !field.isFire ){
					// 花火
					GameObject fire = Instantiate(_fire) as GameObject ;
					if (field.id%4 ==0)
						fire.GetComponent<exSprite>().color = new Color32(241,196,15,255);
					float scale = UnityEngine.Random.Range(0.025f,0.040f);
					fire.transform.localScale = new Vector3(scale,scale,-1.0f);
					fire.transform.parent = _fieldList[kChechFieldID+UnityEngine.Random.Range(8,16)].transform;
					fire.transform.localPosition = new Vector3(0.0f , 0.005f , -1.0f) ;
					iTween.MoveAdd(fire,iTween.Hash("y",UnityEngine.Random.Range(4.0f,6.0f),"islocal", true, "time",0.5f));
					field.isFire = true ;
					PlaySE(Se.Hanabi);
				}
				
			}else
			{
				isClapJump = false;
			}
		}else
			isClapJump = false;

		if( field.fbFlag != null ){
			field.fbFlag.Pass();
		}
		
	}
	void Update_StateResult()
    {
		
	}
	/// <summary>
	/// Per-frame gravity step that grows with speed, (5 + 0.9*speed)*deltaTime, which is 15.8 units
	/// per second at the starting speed 12.
	/// </summary>
	float GetGravityAccel()
    {
        return ((5.0f + _speed * 0.9f))*Time.deltaTime;
	}
	
	
	// フィールドの作成依頼-----------------------
	//============================================
	Field CreateField(Vector3 local_pos,bool is_first,int field_id){
		Field field = Instantiate(_field) as Field ;
		SetupField(field , local_pos , is_first , field_id);
		return field;
	}
	/// <summary>
	/// Configures a new or recycled field from the front slope: applies its height step, adds any
	/// Pile or BlockFall hazard, uses up one unit of its length, adds a jump, ranking flags and a
	/// 1000 m panel, then refills the queue.
	/// </summary>
	void SetupField(Field field , Vector3 local_pos,bool is_first,int field_id){
		
		field.id = field_id;
		field.name = "field" + field_id.ToString();
		field.transform.parent = transform;
		Slope slope = null;
		if( _slopeList.Count <= 0){
			UpdateSlope(false);
		}else{
			slope = _slopeList[0];
		}
		// Height changes before it is applied, so a 3-long Upper from height 0 yields fields at 1,
		// 2 and 3.
		switch( slope.type ){
				case Slope.Type.None: break;
				case Slope.Type.NoneJump : break;
				case Slope.Type.Punctuate:
                {
					// Punctuate stretches drop any hazard the event coroutines put on the slope.
					slope.pile = Slope.Pile.None;
					slope.block = Slope.Block.None;
					break;
				}
				case Slope.Type.Upper : _currentHeight++ ; break;
				case Slope.Type.Lower : _currentHeight-- ; break;
			}

		// 高さの変更

		local_pos.y = _currentHeight;
		field.transform.localPosition = local_pos;

		field.parentSlope = slope;
		float defHeight = field.transform.position.y;
        if(slope.pile != Slope.Pile.None )
        {
			Pile pile = field.gameObject.AddComponent<Pile>();
			pile.Setup(defHeight,slope.pile);
		}
		if (slope.block != Slope.Block.None)
        {
			BlockFall bf = field.gameObject.AddComponent<BlockFall>();
			bf.Setup(defHeight,slope.block);
		}
		// A slope covers length fields; once used up it leaves the queue and the next slope feeds
		// the following field.
		slope.length--;
		if( slope.length <= 0){
			_slopeList.Remove(slope);
		}
		// ジャンプ形態の場合はジャンプの足場を作る
		
        if(slope.type == Slope.Type.NoneJump )
        {
			GameObject jump = CreateJump( slope.isReverse );
			jump.transform.parent = field.transform;
			jump.transform.localPosition = new Vector3(0.0f , 0.0f , -1.0f);
		}
		// ゴーストの反映
		List<RecordData> records = GetRecordsTargetDistance( field.id - kChechFieldID);
		FacebookRanking rank_manager = Singleton<FacebookRanking>.GetInstance();
		if( records.Count > 0 && rank_manager.IsPressedFinishConnect())
        {
			int count = 0;
			foreach ( RecordData rec in records ){
				CreateFBFlag( field , rec , count );
				count++;
			}
        }
		// A numbered panel every 1000 m: id 1012 shows 1 and id 2012 shows 2.
		if( field.id > 100 && (field.id - kChechFieldID)%1000 == 0 ){
			Panel1000m panel = Instantiate(_1000mBoarder) as Panel1000m;
			panel.transform.parent = field.transform;
			panel.ParentField = field;
			panel.SetNumber( (field.id - kChechFieldID)/1000 );
			panel.transform.localPosition = new Vector3(0.5f , 0.0f , -0.5f);
		}
		UpdateSlope(false);

	}
	/// <summary>
	/// The first record on a field becomes the field's fbFlag and later ones stack on it 35 units
	/// apart. Own records get a red border, others a fixed second colour. An empty uid or any
	/// exception discards the flag.
	/// </summary>
	private void CreateFBFlag(Field parent_field , RecordData record , int count){
		GameObject fl = Instantiate(_fbFlag) as GameObject;
		FBFlag fbFlag = fl.GetComponent<FBFlag>();
		fbFlag.recordData = record;
		
		if( String.IsNullOrEmpty(record.uid) ){
			if( fl != null){
				Destroy(fl);
			}
			return;
		}
		
		try{
		FacebookRankingItem mem = null;
		foreach( FacebookRankingItem mem_ in Singleton<FacebookRanking>.GetInstance().m_RankItemList ){
			if( mem_.UID.Equals(record.uid)){
				mem = mem_;
				break;
			}
		}
		
		if( count == 0)
		{
			parent_field.fbFlag = fbFlag;
			fl.transform.parent = parent_field.transform;
			fl.transform.localPosition = new Vector3(0.0f , 0.0f , -1.0f);
			
			if( mem != null ){
				parent_field.fbFlag.fb_photo.renderer.material = mem.Photo.renderer.material;
			}else{
				parent_field.fbFlag.fb_photo.Refresh( record.uid );
			}
		}else{
			fl.transform.parent = parent_field.fbFlag.transform;
			fl.transform.localPosition = new Vector3(0.0f , 35.0f * count , 0.001f*count);
			if( mem != null ){
				fbFlag.fb_photo.renderer.material = mem.Photo.renderer.material;
			}else{
				fbFlag.fb_photo.Refresh( record.uid );
			}
		}
		if(record.isMyself){
			fbFlag.flag_border.color = new Color(1.0f , 0.0f , 0.0f , 1.0f) ;
		}
		else{
			fbFlag.flag_border.color = new Color( 0.37254903f , 0.85490197f , 0.85882354f , 1.0f);
		}
		}catch
		{
		
			if( fl != null){
				Destroy(fl);
			}
		}

	}
	
	// 坂
	void UpdateSlope(bool forced_create){
		// Projects the queue: sum is the queued length, curHeight the height after every queued
		// slope and horizonLength the flat run since the last height change. Slopes are added
		// until 32 fields are queued, and at least one when forced_create is set.
		int sum = 0;
		int curHeight = _currentHeight ;
		int horizonLength = 0 ;
		foreach( Slope slope in _slopeList ){
			sum += slope.length ;
			if( slope.type == Slope.Type.Lower ){
				horizonLength = 0;
				curHeight -= slope.length ;
			}
			else if( slope.type == Slope.Type.Upper ){
				horizonLength = 0;
				curHeight += slope.length ;
			} else{
				horizonLength += slope.length ;
			}
		}
		while( sum < 32 || forced_create){
			
			Slope newSlope = CreateSlope( (_slopeList.Count > 0 ? _slopeList[_slopeList.Count-1] : new Slope( Slope.Type.None , 0, 1)) , horizonLength , curHeight );
			sum += newSlope.length ;
			if( newSlope.type == Slope.Type.Lower ){
				curHeight -= newSlope.length ;
				horizonLength = 0;
			}
			else if( newSlope.type == Slope.Type.Upper ){
				curHeight += newSlope.length ;
				horizonLength = 0;
			} else
				horizonLength += newSlope.length ;
			_slopeList.Add( newSlope );
			forced_create = false ;
		}
		
	}
	
	/// <summary>
	/// Chooses the next slope from the projected state: flat is dropped once a flat run exceeds
	/// (wavelength+5)*2, Upper needs height below 5 and no preceding Lower, Lower needs height
	/// above -4 and no preceding Upper.
	/// </summary>
	Slope CreateSlope(Slope prev_slope , int horizon_length , int height){
		List<Slope.Type> list = new List<Slope.Type>();
		// Flat length grows with speed: at speed 12 the wavelength is 5 and flat runs are 5 to 9,
		// as the int Random.Range excludes its upper bound.
		int wavelength = 4 + (int)(_speed/7.0f);
		int startPos = prev_slope == null ? 0 : prev_slope.GetEndPos() ;
		if( prev_slope.type == Slope.Type.None && (wavelength+5)*2 < horizon_length);
		else list.Add( Slope.Type.None );
			
		if( prev_slope.type != Slope.Type.Lower && height < 5)
			list.Add( Slope.Type.Upper );
		if( prev_slope.type != Slope.Type.Upper && height > -4)
			list.Add( Slope.Type.Lower );
		if( list.Count == 0 )
			list.Add( Slope.Type.None );
		
		Slope.Type type = list[UnityEngine.Random.Range(0,list.Count)];
		
		if(UnityEngine.Input.GetKey( "a" ))
        {
			type = Slope.Type.None;
		}
		// From height 0 an Upper is 1 to 4 fields long and a Lower 1 to 3.
		int length = 1 ;
		if( type == Slope.Type.Upper )
			length = UnityEngine.Random.Range(1,Mathf.Abs(5-height)) ;
		else if( type == Slope.Type.Lower )
			length = UnityEngine.Random.Range(1,Mathf.Abs(-4-height)) ;
		else if( type == Slope.Type.NoneJump){
			length = 1 ;
		}
		else
			length = UnityEngine.Random.Range(wavelength,wavelength+5) ;

		// If the clap mark plus 30 falls inside this slope's span it becomes a Punctuate stretch
		// of three wavelengths, 15 fields at wavelength 5.
		if( startPos < _clapDistance + 30.0f && _clapDistance + 30.0f < startPos + length){
			type = Slope.Type.Punctuate ;
			length = wavelength*3;
		}
		
		return new Slope(type , startPos+1, length );
	}
	
	// 反転
	void Reverse()
    {
		// Switches the gravity side, mirrors the sprite and swaps the run animation colour;
		// gravity gets a 0.2 kick against the new pull, so the player leaves the surface briefly
		// and lands back on it.
		isReversed = !isReversed;
		player.GetComponent<exSprite>().VFlip();
		_stepSeIgnore = true;
		PlaySE( Se.Change );
		if( isReversed ){
			playerAnime.Play("PlayerRunWhite");
			_gravity = -0.2f;
		}
		else
        {
			playerAnime.Play("PlayerRunBlack");
			_gravity = 0.2f;
		}
    }
	/// <summary>
	/// Ends the run: switches to Damage so Update runs the tumble, stops BGM, animation and the
	/// event coroutines, re-anchors the sprite at its centre and launches it backward at the
	/// current speed and 10 units against gravity.
	/// </summary>
	void Damage()
    {
        PlaySE(Se.Out);
		_state = State.Damage ;
		StopBGM();
		
		playerAnime.Stop();
		
		player.GetComponent<exSprite>().anchor = exPlane.Anchor.MidCenter;
		_velocity = new Vector3(-_speed , isReversed? -10f : 10.0f , 0.0f);
		_damageRotate = 0.0f ;
		_dinstanceOld = kChechFieldID + (int)_distance ;
		_counter = 0.0f;

		StopCoroutine("EventBlockFall");
		StopCoroutine("EventGroundPile");
		StopCoroutine("EventCameraRotate");
    }
	GameObject CreateJump( bool is_reverse )
    {
		GameObject ret = Instantiate( _jump ) as GameObject;
		ret.name = "jump";
		return ret;
	}

	
	void OnGUI () {
	}
	
	

	/// <summary>
	/// Waits while paused, then a random time between time.x and time.y, tilts the camera to a
	/// random angle within 15 degrees either way and shakes it, then restarts itself by name so
	/// StopCoroutine of that name ends the chain.
	/// </summary>
	IEnumerator EventCameraRotate(Vector2 time)
	{
		float timer = UnityEngine.Random.Range(time.x, time.y);
		while (_isPause)
		{
			yield return new WaitForSeconds (0.01666f);
		}

		if (timer > 0)
		{
			yield return new WaitForSeconds (timer);
		}


		// onstart calls OnStartCameraRotate on this object, so the Turn SE plays when the tilt
		// begins after its 0.25 s delay.
		iTween.RotateTo(_mainCamera.gameObject, iTween.Hash( "z",UnityEngine.Random.Range(-15.0f , 15.0f) , "time", 0.5f, "delay", 0.25f , "onstart", "OnStartCameraRotate" , "onstarttarget", this.gameObject  ));
		iTween.ShakePosition( _mainCamera.gameObject, iTween.Hash("y", 0.5f, "time", 0.25f,"easetype",iTween.EaseType.easeInOutQuad));
		
		if (timer > 0)
		{
			 StartCoroutine ("EventCameraRotate", time);
		}
	}

	private void OnStartCameraRotate()
    {
        PlaySE(Se.Turn);
    }
	/// <summary>
	/// Repeatedly marks the second queued slope with a pile on a random side. Slope 0 is the one
	/// currently feeding fields, so index 1 affects every field of the next slope; the loop forces
	/// new slopes until a second exists.
	/// </summary>
	IEnumerator EventGroundPile(Vector2 time)
	{
		float timer = UnityEngine.Random.Range(time.x, time.y);
		while (_isPause)
		{
			yield return new WaitForSeconds (0.01666f);
		}
		if (timer > 0)
		{
			yield return new WaitForSeconds (timer);
		}

		while (_slopeList.Count <= 1)
            UpdateSlope(true);
		bool is_upper = UnityEngine.Random.Range(0 , 2) == 0;
		_slopeList[1].pile = is_upper? Slope.Pile.Upper : Slope.Pile.Lower ;
		
		if (time.x > 0)
		{
			 StartCoroutine ("EventGroundPile", time);
		}
	}

	/// <summary>
	/// Same pattern as EventGroundPile, setting a falling-block hazard on the second queued slope
	/// instead.
	/// </summary>
	IEnumerator EventBlockFall(Vector2 time)
	{
		float timer = UnityEngine.Random.Range(time.x, time.y);
		while (_isPause)
		{
			yield return new WaitForSeconds (0.01666f);
		}

		if (timer > 0)
		{
			yield return new WaitForSeconds (timer);
		}
		
		while (_slopeList.Count <= 1)
			UpdateSlope(true);
		bool is_upper = UnityEngine.Random.Range(0 , 2) == 0;
		_slopeList[1].block = is_upper? Slope.Block.Upper : Slope.Block.Lower ;
		
		if (timer > 0)
		{
			 StartCoroutine ("EventBlockFall", time);
		}
	}

}
