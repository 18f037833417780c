/*
 * Holds the static state that all screens share: menu indices, the active workflow index, game
 * state, level progress, timers, platform-effect flags and references to the manager and workflow
 * instances. As a component, Start reads the saved resolution level and per-type level progress
 * from PlayerPrefs, applies the resolution, loads overlay textures named with the current language
 * suffix, and resets menu and state fields. Update keeps a running FPS average. OnGUI draws the
 * demo badge and the device-disconnect overlay. Static fields outlive scenes, so Start
 * re-initialises them each time this component starts.
 */
using UnityEngine;
using Selrilix;

public class GlobalSetting : MonoBehaviour
{
	
	//--------------------------------------------------------------------
	//	全域設定
	//--------------------------------------------------------------------
	public static Matrix4x4 g_GUIMatrix;
	//是否是上傳分數版本
	public static bool bIsUploadScore = false;
	public static bool g_IsForDalvibex = false;
	public static bool g_IsForGalneZo = false;
	public static bool g_IsForJALLANOR = true;
	
	
	public static bool g_IsDemoTestMode = true;
	/// <summary>
	/// Appended to texture names to pick a language, e.g. "MU_PlayGame" + "_cn" gives
	/// "MU_PlayGame_cn". Workflows compare it with their cached copy and reload textures when it
	/// differs.
	/// </summary>
	public static string g_szLanguage = "_cn";
	public static string g_szFifoIntVersion = string.Empty;
	public static DeviceType g_DeviceType = DeviceType.LenovoRC;
	public static int g_GameLevel = 0;
	/// <summary>
	/// Start restores these from the PlayerPrefs keys "Level Imit Type1" to "Level Imit Type4",
	/// using 1 when a key was never saved.
	/// </summary>
	public static int g_LevelImitType1 = 1;
	public static int g_LevelImitType2 = 1;
	public static int g_LevelImitType3 = 1;
	public static int g_LevelImitType4 = 1;
	public static int g_MaxLevelImitType1 = 8;
	public static int g_MaxLevelImitType2 = 8;
	public static int g_MaxLevelImitType3 = 8;
	public static int g_MaxLevelImitType4 = 8;
	public static int g_GameSwitchSize = 20;
	/// <summary>
	/// The array length is fixed at type initialisation from g_GameSwitchSize (20). Start clears
	/// g_GameSwitchSize entries, so the two values must stay equal.
	/// </summary>
	public static bool[] g_GameSwitch = new bool[g_GameSwitchSize];
	public static GameState g_GameState = GameState.WAIT;
	/// <summary>
	/// Screens switch by writing this value: the main menu sets 1 or 6, and the loading screen sets
	/// 5 once its map is loaded.
	/// </summary>
	public static int g_iWorkflowIndex = 0;
	//Stage Menu
	public static int g_iGamePlayBakIdx = 0;
	public static float g_fGamePlayTime = 0;
	public static int g_iGamePlayTimeType = 0;//																						game play time_type 0~3
	public static bool g_bIsStartGamePlayTime = false;
	public static float g_fBestTime = 0;
	//setting time is 3分鐘 180秒
	public static float g_fSetTimeLimit = 180;
	public static float g_fTimeAccording1 = 30;
	//調查訂定3種時間分別是 100分 75分 50分的計時。訂定於 30秒 60秒 90秒
	public static float g_fTimeAccording2 = 60;
	public static float g_fTimeAccording3 = 90;
	
	/// <summary>
	/// This is the layout space for all GUI rectangles. On a 1920x1080 screen the GUI matrix scales
	/// x by 1920/1366 ≈ 1.405 and y by 1080/768 ≈ 1.406.
	/// </summary>
	public static float g_fNativeHorizontalResolution = 1366;
	public static float g_fNativeVerticalResolution = 768;
	public static int g_iMainMenuIndex = 0;
	public static int g_iGamePlayType = 0;
	public static int g_iGamePlayMode = 0;																							
	public static int g_iLevelMenuIndex = 0;
	public static int g_iPauseMenuIndex = 0;
	public static int g_iAchievementMenuIndex = 0;
	public static int g_iOptionMenuIndex = 0;
	public static int g_iNowPage = -1;//																							-2:no message -1:g_iWorkflowIndex page 0~20: message page
	public static int g_iSetPage = 0;//																							設定想跳轉的頁數
	//Game Message
	public static int g_iGameProgress = 0;
	public static int g_iGameProgressMax = 5;


    //Platform表演功能
	//platform control
	public static bool g_bIsPlatformControl = false;
    public static float g_fPlatformControlTime = 10;
	public static float g_fInputAngleX = 0;
	public static float g_fInputAngleY = 0;
	public static float g_fPlatformAngleLimitX = 45;
	public static float g_fPlatformAngleLimitY = 45;
	//earthquake
	public static bool g_bIsEarthquake = false;
    public static float g_fEarthquakeTime = 10;
	
