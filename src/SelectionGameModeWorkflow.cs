/*
 * Draws and drives the game-mode menu, whose three entries are held in
 * GlobalSetting.g_iGamePlayMode: 1 is SGMU_INFINITY, 2 is SGMU_TimeAttack and 3 is back. The up
 * and down keys move that value within 1 to 3 without wrapping. LateUpdate clamps it and plays a
 * cue on change, and OnGUI draws the localized buttons plus two bobbing markers beside the chosen
 * one. OnKeySelect turns the choice into a workflow index: 3 for either play mode and 1 for back.
 * The GUI buttons set the mode first and then call OnKeySelect.
 */
using UnityEngine;

public class SelectionGameModeWorkflow : WorkflowBase
{

    /// <summary>
    /// Localized textures are static and are reloaded by ChangeLanguage only when the language
    /// changes. The marker textures load lazily in OnGUI.
    /// </summary>
    static Texture2D m_SGMU_INFINITY_Texture = null;
    static Texture2D m_SGMU_TimeAttack_Texture = null;
    static Texture2D m_CU_Back_Texture = null;
    static Texture2D m_TargetP1Texture = null;
    static Texture2D m_TargetP2Texture = null;

    float m_fLastTime = 0.0f;
    float m_fTargetTime = 0.0f;
    int m_iLastMenuIndex = 0;

    /// <summary>
    /// While set, LateUpdate runs the selection on every frame.
    /// </summary>
    public static bool m_bIsSelection = false;

    // Create a new GUIStyle
    public GUIStyle m_mystyle = new GUIStyle();

    // Localization
    static string m_szShowLanguage = null;
    public override void ChangeLanguage()
    {
        // OnGUI calls this on every pass, so the early return keeps the three loads from
        // repeating.
        if (m_szShowLanguage == GlobalSetting.g_szLanguage)
            return;

        m_szShowLanguage = GlobalSetting.g_szLanguage;

        string szFile;
        string szPath = "UI/SelectionGameMode";
        szFile = "SGMU_INFINITY" + GlobalSetting.g_szLanguage;
        m_SGMU_INFINITY_Texture = LoadResource(szFile, szPath) as Texture2D;

        szFile = "SGMU_TimeAttack" + GlobalSetting.g_szLanguage;
        m_SGMU_TimeAttack_Texture = LoadResource(szFile, szPath) as Texture2D;


        // Back comes from the shared UI/Commons folder, so the path is switched before this load.
        szFile = "CU_Back" + GlobalSetting.g_szLanguage;
        szPath = "UI/Commons";
        m_CU_Back_Texture = LoadResource(szFile, szPath) as Texture2D;
    }

    public override void StartWorkflow()
    {
    }

    public void Start()
    {
        // Depends on PlatformManager.Awake having created the control, or SendCommand is called on
        // null.
        m_PlatformControl = PlatformManager.m_PlatformControl;
        m_PlatformControl.SendCommand("Scene:Menu");

        // A marker that makes the first ChangeLanguage reload, as long as g_szLanguage is not this
        // same string.
        m_szShowLanguage = "~";
        m_fTargetTime = 0;
        m_fLastTime = Time.realtimeSinceStartup;
        // Starts on mode 1 and sets m_iLastMenuIndex to match, so no cue plays on the first frame.
        GlobalSetting.g_iGamePlayMode = 1;
        m_iLastMenuIndex = GlobalSetting.g_iGamePlayMode;
        GlobalSetting.g_SelectionGameModeWorkflow = this;
    }



