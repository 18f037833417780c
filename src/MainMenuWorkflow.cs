/*
 * Main menu screen. ChangeLanguage reloads the language-suffixed button textures whenever
 * g_szLanguage changes. OnGUI draws Play, Option, Exit and, in demo mode only, FullVersion as
 * image buttons in 1366x768 space, plus two pointer images that flank the selected row and sway.
 * LateUpdate keeps the index valid and plays a sound when the selection changes. The up and down
 * keys move the shared g_iMainMenuIndex, and OnKeySelect acts on it. Start registers the menu in
 * GlobalSetting, sends commands to the platform and starts the menu music, so the platform control
 * and g_SoundManager must already exist.
 */
using UnityEngine;
using Selrilix;
//--------------------------------------------------------------------
//	WorkflowBase
//--------------------------------------------------------------------

public class MainMenuWorkflow : WorkflowBase
{
	//選單貼圖
	static string m_szShowLanguage = null;
	/// <summary>
	/// An empty style, so each button draws only its texture, without the default button box.
	/// </summary>
	public GUIStyle m_mystyle = new GUIStyle();
	static Texture2D m_MMUPlayTexture;
	static Texture2D m_MMUOptionTexture;
	static Texture2D m_MMUExitTexture;
	static Texture2D m_MMUFullVersionTexture;
	static Texture2D m_TargetP1Texture;
	static Texture2D m_TargetP2Texture;
	
	float m_fLastTime;
	float m_fTargetTime;
	int m_iLastMenuIndex;
	//喇叭刷新音效播放時取用(true->刷新)
	public static bool m_bIsSelection = false;
	//取得PlatformManager中目前的Platform
	public static PlatformControl m_PlatformControl;
	
	/// <summary>
	/// Shared by every draw in OnGUI. Each draw overwrites its position and size first.
	/// </summary>
	public Rect m_DrawRect = new Rect();