	//surround
	public static bool g_bIsSurround = false;
    public static float g_fSurroundTime = 10;
	
	//night
	public static bool g_bIsNight = false;
    public static float g_fNightTime = 10;
	
	//meteoriteShower
	public static bool g_bIsMeteoriteShower = false;
    public static float g_fMeteoriteShowerTime = 10;
    
	//powerFailure
	public static bool g_bIsPowerFailure = false;
    public static float g_fPowerFailureTime = 10;
    
    
	//WorkFlow
	public static MainProcess g_MainProcess = null;
	public static MainMenuWorkflow g_MainMenuWorkflow = null;
	public static SelectionGameModeWorkflow g_SelectionGameModeWorkflow = null;
	public static SelectionGameTypeWorkflow g_SelectionGameTypeWorkflow = null;
	public static SelectionLevelWorkflow g_SelectionLevelWorkflow = null;
	public static TheGameWorkflow g_TheGameWorkflow = null;
	public static OptionWorkflow g_OptionWorkflow = null;
	public static GameCameraProcess g_GameCameraProcess = null;
	public static MapManager g_MapManager = null;
	public static BallControl g_BallControl = null;
	public static BallSoundController g_BallSoundController = null;
	public static SoundManager g_SoundManager = null;
    public static BulletManager g_BulletManager = null;
    
    /// <summary>
    /// Only the values 0, 0.5 and 1 map to a resolution in SetResolutionLevel. Any other value
    /// reapplies the resolution captured in Start.
    /// </summary>
    static public float g_fResValue = 0.5f;				//																						畫面解析度
	/// <summary>
	/// Start fills these from the device's current resolution. SetResolutionLevel uses them as the
	/// fallback.
	/// </summary>
	private static int ResolutionX = 0;
	private static int ResolutionY = 0;
	//device disconnetc
	public static Texture2D g_DevDisconnectTexture = null;
	/// <summary>
	/// While this is true, OnGUI draws the disconnect texture every frame and sets
	/// g_IsShowDevDisconnect.
	/// </summary>
	public static bool g_IsDetDevDisconnect = false;
	public static bool g_IsShowDevDisconnect = false;
	//confirm Quit
	public static Texture2D g_ConfirmQuitTexture = null;
	public static bool g_IsDetHomeSetting = false;
	
	
	
	private float g_fAccum = 0.0f;   // FPS accumulated over the interval
	private float g_fFrames = 0.0f; // Frames drawn over the interval
	/// <summary>
	/// Starts at 0, so the first Update publishes an FPS value built from a single frame.
	/// </summary>
	private float g_fTimeleft;// Left time until current FPS sample
	public float g_fFPS; // Current FPS
	private float g_fUpdateInterval = 0.5f;  // FPS measurement period
	Rect m_DrawRect = new Rect(00, 00, 00, 00);
	