    /// <summary>
    /// 创建菜单
    /// </summary>
    public void OnGUI()
    {

        float fTime = Time.realtimeSinceStartup;
        // 10 phase units per real second feed the marker wobble, and the phase is pulled back by
        // 360 once it passes ±360.
        m_fTargetTime += (fTime - m_fLastTime) * 10.0f;
        if (m_fTargetTime < -360.0f)
            m_fTargetTime += 360.0f;
        if (m_fTargetTime > 360.0f)
            m_fTargetTime -= 360.0f;

        // Its y starts at 410, but the first button sets 460 and each later button adds 90 to
        // whatever y the previous one left. With all textures loaded, the buttons sit at 460, 550
        // and 640.
        Rect rt = new Rect();
        rt.width = 512;
        rt.height = 64;
        int x = (int)((GlobalSetting.g_fNativeHorizontalResolution - rt.width)/2);
        rt.x = x;
        rt.y = 410;


        // Scales drawing from native layout units to the real screen, assigning GUI.matrix only
        // when it differs.
        GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1));
        if (GUI.matrix != GlobalSetting.g_GUIMatrix)
            GUI.matrix = GlobalSetting.g_GUIMatrix;

        ChangeLanguage();
        if (m_SGMU_INFINITY_Texture != null)
        {
            rt.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            rt.y = 460;
            // A click sets the mode first, since OnKeySelect decides only from g_iGamePlayMode.
            if (GUI.Button(rt, m_SGMU_INFINITY_Texture, m_mystyle))
            {
                GlobalSetting.g_iGamePlayMode = 1;
                OnKeySelect();
            }
        }

        if (m_SGMU_TimeAttack_Texture != null)
        {
            rt.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            rt.y += 90;
            if (GUI.Button(rt, m_SGMU_TimeAttack_Texture, m_mystyle))
            {
                GlobalSetting.g_iGamePlayMode = 2;
                OnKeySelect();
            }
        }


        if (m_CU_Back_Texture != null)
        {
            rt.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            rt.y += 90;
            if (GUI.Button(rt, m_CU_Back_Texture, m_mystyle))
            {
                GlobalSetting.g_iGamePlayMode = 3;
                OnKeySelect();
            }
        }


        if (m_TargetP1Texture == null)
            m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;

        if (m_TargetP2Texture == null)
            m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;


        int rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
        int iHeight = 0;

        // Marker offset rx and row y for each mode. The heights match the button rows when all
        // three textures are present, and back uses a smaller offset (180) than the play modes
        // (250).
        switch (GlobalSetting.g_iGamePlayMode)
        {
            case 1:
                rx = 250;
                iHeight = 460;
                break;
            case 2:
                rx = 250;
                iHeight = 550;
                break;
            case 3:
                rx = 180;
                iHeight = 640;
                break;
        }

        // Adds up to ±10, so both markers move in and out together; 250 ranges from 240 to 260.
        rx += (int)(Mathf.Cos(m_fTargetTime) * 10);

        if (m_TargetP1Texture != null)
        {
            // The left marker sits rx to the left of the button's x, and the right one sits rx to
            // its right.
            rt.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - rx;
            rt.y = iHeight;
            rt.width = 512;
            rt.height = 64;
            GUI.DrawTexture(rt, m_TargetP1Texture, ScaleMode.ScaleToFit);
        }

        if (m_TargetP2Texture != null)
        {
            rt.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 + rx;
            rt.y = iHeight;
            rt.width = 512;
            rt.height = 64;
            GUI.DrawTexture(rt, m_TargetP2Texture, ScaleMode.ScaleToFit);
        }

        m_fLastTime = fTime;
    }

    public void LateUpdate()
    {
        // Clamps to 1..3 instead of wrapping, unlike the options screen.
        if (GlobalSetting.g_iGamePlayMode < 1)
            GlobalSetting.g_iGamePlayMode = 1;
        if (GlobalSetting.g_iGamePlayMode > 3)
            GlobalSetting.g_iGamePlayMode = 3;


        if (m_iLastMenuIndex != GlobalSetting.g_iGamePlayMode)
        {
            if (m_iLastMenuIndex >= 0)
                GlobalSetting.g_SoundManager.SoundPlay("bumper");
            m_iLastMenuIndex = GlobalSetting.g_iGamePlayMode;
        }

        if (m_bIsSelection)
            OnKeySelect();
    }



    ////KEY-OPERATION
    public override void OnKeyAUp()
    {
        // Up stops at 1 and down stops at 3. The clamps after each step also repair a value that
        // was already out of range.
        if (GlobalSetting.g_iGamePlayMode - 1 >= 1)
            GlobalSetting.g_iGamePlayMode--;

        if (GlobalSetting.g_iGamePlayMode < 1)
            GlobalSetting.g_iGamePlayMode = 1;

        if (GlobalSetting.g_iGamePlayMode > 3)
            GlobalSetting.g_iGamePlayMode = 3;
    }


    public override void OnKeyADown()
    {
        if (GlobalSetting.g_iGamePlayMode + 1 <= 3)
            GlobalSetting.g_iGamePlayMode++;

        if (GlobalSetting.g_iGamePlayMode < 1)
            GlobalSetting.g_iGamePlayMode = 1;

        if (GlobalSetting.g_iGamePlayMode > 3)
            GlobalSetting.g_iGamePlayMode = 3;
    }


    public override void OnKeyALeft()
    {}

    public override void OnKeyARight()
    {}


    public override void OnKeyEsc()
    {}


    public override void OnKeySelect()
    {
        GlobalSetting.g_SoundManager.SoundPlay("checkpoint");

        // Modes 1 and 2 both set workflow index 3; back (3) or any other value sets 1.
        if (GlobalSetting.g_iGamePlayMode <= 2 && GlobalSetting.g_iGamePlayMode >= 1)
            GlobalSetting.g_iWorkflowIndex = 3;
        else
            GlobalSetting.g_iWorkflowIndex = 1;
    }
}