	//初始化選單貼圖
	public override void ChangeLanguage()
	{
		// Start sets the cache to "~", which forces the first call to load every texture.
		if (m_szShowLanguage == GlobalSetting.g_szLanguage) return;
		m_szShowLanguage = GlobalSetting.g_szLanguage;
		//初始化選單貼圖
		string szPreName = "UI/MainMenu";
		string szTextureName;
		//--------------------------------------------------------------------
		//	PlayGame 開始畫面 => UI/MainMenu/MU_PlayGame_cn
		//--------------------------------------------------------------------
		szTextureName = "MU_PlayGame" + GlobalSetting.g_szLanguage;
		m_MMUPlayTexture = LoadResource(szTextureName, szPreName) as Texture2D;
		//--------------------------------------------------------------------
		//	Option 設定 => UI/MainMenu/MU_Option_cn
		//--------------------------------------------------------------------
		szTextureName = "MU_Option" + GlobalSetting.g_szLanguage;
		m_MMUOptionTexture = LoadResource(szTextureName, szPreName) as Texture2D;
		//--------------------------------------------------------------------
		//	Exit 離開遊戲 => UI/MainMenu/MU_Exit_cn
		//--------------------------------------------------------------------
		szTextureName = "MU_Exit" + GlobalSetting.g_szLanguage;
		m_MMUExitTexture = LoadResource(szTextureName, szPreName) as Texture2D;
		//--------------------------------------------------------------------
		//	FullVersion 專案介紹 => UI/MainMenu/MU_FullVersion_cn
		//--------------------------------------------------------------------
		szTextureName = "MU_FullVersion" + GlobalSetting.g_szLanguage;
		m_MMUFullVersionTexture = LoadResource(szTextureName, szPreName) as Texture2D;
	}
	//初始化
	public override void StartWorkflow()
	{
		GlobalSetting.g_GameState = GameState.WAIT;
	}
	//
	//初始化設定
	public void Start()
	{
		//設定 platform control
		m_PlatformControl = PlatformManager.m_PlatformControl;
		//Send Command
		m_PlatformControl.SendCommand("Scene:Menu");
		// These commands go through the platform control fetched just above, so
		// PlatformManager.m_PlatformControl must be set before Start.
		m_PlatformControl.SendCommand("CopyRight");
		m_PlatformControl.SendCommand("Version");
		//
		GlobalSetting.g_MainMenuWorkflow = this;
		m_szShowLanguage = "~";
		//
		m_fTargetTime = 0;
		m_fLastTime = Time.realtimeSinceStartup;
		// Seeded with the current index, so entering the menu does not play the selection sound in
		// the first LateUpdate.
		m_iLastMenuIndex = GlobalSetting.g_iMainMenuIndex;
		//設定Music
		GlobalSetting.g_SoundManager.MusicPlay("MainMenu");
	}
	//
	public void OnGUI()
	{
		//----------------
		//	畫面更新
		//----------------
		float fTime = Time.realtimeSinceStartup;
		int iRange = 10;//10秒
		// Grows by 10 per real second and is wrapped into ±360. It is used as radians in
		// Mathf.Cos, so the pointers complete one sway every 2π/10 ≈ 0.63 seconds.
		m_fTargetTime += (fTime - m_fLastTime) * iRange;
		if (m_fTargetTime < -360) m_fTargetTime += 360;
		if (m_fTargetTime > 360) m_fTargetTime -= 360;
		//----------------
		//	菜單互動選項
		//----------------
		m_DrawRect.width = 512;
		m_DrawRect.height = 64;
		
		// Centres a 512-wide button: (1366-512)/2 = 427.
		int x_pos = (int) ((GlobalSetting.g_fNativeHorizontalResolution - m_DrawRect.width) / 2);
		int y_pos = 0;
		int y_offsetY = 0;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = 410;
		
		//選單貼圖
		GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1));
		if(GUI.matrix != GlobalSetting.g_GUIMatrix)
		{{
			GUI.matrix = GlobalSetting.g_GUIMatrix;
		}}
		ChangeLanguage();
		
		// Demo mode shows four rows starting at 410; otherwise three rows start at 450. Rows are
		// 80 apart, e.g. demo rows sit at 410, 490, 570 and 650.
		if(GlobalSetting.g_IsDemoTestMode)
		{
			y_offsetY = 410;
		}
		else
		{//貌似只有4個選單時過高,所以把遊戲名稱中字的位置平移
			y_offsetY = 450;
		}
		
		//MainMenuText_1
		m_DrawRect.x = x_pos;
		m_DrawRect.y = 410;
		if (m_MMUPlayTexture != null)
		{
			// y_pos is set from y_offsetY only when the Play texture exists. Later rows add 80 to
			// whatever y_pos holds.
			y_pos = y_offsetY;
			m_DrawRect.y = y_pos;
			// A click sets the index and then takes the same path as the select key.
			if (GUI.Button(m_DrawRect, m_MMUPlayTexture, m_mystyle))
			{
				GlobalSetting.g_iMainMenuIndex = 0;
				OnKeySelect();
			}
		}
		//MainMenuText_2
		if (m_MMUOptionTexture != null)
		{
			y_pos += 80;
			m_DrawRect.y = y_pos;
			if (GUI.Button(m_DrawRect, m_MMUOptionTexture, m_mystyle))
			{
				GlobalSetting.g_iMainMenuIndex = 1;
				OnKeySelect();
			}
		}
		//MainMenuText_3
		if (m_MMUExitTexture != null)
		{
			y_pos += 80;
			m_DrawRect.y = y_pos;
			if (GUI.Button(m_DrawRect, m_MMUExitTexture, m_mystyle))
			{
				GlobalSetting.g_iMainMenuIndex = 2;
				OnKeySelect();
			}
		}
		//MainMenuText_4
		if (m_MMUFullVersionTexture != null && GlobalSetting.g_IsDemoTestMode)
		{
			y_pos += 80;
			m_DrawRect.y = y_pos;
			if (GUI.Button(m_DrawRect, m_MMUFullVersionTexture, m_mystyle))
			{
				GlobalSetting.g_iMainMenuIndex = 3;
				OnKeySelect();
			}
		}
		//Target
		if(m_TargetP1Texture == null)
		{
			m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;
		}
		if(m_TargetP2Texture == null)
		{
			m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;
		}
		//MainMenuTarget_1
		x_pos = (int) ((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
		y_pos = 0;
		// Pointer rows follow the button rows, y_offsetY + 80 × index. Index 3 uses a wider offset
		// of 300.
		switch (GlobalSetting.g_iMainMenuIndex)
		{
		case 0 : 
			x_pos = 200;
			y_pos = y_offsetY;
			break;
		case 1:
			x_pos = 200;
			y_pos = y_offsetY + 80;
			break;
		case 2:
			x_pos = 200;
			y_pos = y_offsetY + 160;
			break;
		case 3:
			x_pos = 300;
			y_pos = y_offsetY + 240;
			break;
		}
		//
		x_pos += (int)(Mathf.Cos(m_fTargetTime) * 10);
		//
		if (m_TargetP1Texture != null)
		{
			// P1 goes left of the button at 427 - x_pos and P2 right at 427 + x_pos. For index 0
			// with cos = 1, x_pos is 210, so P1 is at 217 and P2 at 637.
			m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - x_pos;
			m_DrawRect.y = y_pos;
			m_DrawRect.width = 512;
			m_DrawRect.height = 64;
			GUI.DrawTexture(m_DrawRect, m_TargetP1Texture, ScaleMode.ScaleToFit);
		}
		//MainMenuTarget_2
		if (m_TargetP2Texture != null)
		{
			m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 + x_pos;
			m_DrawRect.y = y_pos;
			m_DrawRect.width = 512;
			m_DrawRect.height = 64;
			GUI.DrawTexture(m_DrawRect, m_TargetP2Texture, ScaleMode.ScaleToFit);
		}
		// Recorded last, so the next frame's delta is measured from this frame.
		m_fLastTime = fTime;
	}
	public void LateUpdate()
	{
		//用來隱藏FullVersion
		if (!GlobalSetting.g_IsDemoTestMode && GlobalSetting.g_iMainMenuIndex == 3)
		{
			GlobalSetting.g_iMainMenuIndex = 2;
		}
		//目標ui的動作
		if (m_iLastMenuIndex != GlobalSetting.g_iMainMenuIndex)
		{
			// The selection sound is skipped when the previous index was negative.
			if(m_iLastMenuIndex >= 0)
			{
				GlobalSetting.g_SoundManager.SoundPlay ("bumper");
			}
			m_iLastMenuIndex = GlobalSetting.g_iMainMenuIndex;
		}
		// 刷新時播放音效
		if(m_bIsSelection)
		{
			OnKeySelect();
		}
	}
	//
	//	Key Event
	//
	public override void OnKeyAUp()
	{
		
		// Clamped to 0..3 in both modes. LateUpdate handles the hidden fourth row.
		GlobalSetting.g_iMainMenuIndex --;
		if (GlobalSetting.g_iMainMenuIndex < 0) GlobalSetting.g_iMainMenuIndex = 0;
		if (GlobalSetting.g_iMainMenuIndex > 3) GlobalSetting.g_iMainMenuIndex = 3;
		

	}
	public override void OnKeyADown()
	{
		
		GlobalSetting.g_iMainMenuIndex ++;
		if (GlobalSetting.g_iMainMenuIndex < 0) GlobalSetting.g_iMainMenuIndex = 0;
		if (GlobalSetting.g_iMainMenuIndex > 3) GlobalSetting.g_iMainMenuIndex = 3;
		
	}

	public override void OnKeyALeft(){}
	public override void OnKeyARight(){}
	public override void OnKeyEsc(){}

	/// <summary>
	/// Each case plays the confirm sound first. Index 0 switches to workflow 1 and index 1 to
	/// workflow 6. Index 2 sends CloseGame, sets the camera background to black and quits. Index 3
	/// sends GetFullVersion in demo mode, then closes and quits. Any other index does nothing.
	/// </summary>
	public override void OnKeySelect()
	{
		switch (GlobalSetting.g_iMainMenuIndex) 
		{
		case 0 : 
			GlobalSetting.g_SoundManager.SoundPlay ("checkpoint");
			GlobalSetting.g_iWorkflowIndex = 1; //選關卡
			break ;
		case 1 :
			GlobalSetting.g_SoundManager.SoundPlay ("checkpoint");
			GlobalSetting.g_iWorkflowIndex = 6; //選設定
			break ;
		case 2 : 
			GlobalSetting.g_SoundManager.SoundPlay ("checkpoint");

			m_PlatformControl.SendCommand("CloseGame");
			Camera.mainCamera.backgroundColor = Color.black;
			Application.Quit();
			//
			break ;
		case 3 : 
			GlobalSetting.g_SoundManager.SoundPlay ("checkpoint");
			if (GlobalSetting.g_IsDemoTestMode)
			{
				m_PlatformControl.SendCommand("GetFullVersion");
			}	
			m_PlatformControl.SendCommand("CloseGame");
			Application.Quit();
			break ;
		}
	}	
	
}
