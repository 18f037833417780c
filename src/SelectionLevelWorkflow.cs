/*
 * Runs the level-selection screen. GlobalSetting.g_iLevelMenuIndex holds the highlighted entry:
 * 0–9 are up to ten 3D level buttons in two rows of five, 10 is Back and 11 is Next. Arrow-key
 * handlers, mouse raycasts and the OnGUI buttons all move that index, and OnKeySelect acts on it:
 * it either steps g_iSetPage between pages 0 and 2 or starts level page*10+index+1 if that level
 * is unlocked. OnGUI runs the frame. It reloads and draws the header and Back/Next textures and
 * calls ChangePage, which fully refreshes button materials and star icons when g_iNowPage lags
 * g_iSetPage. Update pulses the selected button's scale, and LateUpdate wraps the index and plays
 * the move sound.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class SelectionLevelWorkflow : WorkflowBase
{
    public int m_iGamePlayType;
    public int m_iGamePlayMode;
    /// <summary>
    /// Static, so every instance shares these textures. ChangeLanguage reloads the first four on
    /// every OnGUI call, while the two player markers are loaded once, on first use.
    /// </summary>
    static Texture2D    m_GameType_Texture   = null;
    static Texture2D    m_GameMode_Texture   = null;
    static Texture2D    m_CU_Back_Texture     = null;
    static Texture2D    m_CU_Next_Texture     = null;
    static Texture2D    m_TargetP1Texture     = null;
    static Texture2D    m_TargetP2Texture     = null;
	public Transform    m_RootObj;
	/// <summary>
	/// List position is the menu index: entry i is highlighted when g_iLevelMenuIndex equals i and
	/// shows level g_iNowPage*10+i+1.
	/// </summary>
	public List<ButtonEntry> m_ButtonList;
	
	/// <summary>
	/// Scale for the highlighted button, recomputed in Update from the oscillating phase; x and y
	/// vary while z stays 1.
	/// </summary>
	private Vector3     m_vSelectButtonScale;
	/// <summary>
	/// Real time of the previous OnGUI call, used to advance m_fTargetTime by elapsed seconds,
	/// independent of time scale.
	/// </summary>
	private float       m_fLastTime;
	/// <summary>
	/// Oscillation phase that drives both the selected-button pulse and the sway of the P1/P2
	/// markers through Mathf.Cos.
	/// </summary>
	private float       m_fTargetTime;
	/// <summary>
	/// Index LateUpdate saw last frame. Starting at -1 means the first index it records plays no
	/// move sound.
	/// </summary>
	private int			m_iLastMenuIndex;

    /// <summary>
    /// When set from outside, the next LateUpdate calls OnKeySelect, which clears it, so each
    /// setting selects once.
    /// </summary>
    public bool         m_bIsSelection = false;
    /// <summary>
    /// Default-constructed style passed to the Back/Next GUI.Button calls so they draw only their
    /// textures.
    /// </summary>
    public GUIStyle m_mystyle = new GUIStyle();
    static private string m_szShowLanguage = null;
    /// <summary>
    /// One rectangle reused for every draw: each block sets only the fields it needs and inherits
    /// the rest from the previous block.
    /// </summary>
    public Rect m_DrawRect = new Rect();
    public RaycastHit m_Hit = new RaycastHit();
    private Vector3 m_vTemp = new Vector3();
    /// <summary>
    /// Called from OnGUI every frame. It copies the current language, play type and mode into
    /// fields and reloads four textures whose names end in the language suffix.
    /// </summary>
    public override void ChangeLanguage()
    {
        m_szShowLanguage = GlobalSetting.g_szLanguage;
        m_iGamePlayType = GlobalSetting.g_iGamePlayType;
        m_iGamePlayMode = GlobalSetting.g_iGamePlayMode;

        string szLoadString = null;
        string szLoadString2 = null;
        szLoadString = "UI/SelectionGameType";
        if (GlobalSetting.g_iGamePlayType == 1)
        {
            // Play type 1 selects the Balance header; any other type falls through to the GEM
            // header.
            szLoadString2 = "SGTU_Balance" + GlobalSetting.g_szLanguage;
        }
        else
        {
            szLoadString2 = "SGTU_GEM" + GlobalSetting.g_szLanguage;
        }
        Debug.Log("sel level GlobalSetting.g_iGamePlayType:" + GlobalSetting.g_iGamePlayType);
        m_GameType_Texture = LoadResource(szLoadString2, szLoadString) as Texture2D;

        szLoadString = "UI/SelectionGameMode";
        if (GlobalSetting.g_iGamePlayMode == 1)
        {
            // Play mode 1 selects the Infinity header; any other mode uses Time Attack.
            szLoadString2 = "SGMU_INFINITY" + GlobalSetting.g_szLanguage;
        }
        else
        {
            szLoadString2 = "SGMU_TimeAttack" + GlobalSetting.g_szLanguage;
        }
        m_GameMode_Texture = LoadResource(szLoadString2, szLoadString) as Texture2D;

        szLoadString = "UI/Commons";
        szLoadString2 = "CU_Back" + GlobalSetting.g_szLanguage;
        m_CU_Back_Texture = LoadResource(szLoadString2, szLoadString) as Texture2D;

        szLoadString2 = "CU_NEXTPAGE" + GlobalSetting.g_szLanguage;
        m_CU_Next_Texture = LoadResource(szLoadString2, szLoadString) as Texture2D;

    }

	public override void StartWorkflow ()
	{
		m_PlatformControl = PlatformManager.m_PlatformControl;
		m_PlatformControl.SendCommand("Scene:Menu");

	    // -1 can never equal a valid g_iSetPage, so the next OnGUI takes the ChangePage(true)
	    // path.
	    GlobalSetting.g_iNowPage = -1; // Force renew scene due to differnet language and difficulty.
	}
    /// <summary>
    /// GetComponentsInChildren with true also returns inactive descendants and the object itself,
    /// so the whole subtree switches together. A null transform is ignored, so a button without a
    /// given icon is skipped.
    /// </summary>
    public void TransformActive(Transform ObjTransform, bool bActive)
    {
        if (ObjTransform == null)
        {
            return;
        }
        Transform[] AllTransform = ObjTransform.GetComponentsInChildren<Transform>(true);
        foreach (Component oTransform in AllTransform)
        {
            oTransform.gameObject.active = bActive;
        }
    }
	public void AddButton( string szButtonName)
	{
		// With no root assigned, search from this object's scene root so the
		// "Scene-SelectionLevel/..." paths resolve.
		if(m_RootObj == null)
		{
			m_RootObj = base.transform.root;
		}
		Transform ChildObject = m_RootObj.Find(szButtonName);
		// A name that is not found adds nothing, so later buttons take lower list positions.
		if(ChildObject != null)
		{			
			ButtonEntry oButtonEntry = new ButtonEntry();
			oButtonEntry.ButtonObj = ChildObject;
			oButtonEntry.iLevelButtonIndex = 0;
			oButtonEntry.iScore = 0;
			oButtonEntry.LevelButton = ChildObject.Find("SGLU_LevelButton");
			oButtonEntry.StateIcon1 = ChildObject.Find("StateIcon1");
			oButtonEntry.StateIcon2 = ChildObject.Find("StateIcon2");
			oButtonEntry.StateIcon3 = ChildObject.Find("StateIcon3");
			m_ButtonList.Add (oButtonEntry);
		}
	}
	// Use this for initialization
	public void Start () {
		// Unity entry point: enters menu state on the platform, starts menu music and registers
		// this instance in GlobalSetting.
		m_PlatformControl = PlatformManager.m_PlatformControl;
		m_PlatformControl.SendCommand("Scene:Menu");

        GlobalSetting.g_SoundManager.MusicPlay("MainMenu");
        m_szShowLanguage = "~";
        m_iGamePlayType = -1;
        m_iGamePlayMode = -1;
        // -2, like -1 in StartWorkflow, forces the first OnGUI to run ChangePage(true) and build
        // the button list.
        GlobalSetting.g_iNowPage = -2;
        GlobalSetting.g_SelectionLevelWorkflow = this;

        m_vSelectButtonScale = Vector3.one;
        m_fTargetTime = 0f;
        m_fLastTime = Time.realtimeSinceStartup;
		// Starting at -1 keeps the first LateUpdate from playing the move sound.
		m_iLastMenuIndex = -1;
	}

    /// <summary>
    /// Pulse amplitude: the selected scale runs from 1-0.1 to 1+0.1, that is 0.9 to 1.1.
    /// </summary>
    private float m_fScaleMultiple = 0.1f;
	
	/// <summary>
	/// Immediate-mode GUI callback, so everything below can run several times per frame. Draw
	/// positions use native-resolution coordinates that GUI.matrix scales to the screen.
	/// </summary>
	public void OnGUI() 
	{
        float fNowTime = Time.realtimeSinceStartup;
        // The phase grows 10 units per real second and is pulled back into ±360 so the float stays
        // small.
        m_fTargetTime += (fNowTime - m_fLastTime) * 10;
        if (m_fTargetTime < -360)
        {
            m_fTargetTime += 360;
        }
        if (m_fTargetTime > 360)
        {
            m_fTargetTime -= 360;
        }
        
		// Scale Matrix for Miscellaneous Scale
        GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity, new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1.0f));
        // Maps native-resolution coordinates to the real screen. For example, if the screen is
        // twice the native width, x = 300 draws at pixel 600.
        if (GUI.matrix != GlobalSetting.g_GUIMatrix)
        {
            GUI.matrix = GlobalSetting.g_GUIMatrix;
        }
		
		// Only the 512×64 size survives to the game-type header below, which reassigns x and y but
		// not width or height.
		m_DrawRect.width = 512;
		m_DrawRect.height = 64;
        int knowWidth = (int)((GlobalSetting.g_fNativeHorizontalResolution - m_DrawRect.width) / 2);
		m_DrawRect.x = knowWidth;
		m_DrawRect.y = 410;
        
        // Reloading here on every call lets a language, type or mode change show up on the next
        // frame.
        ChangeLanguage();





        if (m_GameType_Texture != null)
        {
            m_DrawRect.x = 300;
            m_DrawRect.y = 10;
            GUI.DrawTexture(m_DrawRect, m_GameType_Texture, ScaleMode.StretchToFill, true, 10.0f);
        }
        if (m_GameMode_Texture != null)
        {
            m_DrawRect.x = 410;
            m_DrawRect.y = 80;
            m_DrawRect.width = 300;
            m_DrawRect.height = 38;
            GUI.DrawTexture(m_DrawRect, m_GameMode_Texture, ScaleMode.StretchToFill, true, 10.0f);
        }
        if (m_CU_Back_Texture != null)
        {
            m_DrawRect.x = 150;
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 80;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            // Clicking Back or Next sets the index to 10 or 11 and selects at once, as the Select
            // key does.
            if (GUI.Button(m_DrawRect, m_CU_Back_Texture, m_mystyle))
            {
                GlobalSetting.g_iLevelMenuIndex = 10;
                OnKeySelect();
            }
        }
        if (m_CU_Next_Texture != null)
        {
            m_DrawRect.x = GlobalSetting.g_fNativeHorizontalResolution - 680;
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 80;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            if (GUI.Button(m_DrawRect, m_CU_Next_Texture, m_mystyle))
            {
                GlobalSetting.g_iLevelMenuIndex = 11;
                OnKeySelect();
            }
        }

        // When Back or Next is highlighted, P1 and P2 markers are drawn on either side of it, at
        // the same y as those buttons.
        if (GlobalSetting.g_iLevelMenuIndex == 10 || GlobalSetting.g_iLevelMenuIndex == 11)
        {
            if (m_TargetP1Texture == null)
            {
                m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;
            }
            if (m_TargetP2Texture == null)
            {
                m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;
            }
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 80;
            int iBasicSize = 0;
            int iOffsetSize = 0;
            switch (GlobalSetting.g_iLevelMenuIndex)
            {
                case 10:
                    iBasicSize = 150;
                    iOffsetSize = 180;
                    break;
                case 11:
                    iBasicSize = (int)(GlobalSetting.g_fNativeHorizontalResolution - 680);
                    iOffsetSize = 180;
                    break;
                default:
                    break;
            }
            // The offset sways between 170 and 190. For Back, the base is 150: with cos = 1, P1
            // sits at x = 150-190 = -40 and P2 at 150+190 = 340, and the two move apart and
            // together.
            iOffsetSize += (int)(Mathf.Cos(m_fTargetTime) * 10.0);
            if (m_TargetP1Texture != null)
            {
                m_DrawRect.x = iBasicSize - iOffsetSize;
                m_DrawRect.width = 512;
                m_DrawRect.height = 64;
                GUI.DrawTexture(m_DrawRect, m_TargetP1Texture, ScaleMode.ScaleToFit);
            }
            if (m_TargetP2Texture != null)
            {
                m_DrawRect.x = iBasicSize + iOffsetSize;
                m_DrawRect.width = 512;
                m_DrawRect.height = 64;
                GUI.DrawTexture(m_DrawRect, m_TargetP2Texture, ScaleMode.ScaleToFit);
            }
        }

        // A changed page triggers a full refresh including icon materials. Otherwise
        // ChangePage(false) still updates button materials and icon visibility every frame.
        if (GlobalSetting.g_iNowPage != GlobalSetting.g_iSetPage)
        {
            GlobalSetting.g_iNowPage = GlobalSetting.g_iSetPage;
            ChangePage(true);
        }
        else
        {
            ChangePage(false);
        }

        // A left click on a 3D level button within 100 units highlights it and selects it. The
        // object name LevelButtonN maps to index N-1.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(ray, out m_Hit, 100.0f))
            {
                switch (m_Hit.transform.gameObject.name)
                {
                    case "LevelButton1":
                        GlobalSetting.g_iLevelMenuIndex = 0;
                        OnKeySelect();
                        break;
                    case "LevelButton2":
                        GlobalSetting.g_iLevelMenuIndex = 1;
                        OnKeySelect();
                        break;
                    case "LevelButton3":
                        GlobalSetting.g_iLevelMenuIndex = 2;
                        OnKeySelect();
                        break;
                    case "LevelButton4":
                        GlobalSetting.g_iLevelMenuIndex = 3;
                        OnKeySelect();
                        break;
                    case "LevelButton5":
                        GlobalSetting.g_iLevelMenuIndex = 4;
                        OnKeySelect();
                        break;
                    case "LevelButton6":
                        GlobalSetting.g_iLevelMenuIndex = 5;
                        OnKeySelect();
                        break;
                    case "LevelButton7":
                        GlobalSetting.g_iLevelMenuIndex = 6;
                        OnKeySelect();
                        break;
                    case "LevelButton8":
                        GlobalSetting.g_iLevelMenuIndex = 7;
                        OnKeySelect();
                        break;
                    case "LevelButton9":
                        GlobalSetting.g_iLevelMenuIndex = 8;
                        OnKeySelect();
                        break;
                    case "LevelButton10":
                        GlobalSetting.g_iLevelMenuIndex = 9;
                        OnKeySelect();
                        break;
                    default:
                        break;
                }
            }
        }


        // Stored last so the next call measures the full interval since this one.
        m_fLastTime = fNowTime;

	}

    /// <summary>
    /// While the list is still null, before the first ChangePage, nothing is scaled. Indexes 10 and
    /// 11 match no entry, so every button rests at scale one.
    /// </summary>
    public void Update()
    {
        m_vSelectButtonScale = Vector3.one;
        m_vSelectButtonScale.x -= (Mathf.Cos(m_fTargetTime) * m_fScaleMultiple);
        m_vSelectButtonScale.y -= (Mathf.Cos(m_fTargetTime) * m_fScaleMultiple);
        if (m_ButtonList == null)
        {

            
            return;
        }

        
        
        ButtonEntry[] aButtonArray = m_ButtonList.ToArray();
        for (int i = 0; i < aButtonArray.Length; i++)
        {
            
            if (GlobalSetting.g_iLevelMenuIndex == i)
            {
                // The selected button is rewritten only when it differs from the target by more
                // than 0.05, so it follows the pulse in small jumps, not every frame.
                if (Mathf.Abs((aButtonArray[i].ButtonObj.localScale - m_vSelectButtonScale).magnitude) > 0.05f)
                {
                    if (aButtonArray[i].ButtonObj.localScale != m_vSelectButtonScale)
                    {
                        aButtonArray[i].ButtonObj.localScale = m_vSelectButtonScale;
                    }
                }
            }
            else
            {
                if (aButtonArray[i].ButtonObj.localScale != Vector3.one)
                {
                    aButtonArray[i].ButtonObj.localScale = Vector3.one;
                }
            }
        }
    }
    /// <summary>
    /// Runs after input and GUI each frame. It wraps the index, so going below 0 lands on Next (11)
    /// and going past 11 lands on the first level (0).
    /// </summary>
    public void LateUpdate()
    {
        if (GlobalSetting.g_iLevelMenuIndex < 0)
        {
            GlobalSetting.g_iLevelMenuIndex = 11;
        }
        if (GlobalSetting.g_iLevelMenuIndex > 11)
        {
            GlobalSetting.g_iLevelMenuIndex = 0;
        }

		// The "bumper" sound plays once per change of index, never for the first index recorded
		// after Start.
		if(m_iLastMenuIndex != GlobalSetting.g_iLevelMenuIndex)
		{
			if(m_iLastMenuIndex >= 0)
			{
                GlobalSetting.g_SoundManager.SoundPlay("bumper");
			}
			m_iLastMenuIndex = GlobalSetting.g_iLevelMenuIndex;
		}
        if (m_bIsSelection)
        {
            OnKeySelect();
        }

    }

    /// <summary>
    /// Up moves the cursor round a three-row loop: top row to the Back/Next row, that row to the
    /// bottom row, bottom row to top. Left buttons 0–1 go to Back and 3–4 to Next. The middle
    /// button 2 goes to 7, Back to 5 and Next to 8; indexes 5–9 step up by subtracting 5.
    /// </summary>
    public override void OnKeyAUp()
    {
        if (GlobalSetting.g_iLevelMenuIndex == 0 || GlobalSetting.g_iLevelMenuIndex == 1)
        {
            GlobalSetting.g_iLevelMenuIndex = 10;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 3 || GlobalSetting.g_iLevelMenuIndex == 4)
        {
            GlobalSetting.g_iLevelMenuIndex = 11;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 2)
        {
            GlobalSetting.g_iLevelMenuIndex = 7;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 10)
        {
            GlobalSetting.g_iLevelMenuIndex = 5;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 11)
        {
            GlobalSetting.g_iLevelMenuIndex = 8;
        }
        else if(GlobalSetting.g_iLevelMenuIndex > 4)
        {
			GlobalSetting.g_iLevelMenuIndex -= 5;
		}
    }
    /// <summary>
    /// Down mirrors OnKeyAUp: bottom buttons 5–6 go to Back and 8–9 to Next, middle 7 goes to 2,
    /// Back goes to 0, Next goes to 3, and 0–4 step down by adding 5.
    /// </summary>
    public override void OnKeyADown()
    {
        if (GlobalSetting.g_iLevelMenuIndex == 5 || GlobalSetting.g_iLevelMenuIndex == 6)
        {
            GlobalSetting.g_iLevelMenuIndex = 10;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 8 || GlobalSetting.g_iLevelMenuIndex == 9)
        {
            GlobalSetting.g_iLevelMenuIndex = 11;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 7)
        {
            GlobalSetting.g_iLevelMenuIndex = 2;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 10)
        {
            GlobalSetting.g_iLevelMenuIndex = 0;
        }
        else if (GlobalSetting.g_iLevelMenuIndex == 11)
        {
            GlobalSetting.g_iLevelMenuIndex = 3;
        }
        else if (GlobalSetting.g_iLevelMenuIndex < 5)
        {
            GlobalSetting.g_iLevelMenuIndex += 5;
        }
    }

    /// <summary>
    /// Left steps within the current row and wraps: 0 goes to 4 and 5 goes to 9.
    /// </summary>
    public override void OnKeyALeft()
    {
        if (GlobalSetting.g_iLevelMenuIndex >= 0 && GlobalSetting.g_iLevelMenuIndex < 5)
        {
            GlobalSetting.g_iLevelMenuIndex--;
            if (GlobalSetting.g_iLevelMenuIndex < 0)
            {
                GlobalSetting.g_iLevelMenuIndex = 4;
            }
        }
        else if (GlobalSetting.g_iLevelMenuIndex >= 5 && GlobalSetting.g_iLevelMenuIndex < 10)
        {
            GlobalSetting.g_iLevelMenuIndex--;
            if (GlobalSetting.g_iLevelMenuIndex < 5)
            {
                GlobalSetting.g_iLevelMenuIndex = 9;
            }
        }
        else
        {
            // Back/Next row: from 10 the decrement gives 9, which wraps to 11; from 11 it gives
            // 10.
            GlobalSetting.g_iLevelMenuIndex--;
            if (GlobalSetting.g_iLevelMenuIndex <= 9)
            {
                GlobalSetting.g_iLevelMenuIndex = 11;
            }
        }

    }
    /// <summary>
    /// Right steps within the current row and wraps: 4 goes to 0, 9 goes to 5, and Next (11) goes
    /// to Back (10).
    /// </summary>
    public override void OnKeyARight()
    {
        if (GlobalSetting.g_iLevelMenuIndex >= 0 && GlobalSetting.g_iLevelMenuIndex < 5)
        {
            GlobalSetting.g_iLevelMenuIndex++;
            if (GlobalSetting.g_iLevelMenuIndex >= 5)
            {
                GlobalSetting.g_iLevelMenuIndex = 0;
            }
        }
        else if (GlobalSetting.g_iLevelMenuIndex >= 5 && GlobalSetting.g_iLevelMenuIndex < 10)
        {
            GlobalSetting.g_iLevelMenuIndex++;
            if (GlobalSetting.g_iLevelMenuIndex >= 10)
            {
                GlobalSetting.g_iLevelMenuIndex = 5;
            }
        }
        else
        {
            GlobalSetting.g_iLevelMenuIndex++;
            if (GlobalSetting.g_iLevelMenuIndex >= 12)
            {
                GlobalSetting.g_iLevelMenuIndex = 10;
            }
        }
    }
    public override void OnKeyEsc()
    {
    }
    /// <summary>
    /// Acts on the highlighted index and clears m_bIsSelection so LateUpdate does not select again.
    /// </summary>
    public override void OnKeySelect()
    {
        m_bIsSelection = false;
        if (GlobalSetting.g_iLevelMenuIndex == 10)
        {
            // From page 0, Back sets g_iWorkflowIndex to 2 and leaves the page at 0.
            GlobalSetting.g_iSetPage--;
            if (GlobalSetting.g_iSetPage < 0)
            {
                GlobalSetting.g_iWorkflowIndex = 2;
                GlobalSetting.g_iSetPage = 0;
            }
            GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
        }
        else if(GlobalSetting.g_iLevelMenuIndex == 11)
        {
            GlobalSetting.g_iSetPage++;
            // Next stops at page 2 and returns early, so no sound plays at the last page.
            if (GlobalSetting.g_iSetPage > 2)
            {
                GlobalSetting.g_iSetPage = 2;
                return;
            }
            GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
        }
        else
        {
            GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
            // Game-mode number: type 1 gives 1 and type 2 gives 3, plus one in mode 2. So 1/1→1,
            // 1/2→2, 2/1→3, 2/2→4. The same numbering keys the score records in ChangePage.
            int iByGetGameMode = 0;
            if (GlobalSetting.g_iGamePlayType == 1)
            {
                iByGetGameMode = 1;
            }
            else if (GlobalSetting.g_iGamePlayType == 2)
            {
                iByGetGameMode = 3;
            }
            if (GlobalSetting.g_iGamePlayMode == 2)
            {
                iByGetGameMode++;
            }

            // The limit stays 0 for any other mode number, and the check below then never starts a
            // level.
            int iLevelImitType = 0;
            switch (iByGetGameMode)
            {
                case 1:
                    iLevelImitType = GlobalSetting.g_LevelImitType1;
                    break;
                case 2:
                    iLevelImitType = GlobalSetting.g_LevelImitType2;
                    break;
                case 3:
                    iLevelImitType = GlobalSetting.g_LevelImitType3;
                    break;
                case 4:
                    iLevelImitType = GlobalSetting.g_LevelImitType4;
                    break;
                default:
                    break;
            }

            // Level number from page and button. For example, page 1 with index 3 gives 1*10+3+1 =
            // 14.
            GlobalSetting.g_GameLevel = GlobalSetting.g_iSetPage * 10 + GlobalSetting.g_iLevelMenuIndex + 1;
            // Starts play (workflow 4) only when the level is at or below the mode's limit. Locked
            // levels only play the sound.
            if (GlobalSetting.g_GameLevel <= iLevelImitType  && GlobalSetting.g_GameLevel >0 && iLevelImitType != 0)
            {
                GlobalSetting.g_iWorkflowIndex = 4;
            }


        }
    }

    /// <summary>
    /// Builds the button list once, then sets up up to ten buttons for page g_iNowPage. The flag
    /// also reloads the first icon's material, which OnGUI requests only on page changes.
    /// </summary>
    public void ChangePage(bool bUpdateMaterial)
    {
        if (m_ButtonList == null)
        {
            m_ButtonList = new List<ButtonEntry>();
            AddButton("Scene-SelectionLevel/LevelButton1");
            AddButton("Scene-SelectionLevel/LevelButton2");
            AddButton("Scene-SelectionLevel/LevelButton3");
            AddButton("Scene-SelectionLevel/LevelButton4");
            AddButton("Scene-SelectionLevel/LevelButton5");
            AddButton("Scene-SelectionLevel/LevelButton6");
            AddButton("Scene-SelectionLevel/LevelButton7");
            AddButton("Scene-SelectionLevel/LevelButton8");
            AddButton("Scene-SelectionLevel/LevelButton9");
            AddButton("Scene-SelectionLevel/LevelButton10");
        }
        // Negative page values are the "not yet shown" markers set by Start and StartWorkflow, so
        // only the list is built.
        if (GlobalSetting.g_iNowPage < 0)
        {
            return;
        }

        string szRecordKey;
        int iOffsetLevel = 10 * GlobalSetting.g_iNowPage;
        int iByGetGameMode = 0;

        if (GlobalSetting.g_iGamePlayType == 1)
        {
            iByGetGameMode = 1;
        }
        else if (GlobalSetting.g_iGamePlayType == 2)
        {
            iByGetGameMode = 3;
        }
        if (GlobalSetting.g_iGamePlayMode == 2)
        {
            iByGetGameMode++;
        }

        // Unlike OnKeySelect, the limit defaults to 5 here when the mode number has no case.
        int iLevelImitType = 5;
        switch (iByGetGameMode)
        {
            case 1:
                iLevelImitType = GlobalSetting.g_LevelImitType1;
                break;
            case 2:
                iLevelImitType = GlobalSetting.g_LevelImitType2;
                break;
            case 3:
                iLevelImitType = GlobalSetting.g_LevelImitType3;
                break;
            case 4:
                iLevelImitType = GlobalSetting.g_LevelImitType4;
                break;
            default:
                break;
        }

        // update level button icon and score icon and material
        string szLoadDirName = "UI/SelectionLevel/Materials";
        string szRealName;
        Material LoadMaterial = null;
        ButtonEntry[] aButtonArray = m_ButtonList.ToArray();
        for (int i = 0; i < aButtonArray.Length; i++)
        {
            // Page 2 holds levels 21–30: button i gets 20+i+1.
            aButtonArray[i].iLevelButtonIndex = iOffsetLevel + i + 1;

            // Scores are stored per mode and level, for example "Level Score 3 14", and default to
            // 0 when missing.
            szRecordKey = "Level Score " + iByGetGameMode + " " + aButtonArray[i].iLevelButtonIndex;
            aButtonArray[i].iScore = PlayerPrefs.GetInt(szRecordKey,0);

            // Levels above the limit are locked. They get the "b" material and show only the first
            // icon, which becomes the lock.
            if (iLevelImitType < aButtonArray[i].iLevelButtonIndex)
            {
                szRealName = "Level_b" + aButtonArray[i].iLevelButtonIndex;
                LoadMaterial = LoadResource(szRealName, szLoadDirName + "/b") as Material;
                aButtonArray[i].LevelButton.renderer.material = LoadMaterial;
                aButtonArray[i].bShoeStateIcon1 = true;
                aButtonArray[i].bShoeStateIcon2 = false;
                aButtonArray[i].bShoeStateIcon3 = false;
                // The icon material is reloaded only on a page change; per-frame calls reuse what
                // was last assigned.
                if (bUpdateMaterial)
                {
                    LoadMaterial = LoadResource("StateLock", szLoadDirName) as Material;
                    aButtonArray[i].StateIcon1.renderer.material = LoadMaterial;
                }
            }
            else
            {
                szRealName = "Level_r" + aButtonArray[i].iLevelButtonIndex;
                LoadMaterial = Resources.Load(szRealName) as Material;
                LoadMaterial = LoadResource(szRealName, szLoadDirName + "/r") as Material;
                
                aButtonArray[i].LevelButton.renderer.material = LoadMaterial;
                // One star is shown per point of score, up to three: a score of 2 shows the first
                // two.
                aButtonArray[i].bShoeStateIcon1 = (aButtonArray[i].iScore >= 1);
                aButtonArray[i].bShoeStateIcon2 = (aButtonArray[i].iScore >= 2);
                aButtonArray[i].bShoeStateIcon3 = (aButtonArray[i].iScore >= 3);
                if (bUpdateMaterial)
                {
                    LoadMaterial = LoadResource("StateStar", szLoadDirName) as Material;
                    aButtonArray[i].StateIcon1.renderer.material = LoadMaterial;
                }
            }
            // Visibility is applied on every call, so an icon that is missing on a button is
            // skipped through the null check in TransformActive.
            TransformActive(aButtonArray[i].StateIcon3, aButtonArray[i].bShoeStateIcon3);
            TransformActive(aButtonArray[i].StateIcon2, aButtonArray[i].bShoeStateIcon2);
            TransformActive(aButtonArray[i].StateIcon1, aButtonArray[i].bShoeStateIcon1);
        }
    }
    
	
	
}
