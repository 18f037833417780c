/*
 * Draws and drives the options screen, where music volume, sound volume and a resolution level are
 * changed by scrollbars or arrow keys, then reset to defaults or saved. All of it runs through the
 * shared index GlobalSetting.g_iOptionMenuIndex: 0, 1 and 2 are the three setting rows, 3 is OK
 * and 4 is DEFAULT. The key handlers move that index, LateUpdate wraps it and plays a cue when it
 * changes, and OnGUI draws a pair of bobbing markers beside the entry it names. OnKeySelect acts
 * only on the index, so the GUI buttons set the index first and then call OnKeySelect.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class OptionWorkflow : WorkflowBase
{
    //MENU
    static Texture2D m_OUResSettingTexture = null;
    static Texture2D m_OUResLowexture = null;
    static Texture2D m_OUResMediumTexture = null;
    static Texture2D m_OUResHighTexture = null;
    /// <summary>
    /// Localized textures are static, so every instance shares them. ChangeLanguage reloads them
    /// only when the language changes.
    /// </summary>
    static Texture2D m_OUOptionTexture = null;
    static Texture2D m_OUMusicSettingTexture = null;
    static Texture2D m_OUSoundSettingTexture = null;
    static Texture2D m_CU_DEFAULT_Texture = null;
    static Texture2D m_CU_OK_Texture = null;
    /// <summary>
    /// The separator line and the marker textures are not localized. OnGUI loads each one lazily
    /// while it is still null.
    /// </summary>
    static Texture2D m_CU_Line_Texture = null;

    //GAME TARGET
    static Texture2D m_TargetP1Texture = null;
    static Texture2D m_TargetP2Texture = null;

    //LANGUAGE, SHOWUP LANGUAGE
    static string    m_szShowLanguage = null;

    //SELECTION
    public static bool m_bIsSelection = false;

    // Create a new GUIStyle
    public GUIStyle m_mystyle = new GUIStyle();
    /// <summary>
    /// One rectangle is reused for every draw call in OnGUI. Each block overwrites only the fields
    /// it needs, so width and height carry over from the block before it.
    /// </summary>
    public static Rect m_DrawRect = new Rect();

    /// <summary>
    /// Real time of the previous OnGUI call, used to advance m_fTargetTime by the seconds that have
    /// passed.
    /// </summary>
    float    m_fLastTime = 0.0f;
    /// <summary>
    /// Phase fed to Mathf.Cos for the marker wobble. It grows by 10 per real second and is pulled
    /// back by 360 once it passes ±360.
    /// </summary>
    float    m_fTargetTime = 0.0f;
    /// <summary>
    /// Index seen at the last LateUpdate, compared with the global index to detect a change of
    /// selection.
    /// </summary>
    int      m_iLastMenuIndex = 0;
    /// <summary>
    /// Vertical offset subtracted from every row position. With its value at 0, the rows sit at
    /// their base positions.
    /// </summary>
    static int      m_iInterval = 0;

    public override void ChangeLanguage()
    {
        // OnGUI calls this on every pass, so this early return keeps the six resource loads from
        // repeating each frame.
        if (m_szShowLanguage == GlobalSetting.g_szLanguage)
            return;

        // The language is recorded before loading, so the next call returns early.
        m_szShowLanguage = GlobalSetting.g_szLanguage;

        string szFile;
        string szPath = "UI/Option";

        // Each file name is a base name with the language suffix appended, for example OU_Option
        // followed by g_szLanguage, loaded from UI/Option.
        szFile = "OU_Option" + GlobalSetting.g_szLanguage;
        m_OUOptionTexture = LoadResource(szFile, szPath) as Texture2D;

        szFile = "OU_MusicSetting" + GlobalSetting.g_szLanguage;
        m_OUMusicSettingTexture = LoadResource(szFile, szPath) as Texture2D;

        szFile = "OU_SoundSetting" + GlobalSetting.g_szLanguage;
        m_OUSoundSettingTexture = LoadResource(szFile, szPath) as Texture2D;

        szFile = "OU_Resolution" + GlobalSetting.g_szLanguage;
        m_OUResSettingTexture = LoadResource(szFile, szPath) as Texture2D;

        // The DEFAULT and OK button images come from the shared UI/Commons folder instead.
        szPath = "UI/Commons";
        szFile = "CU_DEFAULT" + GlobalSetting.g_szLanguage;
        m_CU_DEFAULT_Texture = LoadResource(szFile, szPath) as Texture2D;

        szFile = "CU_OK" + GlobalSetting.g_szLanguage;
        m_CU_OK_Texture = LoadResource(szFile, szPath) as Texture2D;

    }

    public override void StartWorkflow()
    {
    }

    public void Start()
    {
        // Takes the control created by PlatformManager.Awake. That must have run first, or the
        // SendCommand calls below are made on null.
        m_PlatformControl = PlatformManager.m_PlatformControl;
        m_PlatformControl.SendCommand("Scene:Menu");
        m_PlatformControl.SendCommand("CopyRight");
        m_PlatformControl.SendCommand("Version");

        // Registers this instance in GlobalSetting so other code can reach the options screen.
        GlobalSetting.g_OptionWorkflow = this;
        // A marker that makes the first ChangeLanguage reload all textures, as long as
        // g_szLanguage is not this same string.
        m_szShowLanguage = "~";
        m_fTargetTime = 0;
        m_fLastTime = Time.realtimeSinceStartup;
        // The cursor starts on the music row. Matching m_iLastMenuIndex to it keeps LateUpdate
        // from playing the change cue on the first frame.
        GlobalSetting.g_iOptionMenuIndex = 0;
        m_iLastMenuIndex = GlobalSetting.g_iOptionMenuIndex;
    }


    public void OnGUI()
    {
        Debug.Log("GlobalSetting.g_fResValue:" + GlobalSetting.g_fResValue);

        // Elapsed real time times 10 drives the wobble; for example, 0.1 s between calls adds 1.0
        // to the phase. Because realtimeSinceStartup is used, Time.timeScale does not affect the
        // animation.
        float fTime = Time.realtimeSinceStartup;
        m_fTargetTime += (fTime - m_fLastTime) * 10.0f;
        if (m_fTargetTime < -360.0f)
            m_fTargetTime += 360.0f;
        if (m_fTargetTime > 360.0f)
            m_fTargetTime -= 360.0f;

        if (m_TargetP1Texture == null)
            m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;

        if (m_TargetP2Texture == null)
            m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;
        if (m_CU_Line_Texture == null)
            m_CU_Line_Texture = LoadResource("OU_Line", "UI/Option") as Texture2D;



        m_DrawRect.width = 512;
        m_DrawRect.height = 64;
        int x = (int)((GlobalSetting.g_fNativeHorizontalResolution - m_DrawRect.width)/2);
        m_DrawRect.x = x;
        m_DrawRect.y = 410;


        // Scales all GUI drawing from native layout units to the real screen, so every position
        // below is in native units; a screen twice the native width doubles every x. GUI.matrix is
        // assigned only when it differs.
        GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1));
        if (GUI.matrix != GlobalSetting.g_GUIMatrix)
            GUI.matrix = GlobalSetting.g_GUIMatrix;


        // Called on every pass, but it returns at once unless the language has changed.
        ChangeLanguage();
        if (m_CU_Line_Texture != null)
        {
            // Three full-width separator lines at y 270, 410 and 550 (with m_iInterval at 0). The
            // row markers in the switch below use these same y values.
            m_DrawRect.width = 1024;
            m_DrawRect.height = 64;
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - m_DrawRect.width) / 2;
            m_DrawRect.y = 370 - m_iInterval - 100;
            GUI.DrawTexture(m_DrawRect, m_CU_Line_Texture, ScaleMode.StretchToFill, true, 10.0f);

            m_DrawRect.y = 560 - m_iInterval - 150;
            GUI.DrawTexture(m_DrawRect, m_CU_Line_Texture, ScaleMode.StretchToFill, true, 10.0f);

            m_DrawRect.y = 750 - m_iInterval - 200;
            GUI.DrawTexture(m_DrawRect, m_CU_Line_Texture, ScaleMode.StretchToFill, true, 10.0f);
        }
        //MUSICSCROLL
        m_DrawRect.width = 650;
        m_DrawRect.height = 30;
        m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - m_DrawRect.width) / 2;
        // Each scrollbar reads the live value, lets the user drag it between 0 and 1 with a 0.05
        // thumb, and writes the result straight back on every GUI pass. Mouse edits are therefore
        // stored without going through OnKeySelect.
        float iVal = GlobalSetting.g_SoundManager.m_fMusicVolume;
        // The music bar sits at y 300, the sound bar at 440 and the resolution bar at 580, each
        // just below its label.
        m_DrawRect.y = 400 - m_iInterval - 100;
        iVal = GUI.HorizontalScrollbar(m_DrawRect, iVal, 0.05f, 0.0f, 1.0f);
        GlobalSetting.g_SoundManager.m_fMusicVolume = iVal;

        //SOUNDSCROLL
        iVal = GlobalSetting.g_SoundManager.m_fSoundVolume;
        m_DrawRect.y = 590 - m_iInterval - 150;
        iVal = GUI.HorizontalScrollbar(m_DrawRect, iVal, 0.05f, 0.0f, 1.0f);
        GlobalSetting.g_SoundManager.m_fSoundVolume = iVal;

        //RESOLUTIONSCROLL
        iVal = GlobalSetting.g_fResValue;
        // This bar writes g_fResValue but does not call SetResolutionLevel. The arrow keys and
        // DEFAULT call it.
        m_DrawRect.y = 780 - m_iInterval - 200;
        iVal = GUI.HorizontalScrollbar(m_DrawRect, iVal, 0.05f, 0.0f, 1.0f);
        GlobalSetting.g_fResValue = iVal;



        if (m_OUOptionTexture != null)
        {
            m_DrawRect.width = 512;
            m_DrawRect.height = 128;
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y = 30;
            GUI.DrawTexture(m_DrawRect, m_OUOptionTexture, ScaleMode.StretchToFill, true, 10.0f);
        }


        if (m_OUMusicSettingTexture != null)
        {
            // The 512 by 64 size set here is reused by the next two labels and both buttons, which
            // set only x and y. Without this texture, they would keep the scrollbars' 650 by 30.
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y = 300 - m_iInterval - 100;
            GUI.DrawTexture(m_DrawRect, m_OUMusicSettingTexture, ScaleMode.StretchToFill, true, 10.0f);
        }

        if (m_OUSoundSettingTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y = 490 - m_iInterval - 150;
            GUI.DrawTexture(m_DrawRect, m_OUSoundSettingTexture, ScaleMode.StretchToFill, true, 10.0f);
        }

        if (m_OUResSettingTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y = 580 - m_iInterval - 100;
            GUI.DrawTexture(m_DrawRect, m_OUResSettingTexture, ScaleMode.StretchToFill, true, 10.0f);
        }

        if (m_CU_DEFAULT_Texture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - 220;
            m_DrawRect.y = 675;
            // A click sets the index to the DEFAULT entry before calling OnKeySelect, because
            // OnKeySelect chooses its action from the index, not from which button was pressed.
            if (GUI.Button(m_DrawRect, m_CU_DEFAULT_Texture, m_mystyle))
            {
                GlobalSetting.g_iOptionMenuIndex = 4;
                OnKeySelect();
            }
        }

        if (m_CU_OK_Texture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 + 280;
            m_DrawRect.y = 675;
            if (GUI.Button(m_DrawRect, m_CU_OK_Texture, m_mystyle))
            {
                // The same applies for OK: index 3 first, then the shared handler.
                GlobalSetting.g_iOptionMenuIndex = 3;
                OnKeySelect();
            }
        }

        int iWidth = 0;
        int iHeight = 0;

        // Picks the marker centre x (rx), the half-gap (iWidth) and the row y for the current
        // index. An index outside 0 to 4 leaves iWidth and iHeight at 0.
        int rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
        switch (GlobalSetting.g_iOptionMenuIndex)
        {
            case 0:
                rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
                iWidth = 500;
                iHeight = 370 - m_iInterval - 100;
                break;
            case 1:
                rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
                iWidth = 500;
                iHeight = 560 - m_iInterval - 150;
                break;
            case 2:
                rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2);
                iWidth = 500;
                iHeight = 750 - m_iInterval - 200;
                break;

            //target to default
            case 4:
                rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - 220);
                iWidth = 250;
                iHeight = 675;
                break;
            //target to ok
            case 3:
                rx = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 + 280);
                iWidth = 180;
                iHeight = 675;
                break;
        }


        // Cos swings between -1 and 1, so the half-gap moves by up to 10 units; 500 on a setting
        // row ranges from 490 to 510, and both markers move in and out together.
        iWidth += (int)(Mathf.Cos(m_fTargetTime) * 10);

        if (m_TargetP1Texture != null)
        {
            // The left marker sits iWidth to the left of rx and the right one iWidth to its right,
            // bracketing the selected entry.
            m_DrawRect.x = (rx - iWidth);
            m_DrawRect.y = iHeight;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP1Texture, ScaleMode.ScaleToFit);
        }

        if (m_TargetP2Texture != null)
        {
            m_DrawRect.x = (rx + iWidth);
            m_DrawRect.y = iHeight;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP2Texture, ScaleMode.ScaleToFit);
        }
        
        // Stored last, so the next call measures only the time since this one.
        m_fLastTime = fTime;
    }


    public void LateUpdate()
    {
        // Wraps the index into 0 to 4: anything below 0 becomes 4, and anything above 4 becomes 0.
        if (GlobalSetting.g_iOptionMenuIndex < 0)
            GlobalSetting.g_iOptionMenuIndex = 4;
        if (GlobalSetting.g_iOptionMenuIndex > 4)
            GlobalSetting.g_iOptionMenuIndex = 0;

        // Plays the bumper cue once per change of selection, whichever handler or button caused
        // it.
        if (m_iLastMenuIndex != GlobalSetting.g_iOptionMenuIndex)
        {
            if (m_iLastMenuIndex >= 0)
                GlobalSetting.g_SoundManager.SoundPlay("bumper");
            m_iLastMenuIndex = GlobalSetting.g_iOptionMenuIndex;
        }

        // While the static flag is set, the selection action runs on every frame.
        if (m_bIsSelection)
            OnKeySelect();
    }

    //KEY-OPERATION
    public override void OnKeyAUp()
    {
        // From DEFAULT (4), up steps twice and lands on 2. From OK (3) it goes to 2, and from 0
        // the result -1 wraps to 3, so up cycles 3, 2, 1, 0, 3.
        if (GlobalSetting.g_iOptionMenuIndex == 4)
            GlobalSetting.g_iOptionMenuIndex--;

        GlobalSetting.g_iOptionMenuIndex--;

        if (GlobalSetting.g_iOptionMenuIndex > 3)
            GlobalSetting.g_iOptionMenuIndex = 0;

        if (GlobalSetting.g_iOptionMenuIndex < 0)
            GlobalSetting.g_iOptionMenuIndex = 3;
    }

    public override void OnKeyADown()
    {
        // Down cycles 0, 1, 2, 3, 0. From 3 or 4 the result exceeds 3 and returns to 0, so DEFAULT
        // is reached only with left, right or its button.
        GlobalSetting.g_iOptionMenuIndex++;

        if (GlobalSetting.g_iOptionMenuIndex > 3)
            GlobalSetting.g_iOptionMenuIndex = 0;

        if (GlobalSetting.g_iOptionMenuIndex < 0)
            GlobalSetting.g_iOptionMenuIndex = 3;
    }

    public override void OnKeyALeft()
    {
        // On the button row, left toggles between OK and DEFAULT: 4 becomes 3, and 3 becomes 2,
        // which the check below turns into 4.
        if (GlobalSetting.g_iOptionMenuIndex >= 3)
        {
            GlobalSetting.g_iOptionMenuIndex--;
            if (GlobalSetting.g_iOptionMenuIndex > 4)
                GlobalSetting.g_iOptionMenuIndex = 3;

            if (GlobalSetting.g_iOptionMenuIndex < 3)
                GlobalSetting.g_iOptionMenuIndex = 4;
        }

        else if (GlobalSetting.g_iOptionMenuIndex == 0)
        {
            // Music volume steps by 0.1 and is clamped to 0..1; for example, 0.05 minus 0.1 gives
            // -0.05, which becomes 0.
            GlobalSetting.g_SoundManager.m_fMusicVolume -= 0.1f;
            if (GlobalSetting.g_SoundManager.m_fMusicVolume > 1.0f)
                GlobalSetting.g_SoundManager.m_fMusicVolume = 1.0f;
            if (GlobalSetting.g_SoundManager.m_fMusicVolume < 0.0f)
                GlobalSetting.g_SoundManager.m_fMusicVolume = 0.0f;
        }
        else if (GlobalSetting.g_iOptionMenuIndex == 1)
        {
            GlobalSetting.g_SoundManager.m_fSoundVolume -= 0.1f;
            if (GlobalSetting.g_SoundManager.m_fSoundVolume > 1.0f)
                GlobalSetting.g_SoundManager.m_fSoundVolume = 1.0f;
            if (GlobalSetting.g_SoundManager.m_fSoundVolume < 0.0f)
                GlobalSetting.g_SoundManager.m_fSoundVolume = 0.0f;

            // The sound row plays the bumper cue after each step; the music row does not.
            GlobalSetting.g_SoundManager.SoundPlay("bumper");
        }
        else if (GlobalSetting.g_iOptionMenuIndex == 2)
        {
            // Resolution moves in steps of 0.5 and snaps near 0, 0.5 and 1. From 1.0 the result is
            // 0.5. From 0.5 the result is 0, kept by the last check. From 0 the result -0.5 is
            // also set to 0.
            GlobalSetting.g_fResValue -= 0.5f;
            if (GlobalSetting.g_fResValue >= 0.95f)
                GlobalSetting.g_fResValue = 1.0f;
            if (GlobalSetting.g_fResValue >= 0.45f && GlobalSetting.g_fResValue <= 0.55f)
                GlobalSetting.g_fResValue = 0.5f;
            if (GlobalSetting.g_fResValue <= 0.05f)
                GlobalSetting.g_fResValue = 0.0f;
            GlobalSetting.g_SoundManager.SoundPlay("bumper");
            // Applies the level right away, after the value has been snapped.
            GlobalSetting.SetResolutionLevel();
        }
    }
    public override void OnKeyARight()
    {
        if (GlobalSetting.g_iOptionMenuIndex >= 3)
        {
            // Right toggles the same pair: 3 becomes 4, and 4 becomes 5, which wraps back to 3.
            GlobalSetting.g_iOptionMenuIndex++;
            if (GlobalSetting.g_iOptionMenuIndex > 4)
                GlobalSetting.g_iOptionMenuIndex = 3;

            if (GlobalSetting.g_iOptionMenuIndex < 3)
                GlobalSetting.g_iOptionMenuIndex = 4;
        }

        else if (GlobalSetting.g_iOptionMenuIndex == 0)
        {
            GlobalSetting.g_SoundManager.m_fMusicVolume += 0.1f;
            if (GlobalSetting.g_SoundManager.m_fMusicVolume > 1.0f)
                GlobalSetting.g_SoundManager.m_fMusicVolume = 1.0f;
            if (GlobalSetting.g_SoundManager.m_fMusicVolume < 0.0f)
                GlobalSetting.g_SoundManager.m_fMusicVolume = 0.0f;
        }
        else if (GlobalSetting.g_iOptionMenuIndex == 1)
        {
            GlobalSetting.g_SoundManager.m_fSoundVolume += 0.1f;
            if (GlobalSetting.g_SoundManager.m_fSoundVolume > 1.0f)
                GlobalSetting.g_SoundManager.m_fSoundVolume = 1.0f;
            if (GlobalSetting.g_SoundManager.m_fSoundVolume < 0.0f)
                GlobalSetting.g_SoundManager.m_fSoundVolume = 0.0f;

            GlobalSetting.g_SoundManager.SoundPlay("bumper");
        }
        else if (GlobalSetting.g_iOptionMenuIndex == 2)
        {
            // From 0 this gives 0.5 and from 0.5 it gives 1.0. From 1.0, the result 1.5 is caught
            // by the first check and set to 1.0. A scrollbar value such as 0.3 becomes 0.8 and is
            // not snapped.
            GlobalSetting.g_fResValue += 0.5f;
            if (GlobalSetting.g_fResValue >= 0.95f)
                GlobalSetting.g_fResValue = 1.0f;
            if (GlobalSetting.g_fResValue >= 0.45f && GlobalSetting.g_fResValue <= 0.55f)
                GlobalSetting.g_fResValue = 0.5f;
            if (GlobalSetting.g_fResValue <= 0.05f)
                GlobalSetting.g_fResValue = 0.0f;

            GlobalSetting.g_SoundManager.SoundPlay("bumper");
            GlobalSetting.SetResolutionLevel();
        }

    }

    public override void OnKeyEsc()
    {
        //DO NOTHING
    }


    public override void OnKeySelect()
    {
        // Only the two button entries act; selecting a setting row (0 to 2) does nothing.
        switch (GlobalSetting.g_iOptionMenuIndex)
        {
            //DEFAULT
            case 4:
                
                // DEFAULT resets both volumes and the resolution level to 0.5 and applies the
                // resolution at once, but saves nothing. Values are stored only through OK.
                GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
                GlobalSetting.g_SoundManager.m_fMusicVolume = 0.5f;
                GlobalSetting.g_SoundManager.m_fSoundVolume = 0.5f;
                GlobalSetting.g_fResValue = 0.5f;
                GlobalSetting.SetResolutionLevel();
                break;
            //OK
            case 3:
                // OK plays the confirm cue and saves the sound configuration and the resolution
                // level. Only then does it set g_iWorkflowIndex to 0.
                GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
                GlobalSetting.g_SoundManager.SaveConfig();
                GlobalSetting.SaveResolutionLevel();
                GlobalSetting.g_iWorkflowIndex = 0;
                break;
        }


    }
}
