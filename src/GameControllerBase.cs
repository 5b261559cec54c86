/*
 * Base MonoBehaviour for a scene's game controller that holds inspector-set configuration (sounds,
 * orientation, store, ranking, Facebook link, URLs) behind read-only properties. Fades, pause
 * closing and share-message creation are empty protected virtual hooks for subclasses. The static
 * BaseInstance lets MarketName and GetMarketKind answer without a reference and fall back to
 * defaults when it is null.
 */
using UnityEngine;
using System;

//====================================================================================
// シーン上に必ず存在しなければならないカスタムコントローラー
//



public class GameControllerBase : MonoBehaviour {

	//============================================================================
	// よく使う処理
	public static GameControllerBase BaseInstance = null;


	[SerializeField]
	protected SoundList m_SoundList;

	/// <summary>
	/// Each transition has a request hook and completion hooks, and every one is empty here, so a
	/// transition does nothing extra until a derived controller overrides it.
	/// </summary>
	protected virtual void OnRequestTitleFadeStart(){}
	protected virtual void OnCompleteTitleFadeOut(){ }

	protected virtual void OnRequestStageSelectFadeStart(){}
	protected virtual void OnCompleteStageSelectFadeOut(){ }

	protected virtual void OnRequestRetryFadeStart(){}
	protected virtual void OnCompleteRetryFadeOut(){ }
	protected virtual void OnCompleteRetryFadeIn(){ }

	protected virtual void OnRequestNextStageFadeStart(){}
	protected virtual void OnCompleteNextStageFadeOut(){ }
	protected virtual void OnCompleteNextStageFadeIn(){ }

	protected virtual void OnRequestClosePauseMenu(){}

	/// <summary>
	/// TwitterMessage starts null while the LINE and Google+ messages start as a fixed string; the
	/// create-message hooks are empty, so these fields change only where a derived class assigns
	/// them.
	/// </summary>
	protected string m_TwitterMessage;

	protected string m_LineMessage = "test";

	protected string m_GooglePlusMessage = "test";

	protected virtual void OnRequestCreateTwitterMessage(){}
	protected virtual void OnRequestCreateFacebookInfo(){}
	protected virtual void OnRequestCreateResultFacebookInfo(){}


	protected virtual void OnRequestCreateLineMessage(){}

	protected virtual void OnRequestCreateGooglePlusMessage(){}

	protected virtual void OnRequestCreateResultTwitterMessage(){}
	protected virtual void OnRequestCreateResultLineMessage(){}
	protected virtual void OnRequestCreateResultGooglePlusMessage(){}


	protected virtual void OnCompleteGameStartFadeOut(){}
	protected virtual void OnCompleteGameStartFadeIn(){}

	[SerializeField]
	private bool m_UseStageSelect;

	[SerializeField]
	private bool m_LandscapeMode;


	[SerializeField]
	private string m_FortuneTelling_URL;

	[SerializeField]
	private string m_RecommendApplication_URL;

	// マーケット毎に種別
	public enum  MARKET{
		GOOGLE_PLAY,	// GooglePlay.
		APP_STORE,		// AppStore
		AU_ONE,
		D_MARKET,
		KINDLE_STORE,
		T_STORE,
		LG_STORE,

		NUM,
	};

	public MARKET MarketKind;

	/// <summary>
	/// Holds one store name per MARKET value before NUM, in enum order, because MarketName indexes
	/// this array by the enum's integer value; KINDLE_STORE is 4 and yields kindlestore, so a new
	/// market needs its name at the matching position.
	/// </summary>
	private string[] m_MarketName ={
		"googleplay",
		"appstore",
		"auone",
		"dmarket",
		"kindlestore",
		"tstore",
		"lgstore",
	};



	[System.Serializable]
	public class RankingModeInfo
	{
		[SerializeField]
		private RankingController.ORDER_TYPE m_Order;

		[SerializeField]
		private RankingController.SCORE_CONDITION m_Condition;



		/// <summary>
		/// A new RankingModeInfo defaults to APP_ID 12, type HIGH_SCORE and a read count of 10000.
		/// </summary>
		[SerializeField]
		private int m_APP_ID =12;

