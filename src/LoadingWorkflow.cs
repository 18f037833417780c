/*
 * Defines WorkflowBase, whose empty virtual hooks for start, language change, directional input,
 * escape and select are overridden by each screen. It also defines LoadingWorkflow, the loading
 * screen. LoadingWorkflow draws a full-screen splash and a row of ten glyph images that rise one
 * after another. DrawUpdate advances that wave from real elapsed time. LoadMap picks the map
 * folder and name from game type, mode and level, reads the saved best time and passes the map to
 * MapManager. Both run in every LateUpdate. After a map is marked loaded, the next completed wave
 * pass sets g_iWorkflowIndex to 5.
 */
using UnityEngine;
using Selrilix;

/// <summary>
/// LoadResource and the m_PlatformControl assigned in LoadingWorkflow.Start are inherited from
/// BaseClass.
/// </summary>
public class WorkflowBase : BaseClass
{
	public virtual void StartWorkflow()
	{
	}
	public virtual void ChangeLanguage()
	{
	}
	public virtual void OnKeyAUp()
	{
	}
	public virtual void OnKeyADown()
	{
	}
	public virtual void OnKeyALeft()
	{
	}
	public virtual void OnKeyARight()
	{
	}
	public virtual void OnKeyEsc()
	{
	}
	public virtual void OnKeySelect()
	{
	}
}
public class LoadingWorkflow : WorkflowBase
{

	/// <summary>
	/// Start sets this to "~", which never equals a language suffix. The next ChangeLanguage call
	/// therefore always runs.
	/// </summary>
	static string m_szShowLanguage = null;
	bool m_bLoadMap = false;
	bool m_bLoadMapOK = false;
	string m_szReadPath;
	string m_szMapName;

	public Texture2D m_SplashLogo;

	public Texture2D m_LoadingText01;
    public Texture2D m_LoadingText02;
	public Texture2D m_LoadingText03;
	public Texture2D m_LoadingText04;
	public Texture2D m_LoadingText05;
	public Texture2D m_LoadingText06;
	public Texture2D m_LoadingText07;
	public Texture2D m_LoadingText08;

	int m_iDrawIdx;
	float m_fLastTime;
	/// <summary>
	/// Must equal the length of m_DrawY, because DrawUpdate indexes m_DrawY from 0 to
	/// m_iDrawYSize-1.
	/// </summary>
	int m_iDrawYSize = 11;//10+1
	float[] m_DrawY = new float[11];
	public Rect m_DrawRect = new Rect();
	
	/// <summary>
	/// On a language change this only drops every glyph back to height 0. No texture here depends
	/// on the language.
	/// </summary>
	public override void ChangeLanguage()
	{
		if (m_szShowLanguage == GlobalSetting.g_szLanguage) return;
		m_szShowLanguage = GlobalSetting.g_szLanguage;
		for (int i = 0; i < m_iDrawYSize; i++)
		{
			m_DrawY[i] = 0;
		}
	}
	//初始化
	public override void StartWorkflow()
	{
		GlobalSetting.g_GameState = GameState.NULL;
	}

    public void Start()
    {
    	m_PlatformControl = PlatformManager.m_PlatformControl;
    	m_fLastTime = Time.realtimeSinceStartup;
		m_szShowLanguage = "~";
		m_bLoadMap = false;
		m_iDrawIdx = 0;
		GlobalSetting.g_GameState = GameState.NULL;
	}

