/*
 * Central singleton that owns the application state machine and finds the scene's UI, game, sound
 * and ranking objects. Init registers one state class per STATE value; Start then picks the
 * portrait or landscape UI root and enters MENU. The game, sound and ranking lookups search by
 * scene path on first use and cache only a found component, so a missing object is searched for
 * again on every access.
 */
using UnityEngine;

public class ApplicationManager : Singleton<ApplicationManager> {

    private UIManager m_UIManager;
    private GameController m_GameController;
    private SoundManager m_SoundManager;
	private RankingController m_RankingController;


	/// <summary>
	/// Null until Start has run, and stays null if the UI root isn't found.
	/// </summary>
	public UIManager UI
    {
        get 
        {
            return m_UIManager;
        }
    }

    public GameController GameControl
    {
        get
        {
            if (m_GameController == null) {
                GameObject obj = GameObject.Find("Game/GameController");
                if (obj != null) {
                    m_GameController = obj.GetComponent<GameController>();
                }
            }
            return m_GameController;
        }
    }

	public SoundManager Sound
    {
        get 
        {
            if (m_SoundManager == null) 
            {
                GameObject obj = GameObject.Find("Common/SoundManager");
                if (obj != null) 
                {
                    m_SoundManager = obj.GetComponent<SoundManager>();
                }
            }
            return m_SoundManager;
        }
    }
	
	public RankingController Ranking
    {
        get 
        {
            if (m_RankingController == null) 
            {
                GameObject obj = GameObject.Find("Common/RankingController");		
                if (obj != null) 
                {
                    m_RankingController = obj.GetComponent<RankingController>();
                }
            }
            return m_RankingController;
        }
    }
	
	/// <summary>
	/// Created with the field, so State is non-null even before Init registers any states.
	/// </summary>
	private StateManager<STATE, ApplicationManager> m_StateManager = new StateManager<STATE, ApplicationManager>();

	public StateManager<STATE, ApplicationManager> State
	{
		get
		{
			return m_StateManager;
		}
	}


	// STATEに応じたシーケンスのStateをAddする
	override protected void Init()
	{
        Application.targetFrameRate = 60;
		
		m_StateManager.AddState(STATE.FORTUNETELLING, typeof(AppStateFortuneTelling), this);
		m_StateManager.AddState(STATE.MENU, typeof(AppStateMenu), this);
		m_StateManager.AddState(STATE.GAME, typeof(AppStateGame), this);
		m_StateManager.AddState(STATE.RANKING, typeof(AppStateRanking), this);
	}

	void Start()
	{
        string orientationSuffix = " Portrait";
        if (App.GameControl.LandscapeMode) 
        {
			orientationSuffix = " Landscape";
        }

        // Looks for "UI Root (2D) Portrait" or "UI Root (2D) Landscape", matching the controller's
        // LandscapeMode.
        GameObject obj = GameObject.Find("UI Root (2D)" + orientationSuffix);
        if (obj != null) 
        {
            m_UIManager = obj.GetComponent<UIManager>();
        }
        
        App.GameControl.SetFaceBookData();
        // Runs after UI is assigned, because entering MENU reads App.UI.Menu.
        m_StateManager.Change(STATE.MENU);
	}

	void OnApplicationQuit()
	{
		Native.ProcessKillCommit ();
	}

	public enum STATE
	{
		FORTUNETELLING,
		MENU,
		RANKING,
		GAME,
	}
}