		[SerializeField]
		private RankingController.RANKING_TYPE m_Type = RankingController.RANKING_TYPE.HIGH_SCORE;

		[SerializeField]
		private int m_RankingReadNUm = 10000;

		public int APP_ID{ get{return m_APP_ID;}}
		public RankingController.ORDER_TYPE Order{get{return m_Order;}}
		public RankingController.RANKING_TYPE Type{get{return m_Type;}}
		public RankingController.SCORE_CONDITION Condition{get{return m_Condition;}}

		public int RankingReadNum{ get{return m_RankingReadNUm;}}
	}

	[SerializeField]
	private RankingModeInfo m_RankingMode;

	[Serializable]
	public class FacebookInfo
	{
		[SerializeField]
		private string m_LinkName;
		[SerializeField]
		private string m_Description;
		[SerializeField]
		private string m_LinkURL;
		[SerializeField]
		private string m_PictureURL;

		public string LinkName{
			get{
				return m_LinkName;
			}
			set{
				m_LinkName = value;
			}
		}

		public string Description{
			get{
				return m_Description;
			}
			set{
				m_Description = value;
			}
		}

		public string LinkURL{
			get{
				return m_LinkURL;
			}
			set{
				m_LinkURL = value;
			}
		}

		public string PictureURL{
			get{
				return m_PictureURL;
			}
			set{
				m_PictureURL = value;
			}
		}


	}

	[SerializeField]
	private FacebookInfo m_FacebookInfo = new FacebookInfo();


	[SerializeField]
	private int m_HowToPanelNum = 1;

	public SoundList SoundList{get{return m_SoundList;}}


	public string TwitterMessage { get { return m_TwitterMessage; } }
	public string LineMessage { get { return m_LineMessage; } }
	public string GooglePlusMessage { get { return m_GooglePlusMessage; } }




	public bool UseStageSelect{get{ return m_UseStageSelect;}}
	public bool LandscapeMode{get{ return m_LandscapeMode;}}

	public string FortuneTellingURL{get{ return m_FortuneTelling_URL;}}

	public string ReccomendApplicationURL{get{ return m_RecommendApplication_URL;}}
	public int HowToPanelNum{get{return m_HowToPanelNum;}}

	[SerializeField]
	private string m_MenuBGM_Key = string.Empty;

	public string MenuBGM_Key{ get{return m_MenuBGM_Key;}}

	public static string MarketName()
	{
		if(BaseInstance != null)
		{
			return BaseInstance.m_MarketName[(int)BaseInstance.MarketKind];
		}
		return string.Empty;
	}

	/// <summary>
	/// With no BaseInstance this returns GOOGLE_PLAY, so the fallback looks the same as a real
	/// Google Play setting.
	/// </summary>
	public static MARKET GetMarketKind()
	{
		if(BaseInstance != null)
		{
			return BaseInstance.MarketKind;
		}
		return MARKET.GOOGLE_PLAY;
	}

	public RankingModeInfo RankingMode{get{return m_RankingMode;}}

	public bool AddisUp{get{ return m_AddisUp;}}

	[SerializeField]
	private bool m_AddisUp ;

	private string m_RankingHighScore = "Test";
	/// <summary>
	/// Base versions return 0 and null; the encoded int is what OnRequestCreateRankingSendData
	/// writes to the save data, and CreateDispRankingData turns a received int into text through
	/// the decode hook.
	/// </summary>
	protected virtual int OnRequestEncordRankingSendData(){return 0;}
	protected virtual string OnRequestDecordRankingRecieveData(int data){return null;}


	/// <summary>
	/// Overwrites the saved CurrentRankingPoint on every call, so without an override it stores 0.
	/// </summary>
	private void OnRequestCreateRankingSendData()
	{
		SaveData.SystemSaveData.CurrentRankingPoint = OnRequestEncordRankingSendData();
	}

	public FacebookInfo Facebook{get{return m_FacebookInfo;}}

	protected virtual void OnRequestCreateMyHighScore(){}

	public string CreateDispRankingData(int origin)
	{
		return OnRequestDecordRankingRecieveData(origin);
	}

	public string RankingHighScore
	{
		get{ return m_RankingHighScore;}
		set{ m_RankingHighScore = value;}
	}
}