	public void OnGUI()
	{		
		ChangeLanguage();
		
		// Scales native 1366x768 coordinates to the real screen, e.g. 1920x1080 gives (1.405,
		// 1.406). The rectangles below stay in native units.
		GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width/GlobalSetting.g_fNativeHorizontalResolution, Screen.height/GlobalSetting.g_fNativeVerticalResolution, 1));
		if(GUI.matrix != GlobalSetting.g_GUIMatrix)
		{
			GUI.matrix = GlobalSetting.g_GUIMatrix;
		}

	
		if(m_SplashLogo == null)
		{
			// Textures load lazily on the first OnGUI and are kept. A missing resource leaves the
			// field null, so loading is retried each frame and drawing skips it.
			m_SplashLogo = LoadResource("LoagingPart_1366", "UI/Loaging") as Texture2D;
		}
		
		if(m_LoadingText01 == null)
		{
			m_LoadingText01 = LoadResource("LoadingText_01", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText02 == null)
		{
			m_LoadingText02 = LoadResource("LoadingText_02", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText03 == null)
		{
			m_LoadingText03 = LoadResource("LoadingText_03", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText04 == null)
		{
			m_LoadingText04 = LoadResource("LoadingText_04", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText05 == null)
		{
			m_LoadingText05 = LoadResource("LoadingText_05", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText06 == null)
		{
			m_LoadingText06 = LoadResource("LoadingText_06", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText07 == null)
		{
			m_LoadingText07 = LoadResource("LoadingText_07", "UI/Loaging") as Texture2D;
		}
		if(m_LoadingText08 == null)
		{
			m_LoadingText08 = LoadResource("LoadingText_08", "UI/Loaging") as Texture2D;
		}
		
		m_DrawRect.x = 0;
		m_DrawRect.y = 0;
		m_DrawRect.width = GlobalSetting.g_fNativeHorizontalResolution;
		m_DrawRect.height = GlobalSetting.g_fNativeVerticalResolution;
		if(m_SplashLogo != null)
		{
			GUI.DrawTexture(m_DrawRect, m_SplashLogo);
		}
		
		// The row starts at x = (1366-560)/2 = 403 and y = 768-225 = 543. Glyphs are 64x64 and
		// placed 60 apart. Each is raised by m_DrawY[i]*50, so a glyph at full height sits 50
		// units up.
		float x_pos = (GlobalSetting.g_fNativeHorizontalResolution-560)/2;
		float y_pos = (GlobalSetting.g_fNativeVerticalResolution-225);

		m_DrawRect.width = 64;
		m_DrawRect.height = 64;

		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[0]*50;
		if(m_LoadingText01 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText01);
		}

		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[1]*50;
		if(m_LoadingText02 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText02);
		}

		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[2]*50;
		if(m_LoadingText03 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText03);
		}
		
		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[3]*50;
		if(m_LoadingText04 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText04);
		}

		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[4]*50;
		if(m_LoadingText05 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText05);
		}
		
		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[5]*50;
		if(m_LoadingText06 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText06);
		}
		
		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[6]*50;
		if(m_LoadingText07 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText07);
		}
		
		x_pos += 60;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[7]*50;
		// The last three slots narrow to width 16 and sit 50 apart, all reusing m_LoadingText08.
		m_DrawRect.width = 16;
		if(m_LoadingText08 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText08);
		}
		
		x_pos += 50;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[8]*50;
		if(m_LoadingText08 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText08);
		}
		
		x_pos += 50;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[9]*50;
		if(m_LoadingText08 != null)
		{
			GUI.DrawTexture(m_DrawRect, m_LoadingText08);
		}
		
		// Slot 10 gets a position but nothing is drawn there. Its step in the wave shows no raised
		// glyph before the wave restarts.
		x_pos += 50;
		m_DrawRect.x = x_pos;
		m_DrawRect.y = y_pos-m_DrawY[10]*50;
		
	}	
	/// <summary>
	/// Animation runs before LoadMap. The loaded flag set in this frame is first seen by DrawUpdate
	/// in the next frame.
	/// </summary>
	public void LateUpdate()
	{
		DrawUpdate();
		LoadMap();
	}
	//--------------------------------------------------------------------
	//	DrawUpdate
	//--------------------------------------------------------------------
	public void DrawUpdate()
	{
		// Real time is used so the animation keeps moving whatever Time.timeScale is.
		float fTime = Time.realtimeSinceStartup;
		float fSpeed = 10;
		
		for(int i = 0; i < m_iDrawYSize; i++)
		{
			// When the wave passes the last slot, it restarts at 0. If the map was loaded, the
			// screen then switches to workflow 5, so the switch always waits for a full pass to
			// end.
			if (m_iDrawIdx >= m_iDrawYSize)
			{
				m_iDrawIdx = 0;
				if (m_bLoadMapOK)
				{
					m_bLoadMapOK = false;
					GlobalSetting.g_iWorkflowIndex = 5;
				}
			}
			if (i == m_iDrawIdx)
			{
				// At speed 10 a glyph rises from 0 to 1 in 0.1 seconds, about 6 frames at 60 fps.
				// The other slots fall back at the same rate.
				m_DrawY[i] += (fTime - m_fLastTime)*fSpeed;
				if (m_DrawY[i] >= 1)
				{
					m_DrawY[i] = 1;
					m_iDrawIdx ++;
				}
			}
			else
			{
				if (m_DrawY[i] > 0)
				{
					m_DrawY[i] -= (fTime - m_fLastTime)*fSpeed;
					if (m_DrawY[i] < 0) m_DrawY[i] = 0;
				}
			}
		}
		m_fLastTime = fTime;
	}
	//--------------------------------------------------------------------
	//	LoadMap
	//--------------------------------------------------------------------
	public void LoadMap()
	{
		m_bLoadMap = true;
		int iType = 0;
		//Gem Or Balance
		if (GlobalSetting.g_iGamePlayType == 0)
		{
			iType = 0;
		}
		else if (GlobalSetting.g_iGamePlayType == 1)
		{
			iType = 1;
		}
		else if (GlobalSetting.g_iGamePlayType == 2)
		{
			iType = 3;
		}
		//NormalMode Or HardMode
		if (GlobalSetting.g_iGamePlayMode == 2)
		{
			iType ++;
		}
		string szBestTime = "Level Best Time " + iType + " " + GlobalSetting.g_GameLevel;
		// Reads 0 when no best time was ever saved for this type and level.
		GlobalSetting.g_fBestTime = PlayerPrefs.GetFloat(szBestTime, 0f);
		switch (iType) 
		{
		case 1 : 
			m_szReadPath = @"Map/Balance";
			m_szMapName = "MB" + GlobalSetting.g_GameLevel;
			break ;
		case 2 :
			m_szReadPath = @"Map/ChellengeBalance";
			m_szMapName = "MCB" + GlobalSetting.g_GameLevel;
			break ;
		case 3 : 
			m_szReadPath = @"Map/Gem";
			m_szMapName = "MG" + GlobalSetting.g_GameLevel;
			break ;
		case 4 : 
			m_szReadPath = @"Map/ChellengeGem";
			m_szMapName = "MCG" + GlobalSetting.g_GameLevel;
			break ;
		default : 
			m_szReadPath = "";
			m_szMapName = "Test";
			GlobalSetting.g_fBestTime = 0f;
			break;
		}
		// GlobalSetting.g_MapManager must be assigned before this workflow's first LateUpdate,
		// because it is dereferenced without a check.
		GlobalSetting.g_MapManager.LoadMapData(m_szMapName, m_szReadPath);
		//資料讀取完成
		m_bLoadMapOK = true;
	}
	//
	//	Key Event
	//
	public override void OnKeyAUp(){}
	public override void OnKeyADown(){}
	public override void OnKeyALeft(){}
	public override void OnKeyARight(){}
	public override void OnKeyEsc(){}
	public override void OnKeySelect(){}
	
	
}
