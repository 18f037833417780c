/*
 * Drives the top-level screen flow. A Start coroutine runs a one-time setup and then a per-frame
 * input pass, while Update spins the background and advances a full-screen fade.
 * GlobalSetting.g_iWorkflowIndex chooses the active screen. WorkflowChange fades a colored overlay
 * in, swaps which scene subtrees are active, starts the matching workflow and fades the overlay
 * out again. Input comes from the keyboard and mouse, from a Java-side pad reader over JNI, and as
 * text messages pulled from PlatformControl.GetCommand, and each source becomes calls on the
 * current WorkflowBase. Text messages also set the device type, trial level caps, connection state
 * and tilt angles in GlobalSetting.
 */
using UnityEngine;
using System.Collections;

public class MainProcess : MonoBehaviour 
{	
	/// <summary>
	/// 遊戲顯示狀態.
	/// </summary>
	private enum MainState
	{
		MainState_Init,
		MainState_Process,
	};
	/// <summary>
	/// Awake resets this to Init and Init moves it to Process, so the Start coroutine runs Init
	/// once and MyUpdate on every later frame.
	/// </summary>
	private MainState state1 = MainState.MainState_Init;
	
	/// <summary>
	/// 是遊戲指標
	/// </summary>
	private static bool m_bIsWorkflowChange = false;
	
	/// <summary>
	/// 遊戲指標
	/// </summary>
	private static int m_iNowWorkflowIndex = -1;

	/// <summary>
	/// 背景的圖片.
	/// </summary>
	public Texture2D m_BackTexture = null;
	/// <summary>
	/// 背景的顏色.
	/// </summary>
	public Color m_BackColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	/// <summary>
	/// 繪畫的區域.
	/// </summary>
	public Rect m_DrawRect = new Rect();
	
	/// <summary>
	/// 淡入淡出狀態
	/// </summary>
	private enum FadeStatus { FadeIn, FadeOut, FadeWaiting, FadeExit};
	/// <summary>
	/// Starts in FadeIn, so if GlobalSetting.g_iWorkflowIndex is still -1 at startup the overlay
	/// first rises to opaque and then waits in FadeWaiting for a valid index. FadeExit marks a
	/// finished fade-out, and it is the only state in which a changed index starts a new fade-in.
	/// </summary>
	private FadeStatus m_FadeStatus = FadeStatus.FadeIn;
	
	/// <summary>
	/// 淡入淡出速度
	/// </summary>
	private float m_fFadeSpeed = 3.0f;
	/// <summary>
	/// Overlay opacity read by OnGUI. Nothing is drawn at 0 or below, and WorkflowChange clamps the
	/// value to 1 at the top.
	/// </summary>
	private float m_fUIAlpha = 0.0f;
		
	/// <summary>
	/// 控制器
	/// </summary>
	public static PlatformControl m_PlatformControl = null;
	
	/// <summary>
	/// 遊戲場景的Root Transform
	/// </summary>
	public Transform m_RootObj = null;
	
	/// <summary>
	/// 選單的Root Transform
	/// </summary>
	public Transform m_MainMenuObj = null;
	
	/// <summary>
	/// 類型的Root Transform
	/// </summary>
	public Transform m_SelectionGameModeObj = null;
	public Transform m_SelectionGameTypeObj = null;
	
	/// <summary>
	/// 難易度的Root Transform
	/// </summary>
	public Transform m_SelectionLevelObj = null;
	
	/// <summary>
	/// 加載的Root Transform
	/// </summary>
	public Transform m_LoadingObj = null;

	/// <summary>
	/// 動畫的Root Transform
	/// </summary>
	public Transform m_TheGameObj = null;
	
	/// <summary>
	/// 設定的Root Transform
	/// </summary>
	public Transform m_OptionObj = null;
	
	/// <summary>
	/// Logo的Root Transform
	/// </summary>
	public Transform m_GameLogoObj = null;
	public Transform m_CelestialBodyObj = null;	

	/// <summary>
	/// MainCamera
	/// </summary>
	public Transform m_MainCamera;
	/// <summary>
	/// 開啟前的顯示攝影機
	/// </summary>	
	public Transform m_GPLocalCamera;

	private static float m_fKetD_Esc_LastTime;
	private static float m_fKeyDTime = 0.25f;
	
	/// <summary>
	/// 背景的球球
	/// </summary>
	public Transform m_SkySphere1 = null;
	public Transform m_SkySphere2 = null;
	/// <summary>
	/// Despite the names, these two fields hold the accumulated yaw angle in degrees, not a speed.
	/// Update adds a fixed rate to them each frame.
	/// </summary>
	public float m_fSkySphere1Rotation = 5.0f;
	public float m_fSkySphere2Rotation = 5.0f;	
	
	/// <summary>
	/// 接收KYE輸入FIFO的值
	/// </summary>
	public static string m_szInputMsg = string.Empty;
	/// <summary>
	/// Only CheckFIFO_Game fills these from an Angle message. m_szMyMsg holds the text after the
	/// prefix, and m_szAngleX and m_szAngleY hold the parts on either side of its first colon.
	/// </summary>
	public static string m_szMyMsg = string.Empty;
	public static string m_szAngleX = string.Empty;
	public static string m_szAngleY = string.Empty;

	private bool isGetUserinfo = false;
	private float NextCheckTime;

	/// <summary>
	/// Awake runs before Start, so the coroutine always begins in the Init state.
	/// </summary>
	private void Awake()
	{
		this.state1 = MainState.MainState_Init;
	}
	