	//OU Demo Version
    static Texture2D m_OUDemoVerTexture = null;
	static bool m_IsLoadDemoVerTexture = true;
	
	
    public void Start()
    {
    	// Captured before SetResolutionLevel runs, so the fallback is the resolution the device
    	// reported at start.
    	ResolutionX = Screen.currentResolution.width;
    	ResolutionY = Screen.currentResolution.height;
		// The default 0.5 selects 1280x720 when no level has been saved.
		g_fResValue = PlayerPrefs.GetFloat("ResolutionLevel", 0.5f);
		SetResolutionLevel();

		//g_DevDisconnectTexture
		if (g_DevDisconnectTexture == null)
		{
			string szPreName = "UI/Commons";
			string szTextureName = "LostContact_1P" + g_szLanguage;
			g_DevDisconnectTexture = (Texture2D)Resources.Load(szPreName + "/" + szTextureName);
		}
		//g_ConfirmQuitTexture
		if (g_ConfirmQuitTexture == null)
		{
			string szPreName = "UI/Commons";
			string szTextureName = "ConfirmQuit" + g_szLanguage;
			g_ConfirmQuitTexture = (Texture2D)Resources.Load(szPreName + "/" + szTextureName);
		}
		//OU Demo Version
		if (m_OUDemoVerTexture == null)
		{
			string szPreName = "UI/MainMenu";
			string szTextureName = "Demo_version";
			m_OUDemoVerTexture = (Texture2D)Resources.Load(szPreName + "/" + szTextureName);
			Debug.Log("Load m_OUDemoVerTexture");
			m_IsLoadDemoVerTexture = false;
		}
		
		//--------------------------------------------------------------------
		//	Init Data
		//--------------------------------------------------------------------
		for (int i = 0; i < g_GameSwitchSize; ++i)
			g_GameSwitch[i] = false;
		g_LevelImitType1 = PlayerPrefs.GetInt("Level Imit Type1", 1);
		g_LevelImitType2 = PlayerPrefs.GetInt("Level Imit Type2", 1);
		g_LevelImitType3 = PlayerPrefs.GetInt("Level Imit Type3", 1);
		g_LevelImitType4 = PlayerPrefs.GetInt("Level Imit Type4", 1);
		// Game level, state and workflow index go back to their initial values, so the first
		// screen shown is workflow 0 in the WAIT state.
		g_GameLevel = 0;
		g_GameState = GameState.WAIT;
		g_iWorkflowIndex = 0;
		
		
		//--------------------------------------------------------------------
		g_iMainMenuIndex = 0;
		g_iGamePlayType = 0;
		g_iGamePlayMode = 0;
		g_iLevelMenuIndex = 0;
		// Resets the time scale to 1, so game timers and the FPS average are not scaled by an
		// earlier value.
		Time.timeScale = 1;
    }
 	public void Update()
 	{
		g_fTimeleft -= Time.deltaTime;
		// Each frame adds timeScale/deltaTime, the instant frame rate. At 60 fps and time scale 1
		// this adds about 60. A time scale of 0 contributes 0.
		g_fAccum += Time.timeScale / Time.deltaTime;
		++g_fFrames;
		if (g_fTimeleft <= 0.0)
		{
		    // Averages over the window, e.g. 30 frames that each added 60 give 1800/30 = 60. Every
		    // 0.5 seconds the window restarts.
		    g_fFPS = g_fAccum/g_fFrames;
		    g_fTimeleft = g_fUpdateInterval;
		    g_fAccum = 0;
		    g_fFrames = 0;
		}
	}
    public void OnGUI()
    {
    	//OU Demo Version
    	if (m_IsLoadDemoVerTexture)
        {
        	Debug.Log("m_OUDemoVerTexture != null");
        	m_DrawRect.x = 0;
			// Draws the badge at half size in the bottom-left corner. A 256x128 texture is drawn
			// 128x64 at y = Screen.height - 64.
			m_DrawRect.y = Screen.height - m_OUDemoVerTexture.height/2;
			m_DrawRect.width = m_OUDemoVerTexture.width/2;
			m_DrawRect.height = m_OUDemoVerTexture.height/2;
			GUI.DrawTexture(m_DrawRect, m_OUDemoVerTexture, ScaleMode.ScaleToFit);
        }
    	//device disconnetc
    	if(g_IsDetDevDisconnect)
    	{
			if(g_DevDisconnectTexture != null)
			{
				
				// Centres the overlay in native space. A 600x300 texture lands at x = (1366-600)/2
				// = 383 and y = (768-300)/2 = 234.
				m_DrawRect.x = (g_fNativeHorizontalResolution - g_DevDisconnectTexture.width) / 2;
				m_DrawRect.y = (g_fNativeVerticalResolution - g_DevDisconnectTexture.height) / 2;
				m_DrawRect.width = g_DevDisconnectTexture.width;
				m_DrawRect.height = g_DevDisconnectTexture.height;
				GUI.DrawTexture(m_DrawRect, g_DevDisconnectTexture, ScaleMode.ScaleToFit);
			}
			// Latches the shown flag the first time the overlay is drawn. OnGUI never clears it.
			if(!g_IsShowDevDisconnect)
			{
				g_IsShowDevDisconnect = true;
			}
			
		}
    }
    /// <summary>
    /// Maps g_fResValue to a fullscreen resolution: 0 gives 800x480, and 0.5 or 1 give 1280x720.
    /// Exact float comparison works for these values because 0, 0.5 and 1 are exact in binary. Any
    /// other value reapplies ResolutionX by ResolutionY, so Start must have run first.
    /// </summary>
    public static void SetResolutionLevel()
    {
    	int orgX = ResolutionX;
    	int orgY = ResolutionY;
    	Debug.Log("Screen.X=" + orgX + "  Screen.Y=" + orgY);
		
    	float resRatio = orgY*100f / orgX;
    	//------------------------
    	if(g_fResValue == 0)
    	{//800x480
    		orgX = 800;
    		orgY = 480;
    	}
    	else if(g_fResValue == 0.5f)
    	{//1280x720 = 16:9
    		orgX = 1280;
    		orgY = 720;
    	}
    	else if(g_fResValue == 1)
    	{//
    		orgX = 1280;
    		orgY = 720;
    	}
    	
		// Always requests fullscreen mode.
		UnityEngine.Screen.SetResolution(orgX, orgY, true);
		Debug.Log("Reset Screen.X=" + orgX + "  Screen.Y=" + orgY);
    }
    public static void SaveResolutionLevel()
    {
		// Only stores the level; it does not apply it. Start reads it back under the same
		// "ResolutionLevel" key, and SetResolutionLevel must be called to take effect now.
		PlayerPrefs.SetFloat("ResolutionLevel", g_fResValue);
    }
    
}