	// Use this for initialization
	IEnumerator  Start() 
	{
		// Loops for the object's lifetime. yield return 0 resumes the loop once per frame after
		// Update, so Init happens on the first pass and MyUpdate on every later one.
		while (true)
		{
			switch (this.state1)
			{
				case MainState.MainState_Init:
					{
						this.Init();
						break;
					}
					
				case MainState.MainState_Process:
					{
						this.MyUpdate();
						break;
					}
			}		
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// Runs once. It binds the platform control and builds a fallback overlay texture. It registers
	/// this instance and finds each scene root by path, then hides them all and lets WorkflowChange
	/// pick the first screen. Transform.Find returns null for a missing path, and NodeActive skips
	/// null, so a missing child only leaves that screen without content.
	/// </summary>
	private void Init() 
	{
		// CheckFIFO null-checks this control, but the SendCommand at the end of Init calls it
		// directly.
		m_PlatformControl = PlatformManager.m_PlatformControl;
		
		// The fallback overlay is a single pixel of m_BackColor that OnGUI stretches over the
		// screen. Apply uploads the pixel change to the GPU.
		if (m_BackTexture == null)
		{
			m_BackTexture = new Texture2D(1, 1);
			m_BackTexture.SetPixel(0, 0, m_BackColor);
			m_BackTexture.Apply();	
		}
		
		// Registers this instance so other code can reach it through GlobalSetting.
		GlobalSetting.g_MainProcess = this;
		// Reset to -1 so the next WorkflowChange treats any non-negative
		// GlobalSetting.g_iWorkflowIndex as the first screen and shows it with the overlay already
		// opaque.
		m_iNowWorkflowIndex = -1;
		
		//淡入
		m_fUIAlpha = 0.0f;
		m_fFadeSpeed = 3.0f;
		
		// All lookups are relative to the hierarchy root, so the scenes must sit under the same
		// root as this object, at these exact paths.
		m_RootObj = transform.root;
		
		m_MainMenuObj = m_RootObj.Find("Scene-MainMenu");
		m_SelectionGameTypeObj = m_RootObj.Find("Scene-SelectionGameType");
		m_SelectionGameModeObj = m_RootObj.Find("Scene-SelectionGameMode");	
		m_SelectionLevelObj = m_RootObj.Find("Scene-SelectionLevel");
		m_LoadingObj = m_RootObj.Find("Scene-Loading");
		m_TheGameObj = m_RootObj.Find("Scene-TheGame");
		m_OptionObj = m_RootObj.Find("Scene-Option");
		
		m_GameLogoObj = m_RootObj.Find("Global/GameLogo");
		m_CelestialBodyObj = m_RootObj.Find("Global/CelestialBody");	
		
		//背景圖
		m_SkySphere1 = m_RootObj.Find("Global/CelestialBody/SkySphere1");
		m_SkySphere2 = m_RootObj.Find("Global/CelestialBody/SkySphere2");
		
		//MainCamera
		m_MainCamera = m_RootObj.Find("Camera/Main Camera");
		//開始的攝影機
		m_GPLocalCamera = m_RootObj.Find("Camera/GPLocalCamera");		
		// Only the main camera starts on. The game screen, index 5, is the one that swaps to
		// GPLocalCamera.
		NodeActive(m_MainCamera,true);
		NodeActive(m_GPLocalCamera,false);
		
		NodeActive(m_MainMenuObj,false);
		NodeActive(m_SelectionGameTypeObj,false);
		NodeActive(m_SelectionGameModeObj,false);
		NodeActive(m_SelectionLevelObj,false);
		NodeActive(m_LoadingObj,false);
		NodeActive(m_TheGameObj,false);
		NodeActive(m_OptionObj,false);
			
		// Called before the state switch, so the first screen's nodes are already active on this
		// frame when g_iWorkflowIndex is set.
		WorkflowChange();
		
		state1 = MainState.MainState_Process;

        // Asks the platform for its device type. The reply comes back later through GetCommand as
        // a "DeviceType:" message, which CheckFIFO parses into g_DeviceType.
        m_PlatformControl.SendCommand("DeviceType");
	}

    /// <summary>
    /// 顯示圖片.
    /// </summary>
    public void OnGUI()
    {
        if (m_BackTexture == null)
            return;

        // Draws the overlay stretched over the whole screen, with alpha taken from m_fUIAlpha
        // clamped to 0..1. For example, an alpha of 0.4 mid-fade shows the backdrop at 40% opacity
        // over the scene. The rect is refreshed on each call, so a resized screen stays covered.
        if (m_fUIAlpha > 0.0f)
        {
            //0.0表示完全透明，1.0表示不透明    
            m_BackColor.a = Mathf.Clamp01(m_fUIAlpha);

            //當顏色值初始化之後,就不用每一次都賦值一次
            if (GUI.color != m_BackColor)
            {
                GUI.color = m_BackColor;
            }

            m_DrawRect.x = 0;
            m_DrawRect.y = 0;
            m_DrawRect.width = Screen.width;
            m_DrawRect.height = Screen.height;

            GUI.DrawTexture(m_DrawRect, m_BackTexture);
        }
    }
	
	/// <summary>
	/// Spins the two sky spheres only while GlobalSetting.g_GameState is WAIT, which WorkflowChange
	/// sets for screens 0 to 3. It then advances the fade and any pending screen swap on every
	/// frame.
	/// </summary>
	public void Update()
	{	
		if (GlobalSetting.g_GameState == GameState.WAIT)
		{
			//背景圖
			float NewOffset = 10.5f;
			if (m_SkySphere1 != null)
			{
				// The rate is in degrees per second, scaled by frame time. After 2 s sphere 1 has
				// moved from 5 to 5 + 2 × 10.5 = 26 degrees, and sphere 2 from 5 to 16.
				m_fSkySphere1Rotation += (Time.deltaTime * NewOffset);
				m_SkySphere1.transform.eulerAngles = new Vector3(0,m_fSkySphere1Rotation,0);
			}
			
			NewOffset = 5.5f;
			if (m_SkySphere2 != null)
			{
				m_fSkySphere2Rotation += (Time.deltaTime * NewOffset);
				m_SkySphere2.transform.eulerAngles = new Vector3(0,m_fSkySphere2Rotation,0);
			}
		}
		WorkflowChange();
	}

    /// <summary>
    /// Per-frame input pass called from the Start coroutine. It finds the current WorkflowBase from
    /// m_iNowWorkflowIndex and reads at most one local key or pad action for it. It then drains
    /// platform messages through CheckFIFO and finally applies the trial or full level caps.
    /// </summary>
    private void MyUpdate()
    {
        WorkflowBase Wf = null;

        // Index 4 has no workflow here, and neither does -1 before the first screen, so local
        // input is ignored on those. This mapping must match the one in CheckFIFO_Menu.
        switch (m_iNowWorkflowIndex)
        {
            case 0:
                Wf = GlobalSetting.g_MainMenuWorkflow;
                break;

            case 1:
                Wf = GlobalSetting.g_SelectionGameTypeWorkflow;
                break;

            case 2:
                Wf = GlobalSetting.g_SelectionGameModeWorkflow;
                break;

            case 3:
                Wf = GlobalSetting.g_SelectionLevelWorkflow;
                break;

            case 5:
                Wf = GlobalSetting.g_TheGameWorkflow;
                break;

            case 6:
                Wf = GlobalSetting.g_OptionWorkflow;
                break;
        }

        //=====================測試程式=====================		
        if (Wf != null)
        {
            // Under either flag, a left mouse press toggles the camera. When the generic key
            // branch below is in use, a left button release also acts as Select, so one click can
            // both change the camera and select.
            if (GlobalSetting.g_IsForGalneZo)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (GlobalSetting.g_GameCameraProcess != null)
                    {
                        GlobalSetting.g_GameCameraProcess.ChangeCamera();
                    }
                }
            }
            else if (GlobalSetting.g_IsForJALLANOR)
            {
                //PC版測試
                if (Input.GetMouseButtonDown(0))
                {
                    if (GlobalSetting.g_GameCameraProcess != null)
                    {
                        GlobalSetting.g_GameCameraProcess.ChangeCamera();
                    }
                }
            }
            // Only one input source is read per frame. g_IsForDalvibex has priority, then the
            // EvritraHS pad, then the generic keys.
            if (GlobalSetting.g_IsForDalvibex)
            {

                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    
                    Wf.OnKeyALeft();
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    Wf.OnKeyARight();
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    Wf.OnKeyAUp();
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                   Wf.OnKeyADown();
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    Wf.OnKeySelect();
                }
                else if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
                {
                    Wf.OnKeyEsc();
                }
            }
            else if (GlobalSetting.g_DeviceType == DeviceType.LenovoHS)
            {
                //聯想手柄
                checkEvritraJYKey();
                // checkEvritraJYKey has just loaded the pad's button string. The first listed
                // button found pressed wins, and releaseEvritraJYKey below clears the string, so a
                // frame that skips the poll sees no buttons.
                if (DetectEvritraJYKeyDown("UP"))
                {
                    Wf.OnKeyAUp();
                }
                else if (DetectEvritraJYKeyDown("DOWN"))
                {
                    Wf.OnKeyADown();
                }
                else if (DetectEvritraJYKeyDown("LEFT"))
                {
                    Wf.OnKeyALeft();
                }
                else if (DetectEvritraJYKeyDown("RIGHT"))
                {
                    Wf.OnKeyARight();
                }
                else if (DetectEvritraJYKeyDown("D"))
                {
                    Wf.OnKeySelect();
                }
                else if (DetectEvritraJYKeyDown("MENU"))
                {
                    Wf.OnKeyEsc();
                }
                else if (DetectEvritraJYKeyDown("BACK"))
                {
                    // While the device is flagged as disconnected, BACK sends EscGame to the
                    // platform and quits instead of going to the workflow.
                    if (GlobalSetting.g_IsDetDevDisconnect)
                    {
                        m_PlatformControl.SendCommand("EscGame");
                        Debug.Log("EscGame");
                        UnityEngine.Camera.mainCamera.backgroundColor = Color.black;
                        Application.Quit();
                    }
                    else
                    {
                        Wf.OnKeyEsc();
                    }
                }
                else if (DetectEvritraJYKeyDown("A"))
                {
                    if (GlobalSetting.g_GameCameraProcess != null)
                    {
                        GlobalSetting.g_GameCameraProcess.ChangeCamera();
                    }
                }
                else if (DetectEvritraJYKeyDown("B"))
                {
                }
                else if (DetectEvritraJYKeyDown("C"))
                {
                }
                else if (DetectEvritraJYKeyDown("L"))
                {
                }
                else if (DetectEvritraJYKeyDown("R"))
                {
                }
                releaseEvritraJYKey();
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // For the g_IsForGalneZo and g_IsForJALLANOR flags the arrows are turned a
                // quarter: Left sends Down, Right sends Up, Up sends Left and Down sends Right.
                // Otherwise each arrow maps to its own direction.
                if (GlobalSetting.g_IsForGalneZo)
                {
                    //往下
                    Wf.OnKeyADown();
                }
					//使用探头的
					else if (GlobalSetting.g_IsForJALLANOR)
				{
					//往下
					Wf.OnKeyADown();
				}
					
                else
                {
                    //往左
                    Wf.OnKeyALeft();
                }
            }
				
            else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (GlobalSetting.g_IsForGalneZo)
                {
                    //往上
                    Wf.OnKeyAUp();
                }
					
							else if (GlobalSetting.g_IsForJALLANOR)
				{
					//往上
					Wf.OnKeyAUp();
				}
					
                else
                {
                    //往右
                    Wf.OnKeyARight();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (GlobalSetting.g_IsForGalneZo)
                {
                    //往左
                    Wf.OnKeyALeft();
                }
							else if (GlobalSetting.g_IsForJALLANOR)
				{
					//往左
					Wf.OnKeyALeft();
				}
                else
                {
                    //往上
                    Wf.OnKeyAUp();
                }
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (GlobalSetting.g_IsForGalneZo)
                {
                    //往右
                    Wf.OnKeyARight();
                }
								else if (GlobalSetting.g_IsForJALLANOR)
				{
					//往右
					Wf.OnKeyARight();
				}
                else
                {
                    //往下
                    Wf.OnKeyADown();
                }
            }
            else if (DetectEnter())
            {
                    
                    // DetectEnter is reached only on frames with no arrow key down. It reports an
                    // Enter when the Java-side counter has changed since the last poll.
                    Wf.OnKeySelect();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Wf.OnKeySelect();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Same disconnect rule as the pad's BACK button above.
                if (GlobalSetting.g_IsDetDevDisconnect)
                {
                    m_PlatformControl.SendCommand("EscGame");
                    Debug.Log("EscGame");
                    UnityEngine.Camera.mainCamera.backgroundColor = Color.black;
                    Application.Quit();
                }
                else
                {
                    Wf.OnKeyEsc();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Menu))
            {
                // The Menu key always goes to the workflow, with no disconnect check.
                Wf.OnKeyEsc();
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                // Alpha5 toggles the camera, the same as the ChangeView message during play.
                if (GlobalSetting.g_GameCameraProcess != null)
                {
                    GlobalSetting.g_GameCameraProcess.ChangeCamera();
                }
            }
        }
        //=====================測試程式=====================

        while (CheckFIFO())
        {
        }

        //判斷要使用哪個演示數值
        if (!GlobalSetting.g_IsDemoTestMode)
        {
            GlobalSetting.g_MaxLevelImitType1 = 30;
            GlobalSetting.g_MaxLevelImitType2 = 30;
            GlobalSetting.g_MaxLevelImitType3 = 30;
            GlobalSetting.g_MaxLevelImitType4 = 30;
        }
        else
        {
            GlobalSetting.g_MaxLevelImitType1 = 8;
            GlobalSetting.g_MaxLevelImitType2 = 8;
            GlobalSetting.g_MaxLevelImitType3 = 8;
            GlobalSetting.g_MaxLevelImitType4 = 8;
        }

        // Clamps each chosen level down to its cap; for example, level 12 in trial mode becomes 8.
        // Values at or below the cap are left alone.
        if (GlobalSetting.g_LevelImitType1 > GlobalSetting.g_MaxLevelImitType1)
        {
            GlobalSetting.g_LevelImitType1 = GlobalSetting.g_MaxLevelImitType1;
        }
        if (GlobalSetting.g_LevelImitType2 > GlobalSetting.g_MaxLevelImitType2)
        {
            GlobalSetting.g_LevelImitType2 = GlobalSetting.g_MaxLevelImitType2;
        }
        if (GlobalSetting.g_LevelImitType3 > GlobalSetting.g_MaxLevelImitType3)
        {
            GlobalSetting.g_LevelImitType3 = GlobalSetting.g_MaxLevelImitType3;
        }
        if (GlobalSetting.g_LevelImitType4 > GlobalSetting.g_MaxLevelImitType4)
        {
            GlobalSetting.g_LevelImitType4 = GlobalSetting.g_MaxLevelImitType4;
        }
    }


    /// <summary>
    /// 檢查FIFO的值是否有異動，有異動的話就要開始讀值   
    /// </summary>	
    public bool CheckFIFO()
    {
        // Reads one message per call. The caller's loop keeps calling while this returns true. It
        // ends on an empty message, on a handled key, Esc or ChangeView message, or when no
        // workflow is active on a menu screen.
        m_szInputMsg = string.Empty;
        if (m_PlatformControl != null)
        {
            m_szInputMsg = m_PlatformControl.GetCommand();
        }

        int szMessageLength = m_szInputMsg.Length;

        // An empty reply, or a missing platform control, ends the drain loop for this frame.
        if (szMessageLength <= 0)
        {
            return false;
        }

        // Checks run in order and only the first match is handled, with each pattern matched
        // anywhere in the message. The version text is everything after the first 8 characters,
        // the length of "Version:"; for "Version:2.1" that is "2.1".
        if (m_szInputMsg.IndexOf("Version:") >= 0)
        {
            GlobalSetting.g_szFifoIntVersion = m_szInputMsg.Substring(8, szMessageLength - 8);
        }
        else if (m_szInputMsg.IndexOf("CopyRight:Trial") >= 0)
        {
            // Trial turns on demo mode, which MyUpdate turns into a cap of 8 per type. Std turns
            // it off, giving a cap of 30.
            GlobalSetting.g_IsDemoTestMode = true;
        }
        else if (m_szInputMsg.IndexOf("CopyRight:Std") >= 0)
        {
            GlobalSetting.g_IsDemoTestMode = false;
        }
        else if (m_szInputMsg.IndexOf("DevStat:1") >= 0)
        {
            // The device is back, so both disconnect flags are cleared and Escape and BACK go to
            // the workflow again.
            if (GlobalSetting.g_IsDetDevDisconnect)
                GlobalSetting.g_IsDetDevDisconnect = false;

            if (GlobalSetting.g_IsShowDevDisconnect)
                GlobalSetting.g_IsShowDevDisconnect = false;

            Debug.Log("GlobalSetting.g_IsDetDevDisconnect = false");
        }
        else if (m_szInputMsg.IndexOf("DevStat:0") >= 0)
        {
            Debug.Log("GlobalSetting.g_IsDetDevDisconnect = true");
            // The device is lost, so the flag is set and a game in progress is paused. While the
            // flag is set, Escape and the pad's BACK quit the app.
            if (!GlobalSetting.g_IsDetDevDisconnect)
                GlobalSetting.g_IsDetDevDisconnect = true;

            if (GlobalSetting.g_GameState == GameState.PLAY_GAME)
            {
                GlobalSetting.g_TheGameWorkflow.GamePause();
            }
        }
			else if (m_szInputMsg.IndexOf ("DeviceType:", 0) >= 0) {
            Debug.Log("DeviceType:" + m_szInputMsg);
            // Skips the 11 characters of "DeviceType:" and searches the rest for known device
            // names. A string that matches none leaves g_DeviceType unchanged.
            sDevstring = m_szInputMsg.Substring(11, szMessageLength - 11);
            Debug.Log("sDevstring:" + sDevstring);
            if (sDevstring.IndexOf("ELROREN_Joystick") >= 0)
            {
                GlobalSetting.g_DeviceType = DeviceType.KYE_Joystick;
            }
            else if (sDevstring.IndexOf("EvritraHS") >= 0)
            {
                GlobalSetting.g_DeviceType = DeviceType.LenovoHS;
            }
            else if (sDevstring.IndexOf("iPhone") >= 0)
            {
                GlobalSetting.g_DeviceType = DeviceType.iPhone;
            }
            else if (sDevstring.IndexOf("EvritraRC") >= 0)
            {
                GlobalSetting.g_DeviceType = DeviceType.LenovoRC;
            }
        }

        ///===返回launcher=== 
        else if (m_szInputMsg.IndexOf("EvritraKey:Home", 0) >= 0 || m_szInputMsg.IndexOf("EvritraKey:Setting") >= 0)
        {
            // The Home or Setting key from the platform sends a close command and quits, after
            // setting the camera background to black.
            m_PlatformControl.SendCommand("CloseVelnevoAPP");
            Camera.mainCamera.backgroundColor = Color.black;
            Application.Quit();
        }

			///===關閉遊戲=== 
			else if (m_szInputMsg.IndexOf("CloseGame", 0) >= 0) 
			{
            Application.Quit();
        }

        // Every message, including ones handled above, is also passed to the menu or game parser.
        // That parser's return value decides whether the drain loop continues.
        if (GlobalSetting.g_GameState != GameState.PLAY_GAME)
        {
            return CheckFIFO_Menu();
        }
        else
        {
            return CheckFIFO_Game();
        }
    }

    /// <summary>
    /// 檢查FIFO的值是否有異動(主選單用)，有異動的話就要開始讀值      
    /// </summary>	
    public bool CheckFIFO_Menu()
    {
        float lGetTime = Time.realtimeSinceStartup;

        WorkflowBase Wf = null;

        // Same index-to-workflow mapping as MyUpdate. With no workflow, the drain loop stops for
        // this frame.
        switch (m_iNowWorkflowIndex)
        {
            case 0:
                Wf = GlobalSetting.g_MainMenuWorkflow;
                break;

            case 1:
                Wf = GlobalSetting.g_SelectionGameTypeWorkflow;
                break;

            case 2:
                Wf = GlobalSetting.g_SelectionGameModeWorkflow;
                break;

            case 3:
                Wf = GlobalSetting.g_SelectionLevelWorkflow;
                break;

            case 5:
                Wf = GlobalSetting.g_TheGameWorkflow;
                break;

            case 6:
                Wf = GlobalSetting.g_OptionWorkflow;
                break;
        }

        if (Wf == null)
        {
            return false;
        }

        // Matches by substring in this order, so the first hit decides, and "Esc" is tested first.
        // A handled key returns false, ending the drain, so at most one platform key reaches the
        // workflow per frame. Any other message returns true and reading goes on.
        if (m_szInputMsg.IndexOf("Esc") >= 0)
        {
            Wf.OnKeyEsc();
            return false;
        }
        if (m_szInputMsg.IndexOf("Key:Down") >= 0)
        {
            Wf.OnKeyADown();
            return false;
        }
        if (m_szInputMsg.IndexOf("Key:Up") >= 0)
        {
            Wf.OnKeyAUp();
            return false;
        }
        if (m_szInputMsg.IndexOf("Key:Left") >= 0)
        {
            Wf.OnKeyALeft();
            return false;
        }
        if (m_szInputMsg.IndexOf("Key:Right") >= 0)
        {
            Wf.OnKeyARight();
            return false;
        }
        if (m_szInputMsg.IndexOf("Key:Select") >= 0)
        {
            Wf.OnKeySelect();
            return false;
        }

        return true;
    }

    /// <summary>
    /// 檢查FIFO的值是否有異動(遊戲用)，有異動的話就要開始讀值      
    /// </summary>	
    public bool CheckFIFO_Game()
    {
        float lGetTime = Time.realtimeSinceStartup;

        int intIndex = m_szInputMsg.Length;

        // During play, Esc only pauses, and only on the game screen (index 5). ChangeView toggles
        // the camera. Both end the drain for this frame.
        if (m_szInputMsg.IndexOf("Esc") >= 0)
        {
            if (m_iNowWorkflowIndex == 5)
            {
                if (GlobalSetting.g_TheGameWorkflow != null)
                {
                    GlobalSetting.g_TheGameWorkflow.GamePause();
                }
            }
            return false;
        }
        if (m_szInputMsg.IndexOf("ChangeView") >= 0)
        {
            if (GlobalSetting.g_GameCameraProcess != null)
            {
                GlobalSetting.g_GameCameraProcess.ChangeCamera();
            }
            return false;
        }

        // Parses "Angle:<x>:<y>" given in thousandths. For "Angle:1500:-2500" the parts are "1500"
        // and "-2500", giving 1.5 and -2.5, which are then divided by 5 to give 0.3 and -0.5. A
        // part that is not an integer makes Convert.ToInt32 throw, and a body with no colon makes
        // Substring throw.
        if (m_szInputMsg.IndexOf("Angle:") >= 0)
        {
            m_szMyMsg = m_szInputMsg.Substring(6, intIndex - 6);
            int indexOfSearchString = m_szMyMsg.IndexOf(":");
            m_szAngleX = m_szMyMsg.Substring(0, indexOfSearchString);
						
            intIndex = m_szMyMsg.Length;
            m_szAngleY = m_szMyMsg.Substring(indexOfSearchString + 1, intIndex - indexOfSearchString - 1);

            //判斷值...
            float fPitch = 0.001f * System.Convert.ToInt32(m_szAngleX);
            float fRoll = 0.001f * System.Convert.ToInt32(m_szAngleY);

            // With a sensitivity of 0, the dead zone is only exact zero: positive and negative
            // values are just divided by 5, and zero stays zero. A larger value would subtract a
            // dead band on each side before scaling.
            float fSensitivity = 0.0f;
            if (fPitch > fSensitivity)
            {
                fPitch = (fPitch - fSensitivity) / 5;
            }
            else if (fPitch < (-fSensitivity))
            {
                fPitch = (fPitch + fSensitivity) / 5;
            }
            else
            {
                fPitch = 0.0f;
            }
            if (fRoll > fSensitivity)
            {
                fRoll = (fRoll - fSensitivity) / 5;
            }
            else if (fRoll < (-fSensitivity))
            {
                fRoll = (fRoll + fSensitivity) / 5;
            }
            else
            {
                fRoll = 0.0f;
            }
            GlobalSetting.g_fInputAngleX = fPitch;
            GlobalSetting.g_fInputAngleY = fRoll;
            // Angle messages return true so the loop keeps reading. The last angle read in a frame
            // is the one left in GlobalSetting.
            return true;
        }

        return true;
    }

    /// <summary>
    /// 背景轉換方式
    /// </summary>
    public void WorkflowChange()
    {
        //轉換遊戲的指標
        if (m_iNowWorkflowIndex != GlobalSetting.g_iWorkflowIndex)
        {
            // For the first screen after Init, the index is adopted at once with the overlay
            // opaque and fading out, so the screen appears from behind the overlay.
            if (m_iNowWorkflowIndex < 0)
            {
                m_iNowWorkflowIndex = GlobalSetting.g_iWorkflowIndex;

                //淡出
                m_bIsWorkflowChange = true;
                m_FadeStatus = FadeStatus.FadeOut;
                m_fUIAlpha = 1.0f;
            }
            else
            {
                // Later changes wait for a finished fade-out, so a change made during any other
                // fade is picked up once FadeExit is reached. The overlay then fades in from 0
                // before the swap.
                if (m_FadeStatus == FadeStatus.FadeExit)
                {
                    m_FadeStatus = FadeStatus.FadeIn;
                    m_fUIAlpha = 0.0f;
                }
            }
        }


        //淡入淡出
        switch (m_FadeStatus)
        {
            // At the default speed of 3 per second, a 0.02 s frame moves alpha by 0.06, so a full
            // fade takes about a third of a second each way.
            case FadeStatus.FadeIn:
                {
                    m_fUIAlpha += m_fFadeSpeed * Time.deltaTime;
                    break;
                }

            case FadeStatus.FadeOut:
                {
                    m_fUIAlpha -= m_fFadeSpeed * Time.deltaTime;
                    break;
                }
            // Once the overlay is fully opaque, it switches to the requested index and starts
            // fading out. The index is adopted here, not when it first changed, so the swap
            // happens while the overlay still covers the screen.
            case FadeStatus.FadeWaiting:
                {
                    if (GlobalSetting.g_iWorkflowIndex >= 0)
                    {
                        m_fUIAlpha -= m_fFadeSpeed * Time.deltaTime;
                        m_FadeStatus = FadeStatus.FadeOut;
                        m_iNowWorkflowIndex = GlobalSetting.g_iWorkflowIndex;
                        m_bIsWorkflowChange = true;
                    }
                    break;
                }
        }

        //淡入完成，等待換下一個界面
        if (m_fUIAlpha >= 1.0f)
        {
            // Reaching 1 parks the fade in FadeWaiting, with alpha clamped so it stays at opaque.
            m_FadeStatus = FadeStatus.FadeWaiting;
            m_fUIAlpha = 1.0f;
        }

        if (m_fUIAlpha <= 0.0f)
        {
            // Only a fade-out ends in FadeExit. Alpha may stay slightly below 0, which OnGUI
            // treats as nothing to draw.
            if (m_FadeStatus == FadeStatus.FadeOut)
            {
                m_FadeStatus = FadeStatus.FadeExit;
            }
        }

        // Runs once per swap. Each case turns on its own scene subtree and cameras, turns off the
        // others and resets a menu index in GlobalSetting. For indices 0, 1, 2, 3 and 5 it also
        // starts the matching workflow if one exists; indices 4 and 6 only switch nodes.
        if (m_bIsWorkflowChange)
        {
            if (m_iNowWorkflowIndex >= 0)
            {
                switch (m_iNowWorkflowIndex)
                {
                    case 0:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);
                        GlobalSetting.g_iMainMenuIndex = 0;//0:進入遊戲

                        NodeActive(m_MainMenuObj, true);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, false);
                        NodeActive(m_OptionObj, false);

                        NodeActive(m_GameLogoObj, true);
                        NodeActive(m_CelestialBodyObj, true);

                        if (GlobalSetting.g_MainMenuWorkflow != null)
                            GlobalSetting.g_MainMenuWorkflow.StartWorkflow();
                        break;

                    case 1:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);
                        GlobalSetting.g_iGamePlayType = 0;

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, true);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, false);
                        NodeActive(m_OptionObj, false);

                        NodeActive(m_GameLogoObj, true);
                        NodeActive(m_CelestialBodyObj, true);

                        if (GlobalSetting.g_SelectionGameTypeWorkflow != null)
                            GlobalSetting.g_SelectionGameTypeWorkflow.StartWorkflow();
                        break;

                    case 2:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);
                        GlobalSetting.g_iGamePlayMode = 0;

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, true);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, false);
                        NodeActive(m_OptionObj, false);

                        NodeActive(m_GameLogoObj, true);
                        NodeActive(m_CelestialBodyObj, true);

                        if (GlobalSetting.g_SelectionGameModeWorkflow != null)
                            GlobalSetting.g_SelectionGameModeWorkflow.StartWorkflow();
                        break;

                    case 3:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);
                        GlobalSetting.g_iLevelMenuIndex = 0;

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, true);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, false);
                        NodeActive(m_OptionObj, false);

                        NodeActive(m_GameLogoObj, false);
                        NodeActive(m_CelestialBodyObj, true);

                        if (GlobalSetting.g_SelectionLevelWorkflow != null)
                            GlobalSetting.g_SelectionLevelWorkflow.StartWorkflow();
                        break;

                    // Index 4 shows the loading and game subtrees together, starts no workflow,
                    // and has no entry in the input mapping.
                    case 4:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);
                        GlobalSetting.g_iMainMenuIndex = 0;//0:進入遊戲

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, true);
                        NodeActive(m_TheGameObj, true);
                        NodeActive(m_OptionObj, false);
                        NodeActive(m_GameLogoObj, false);
                        NodeActive(m_CelestialBodyObj, false);
                        break;

                    case 5:

                        // The game screen is the only one that uses GPLocalCamera and hides the
                        // logo and the sky objects.
                        NodeActive(m_MainCamera, false);
                        NodeActive(m_GPLocalCamera, true);

                        GlobalSetting.g_iMainMenuIndex = 0;

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, true);
                        NodeActive(m_OptionObj, false);
                        NodeActive(m_GameLogoObj, false);
                        NodeActive(m_CelestialBodyObj, false);

                        if (GlobalSetting.g_TheGameWorkflow != null)
                            GlobalSetting.g_TheGameWorkflow.StartWorkflow();
                        break;

                    case 6:
                        NodeActive(m_MainCamera, true);
                        NodeActive(m_GPLocalCamera, false);

                        NodeActive(m_MainMenuObj, false);
                        NodeActive(m_SelectionGameTypeObj, false);
                        NodeActive(m_SelectionGameModeObj, false);
                        NodeActive(m_SelectionLevelObj, false);
                        NodeActive(m_LoadingObj, false);
                        NodeActive(m_TheGameObj, false);
                        NodeActive(m_OptionObj, true);
                        NodeActive(m_GameLogoObj, false);
                        NodeActive(m_CelestialBodyObj, true);
                        break;
                }
                // Menu screens 0 to 3 put the game into WAIT, which turns on the sky rotation in
                // Update. Other indices leave g_GameState as it was.
                if (GlobalSetting.g_iWorkflowIndex == 0 || GlobalSetting.g_iWorkflowIndex == 1 || GlobalSetting.g_iWorkflowIndex == 2 || GlobalSetting.g_iWorkflowIndex == 3)
                {
                    GlobalSetting.g_GameState = GameState.WAIT;
                }
            }

            // Cleared even when the index is negative, so each adopted change causes exactly one
            // swap.
            m_bIsWorkflowChange = false;
        }
    }

    /// <summary>
    /// 控制底下的物件Active狀態
    /// </summary>
    /// <param name="ObjTransform">來源物件</param>
    /// <param name="bActive">是否Active物件</param>
    public void NodeActive(Transform ObjTransform, bool bActive)
    {
        if (ObjTransform == null)
        {
            return;
        }

        // Passing true for includeInactive also reaches children that are already hidden. The
        // result includes ObjTransform itself, so the whole subtree, root included, gets the same
        // state.
        Transform[] NewObjTransform = ObjTransform.GetComponentsInChildren<Transform>(true);

        foreach (Transform FindObj in NewObjTransform)
        {
            FindObj.gameObject.active = bActive;
        }
    }
    
    /// <summary>
    /// Shared by DetectEnter and the pad reader: the last Enter count seen, the time of the last
    /// poll, and the JNI handles.
    /// </summary>
    static int NewEnterCount;
    static int OldEnterCount;
    static float CheckTime;
    static AndroidJavaClass cls_UnityPlayer;
    static AndroidJavaObject obj_Activity;
    static AndroidJavaClass cls_CheckEnterActivity;
    
    /// <summary>
    /// 聯想功夫手柄.
    /// </summary>
    public static bool DetectEnter()
    {        
     	// CheckTime is 0 only before the first poll, so the JNI classes are created once.
     	// DetectEnter and checkEvritraJYKey share CheckTime and these handles, so whichever runs
     	// first does the setup.
     	if (CheckTime == 0)
        {
            AndroidJNI.AttachCurrentThread();
            cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            cls_CheckEnterActivity = new AndroidJavaClass("com.selrilix.CheckEnter.CheckEnterActivity");
        }

        bool isEnter = false;
        // Polls only if the previous call was less than a second ago. After a longer gap,
        // including a first call when Time.time is already 1 or more, this call just records the
        // time and the next call polls. Each poll fetches the activity and calls Init before
        // reading the count.
        if (Time.time < (CheckTime + 1.0f))
        {
            obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            cls_CheckEnterActivity.CallStatic("Init", obj_Activity);
            NewEnterCount = cls_CheckEnterActivity.CallStatic<int>("getEnterCount");

            // An Enter is a change in the count, not its value. Going from 4 to 5 reports true
            // once, and the next poll at 5 reports false; a jump of more than one between polls
            // still reports a single Enter.
            if (NewEnterCount != OldEnterCount)
            {
                OldEnterCount = NewEnterCount;
                isEnter = true;
            }
        }
		
        CheckTime = Time.time;
        return isEnter;
    }
    
    //聯想功夫手柄
    static string sEvritraString = string.Empty;
    static string sDevstring = string.Empty;

    /// <summary>
    /// Check聯想手柄的狀態
    /// </summary>
    public static void checkEvritraJYKey()
    {
			
        // Unlike DetectEnter, this setup also fetches the activity and calls Init, but only on the
        // very first call.
        if (CheckTime == 0)
        {
            AndroidJNI.AttachCurrentThread();
            cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            cls_CheckEnterActivity = new AndroidJavaClass("com.selrilix.CheckEnter.CheckEnterActivity");

            obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            cls_CheckEnterActivity.CallStatic("Init", obj_Activity);

       
        }
        // Same one-second window as DetectEnter; a skipped poll leaves sEvritraString as it was,
        // and that is empty after releaseEvritraJYKey.
        if (Time.time < (CheckTime + 1.0f))
        {
            // The returned text is a comma-separated button list that DetectEvritraJYKeyStatus
            // parses.
            sEvritraString = cls_CheckEnterActivity.CallStatic<string>("getButtonStirng");
        }
        CheckTime = Time.time;
    }

	/// <summary>
	/// 聯想手柄按下按鍵的處理.
	/// </summary>
	/// <param name="sKey">S key.</param>
    public static bool DetectEvritraJYKeyDown(string sKey)
    {
        // Press test: the button's field must be "1".
        return DetectEvritraJYKeyStatus(sKey,true);
    }
	
    /// <summary>
    /// 聯想手柄放開按鍵的處理.
    /// </summary>
    /// <param name="sKey">S key.</param>
    public static bool DetectEvritraJYKeyUp(string sKey)
    {
        // Release test: the button's field must be "2".
        return DetectEvritraJYKeyStatus(sKey, false);
    }

    /// <summary>
    /// Releases the evritra JY key.
    /// </summary>
    public static void releaseEvritraJYKey()
    {
        // Called after MyUpdate reads the pad, so each polled string is used for only one frame.
        sEvritraString = string.Empty;
    }

    /// <summary>
    /// Detect the evritra JY key status.
    /// </summary>
    /// <returns><c>true</c>, if evritra JY key status was detected, <c>false</c> otherwise.</returns>
    /// <param name="sKey">S key.</param>
    /// <param name="bIsPress">If set to <c>true</c> b is press.</param>
	public static bool DetectEvritraJYKeyStatus (string sKey, bool bIsPress)
	{
		// Expects exactly 12 comma-separated fields, one per button: 0 L, 1 R, 2 UP, 3 DOWN, 4
		// LEFT, 5 RIGHT, 6 B, 7 D, 8 C, 9 A (also read as A1), 10 BACK, 11 MENU. Any other field
		// count, an empty string or an unknown key returns false.
		bool lRet = false;
		if (sEvritraString != string.Empty) {
			string[] stringSplit = sEvritraString.Split (","[0]);
			if (stringSplit.Length != 12) {
				return lRet;
			}
		
			if (sKey == "UP") {
				// For "0,0,1,0,0,0,0,0,0,0,0,0", UP reports a press; with "2" in that field it
				// reports a release instead.
				if (stringSplit [2] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [2] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "DOWN") {
				if (stringSplit [3] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [3] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "LEFT") {
				if (stringSplit [4] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [4] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "RIGHT") {
				if (stringSplit [5] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [5] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "B") {
				if (stringSplit [6] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [6] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "D") {
				if (stringSplit [7] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [7] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "C") {
				if (stringSplit [8] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [8] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "A") {
				if (stringSplit [9] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [9] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "BACK") {
				if (stringSplit [10] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [10] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "MENU") {
				if (stringSplit [11] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [11] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "L") {
				if (stringSplit [0] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [0] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "R") {
				if (stringSplit [1] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [1] == "2" && !bIsPress) {
					lRet = true;
				}
			} else if (sKey == "A1") {
				// A1 reads the same field as A, so both names give the same answer.
				if (stringSplit [9] == "1" && bIsPress) {
					lRet = true;
				} else if (stringSplit [9] == "2" && !bIsPress) {
					lRet = true;
				}
			}
		}
		return lRet;
	}
	
}
