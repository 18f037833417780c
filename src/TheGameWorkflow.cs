/*
 * Runs the in-game phase of a Unity ball-and-platform game. A coroutine started in OnEnable calls
 * Init once and then MyUpdate every frame, while Unity's OnGUI draws the screen for the current
 * state. Both dispatch on the shared GlobalSetting.g_GameState, which goes WAIT → START_GAME →
 * PLAY_GAME; PAUSE_GAME is toggled by GamePause, and ACHIEVEMENT is reached by a timeout or by
 * Success. During play it counts down timed hazard effects kept as flags and timers in
 * GlobalSetting, and it tilts or shakes the platform, plays an alarm, spawns meteors and dims the
 * lights. Success scores the level and unlocks the next one through PlayerPrefs, and the key
 * handlers move menu indices and let OnKeySelect choose the next workflow index.
 */
using UnityEngine;
using System.Collections;

public class TheGameWorkflow : WorkflowBase
{
    /// <summary>
    /// Hides the base class's WorkState. Init runs once, then Process runs MyUpdate every frame
    /// through the MyEnable coroutine.
    /// </summary>
    new enum WorkState
    {
        WorkState_Init,
        WorkState_Process,
    };

    //----外型Texture----
    Texture2D m_ScreenBackTexture = null;

    //選單和模式名稱
    static string m_szShowLanguage;
    /// <summary>
    /// Localized menu and mode-name textures that ChangeLanguage reloads. They are static, so they
    /// stay cached across instances and are shared by every instance of this workflow.
    /// </summary>
    static Texture2D m_PauseTexture = null;
    static Texture2D m_RetryTexture = null;
    static Texture2D m_BackTexture = null;
    static Texture2D m_QuitTexture = null;
    static Texture2D m_NextTexture = null;
    static Texture2D m_MenuTexture = null;
    static Texture2D m_FullVersionTexture = null;
    static Texture2D m_BalanceTexture = null;
    static Texture2D m_GemTexture = null;
    static Texture2D m_InfinityTexture = null;
    static Texture2D m_TimeAttackTexture = null;
    //時間數字
    static Texture2D m_TimeTexture = null;
    /// <summary>
    /// m_TimeTexture and m_BestTimeTexture depend on the language and are reloaded by
    /// ChangeLanguage. The colon and dash glyphs below do not depend on the language and are loaded
    /// once in OnGUI for DrawNumber's types 3 and 4.
    /// </summary>
    static Texture2D m_BestTimeTexture = null;
    static Texture2D m_TimeColoTexture = null;	//:
    static Texture2D m_NumberLineTexture = null;	//-
    //遊戲選單記號
    static Texture2D m_TargetP1Texture = null;
    /// <summary>
    /// Pointer markers that the pause and achievement screens draw on either side of the selected
    /// menu item. Both are loaded once from UI/Commons in OnGUI.
    /// </summary>
    static Texture2D m_TargetP2Texture = null;
    //遊戲提示訊息
    static Texture2D m_TipTexture1;
    /// <summary>
    /// Tip images that WaitGUI loads on demand, only for the levels that show them. They are cached
    /// in static fields after the first load.
    /// </summary>
    static Texture2D m_TipTexture2;
    static Texture2D m_TipTexture3;
    static Texture2D m_TipTexture4;
    static Texture2D m_TipTexture5;
    static Texture2D m_TipTexture6;
    static Texture2D m_TipTexture7;
    static Texture2D m_TipTexture8;
    static Texture2D m_TipTexture9;
    //道具盒
    static Texture2D m_ItemBoxTexture1 = null;
    /// <summary>
    /// Effect icons loaded lazily by PlayGameGUI. Box 1 pairs with platform control, 2 with
    /// earthquake, 3 with surround, 4 with night, 5 with meteorite shower and 6 with power failure.
    /// Box 2 loads itembox_03 and box 3 loads itembox_02, so the numbers in the file names do not
    /// match the field numbers.
    /// </summary>
    static Texture2D m_ItemBoxTexture2 = null;
    static Texture2D m_ItemBoxTexture3 = null;
    static Texture2D m_ItemBoxTexture4 = null;
    static Texture2D m_ItemBoxTexture5 = null;
    static Texture2D m_ItemBoxTexture6 = null;

    //----效果顯示時間----
    static float m_fShowItemBox1 = 0f;
    /// <summary>
    /// Seconds since each effect icon appeared, counted up to 1. While the value is below 1,
    /// PlayGameGUI draws a growing-to-shrinking fading copy over the icon. It is reset to 0
    /// whenever the effect is inactive, so the intro plays again the next time the effect starts.
    /// </summary>
    static float m_fShowItemBox2 = 0f;
    static float m_fShowItemBox3 = 0f;
    static float m_fShowItemBox4 = 0f;
    static float m_fShowItemBox5 = 0f;
    static float m_fShowItemBox6 = 0f;

    //----《暫停選單Start----
    public static bool m_bIsGamePause = false;
    /// <summary>
    /// m_bIsGamePause is flipped only by GamePause and cleared by GameStartUpdate.
    /// m_bIsShowFullVersion is cleared at the start of Success and set there only in demo mode once
    /// the limit is 5 or more.
    /// </summary>
    public static bool m_bIsShowFullVersion = false;
    //----《暫停選單STOP----

    //----《成就畫面Start----
    public static bool m_bIsAchievement = false;
    /// <summary>
    /// Highest index that left and right keys can reach in the achievement menu, where the index
    /// wraps between 0 and this value. AchievementGUI sets it to 1 when the third slot cannot be
    /// chosen and to 2 when a Next button is offered.
    /// </summary>
    public static int m_iAchievementMenuSize = 2;
    //----《成就畫面STOP----

    //----《等待畫面Start----
    string m_szReadPath;
    string m_szMapName;
    //----《等待畫面Stop----

    //遊戲級數限制
    public static int m_iLevelImit;
    /// <summary>
    /// m_iLevelImit is the highest unlocked level for the current type and mode. MyUpdate refreshes
    /// it every frame from the matching GlobalSetting pair and clamps it to m_iMaxLevelImit.
    /// Success raises it when it unlocks a level.
    /// </summary>
    public static int m_iMaxLevelImit = 5;

    //平台狀態
    float m_fWaitTime = 0f;
    /// <summary>
    /// m_fLastTime holds the real time of the previous MyUpdate. m_fTargetTime is a phase that
    /// advances by 10 per real second and drives the pointer wobble. It uses real time, so the
    /// wobble keeps moving while the pause screen slows Time.timeScale almost to zero.
    /// </summary>
    float m_fLastTime;
    float m_fTargetTime;

    //設備狀態
    public static bool m_bIsNowPlatformControl = false;
    /// <summary>
    /// Values of the GlobalSetting effect flags as of the previous frame. Only the night mirror
    /// acts on a change, by playing the light sounds. WaitUpdate, AchievementUpdate and OnKeySelect
    /// clear all six together with the global flags.
    /// </summary>
    public static bool m_bIsNowEarthquake = false;
    public static bool m_bIsNowSurround = false;
    public static bool m_bIsNowNight = false;
    public static bool m_bIsNowMeteoriteShower = false;
    public static bool m_bIsNowPowerFailure = false;

    //場景亮度
    public Transform m_DirectionalLight1 = null;
    /// <summary>
    /// Scene lights that PlayGameGUI looks up by hierarchy path when they are not assigned in the
    /// inspector. They are switched off during night or power failure and switched on otherwise;
    /// each is skipped if it is still null.
    /// </summary>
    public Transform m_DirectionalLight2 = null;
    public Transform m_DirectionalLight3 = null;
    //物件
    public static AudioSource m_AlarmAudioPlayObj = null;

    /// <summary>
    /// Style passed to every GUI.Button in this class, so the buttons are drawn with this style
    /// instead of the default skin.
    /// </summary>
    public GUIStyle m_mystyle = new GUIStyle();
    /// <summary>
    /// Scratch rectangle shared by all drawing code. Some layouts rely on the y left by the
    /// previous draw: the pause buttons add 84 each, and second tips add 270. Reordering draws
    /// changes positions.
    /// </summary>
    Rect m_DrawRect = new Rect(0, 0, 0, 0);
    Rect m_DrawTempRect = new Rect(0, 0, 0, 0);

    /// <summary>
    /// m_vTemp is a scratch vector reused for meteor spawn points and for the platform's rotation
    /// and position. m_UIColor is a scratch colour reused for GUI.color and the night or
    /// power-failure ambient light.
    /// </summary>
    Vector3 m_vTemp = new Vector3(0, 0, 0);
    Color m_UIColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Ambient colour restored when neither night nor power failure is active, and again whenever
    /// OnKeySelect handles the pause or achievement menu.
    /// </summary>
    Color m_AmbientLight = new Color(0.2f, 0.2f, 0.2f, 0.5f);

    /// <summary>
    /// Countdown to the next meteor. It is set to 1 second after each spawn, and because it starts
    /// at 0 the first meteor of a shower falls on the first frame.
    /// </summary>
    static float m_fMeteoriteShowerTime = 0f;
    public Transform m_PlatformBase = null;
    public Transform m_WallGroup = null;

    /// <summary>
    /// Platform smoothing state. "Now" is the value applied in the current PlatformUpdate and
    /// "Last" is the value recorded at its end; the Now values are public so other code can read
    /// the current tilt and offset.
    /// </summary>
    static float m_fLastPlatformAngleX, m_fLastPlatformAngleY;
    public static float m_fNowPlatformAngleX = 0, m_fNowPlatformAngleY = 0;
    static float m_fLastPlatformPositionX, m_fLastPlatformPositionY;
    public static float m_fNowPlatformPositionX = 0, m_fNowPlatformPositionY = 0;

    /// <summary>
    /// Current step of the MyEnable loop. OnEnable sets it to Init, and Init moves it to Process.
    /// </summary>
    WorkState state1;
    /// <summary>
    /// Scratch vector that ResetPlatform and ResetPlatform2 use to rebuild each wall's rotation.
    /// </summary>
    Vector3 vRotTemp = Vector3.zero;
    
    /// <summary>
    /// Called from every OnGUI pass. The early return below means textures are reloaded only when
    /// GlobalSetting.g_szLanguage differs from the language loaded last. Each name is a prefix plus
    /// the language code, for example "PauseTex" plus the code under UI/TheGame. A missing resource
    /// becomes null through "as", and the drawing code skips null textures.
    /// </summary>
    public override void ChangeLanguage()
    {
        if (m_szShowLanguage == GlobalSetting.g_szLanguage)
        {
            return;
        }

        m_szShowLanguage = GlobalSetting.g_szLanguage;

        //----選單和模式名稱----
        string szPath, szName;

        // szPath changes between groups while the names after it reuse the current path. A name
        // added to a group must sit after that group's path assignment.
        szPath = "UI/TheGame";
        szName = "PauseTex" + GlobalSetting.g_szLanguage;
        m_PauseTexture = LoadResource(szName, szPath) as Texture2D;

        szPath = "UI/Commons";
        szName = "CU_RETRY" + GlobalSetting.g_szLanguage;
        m_RetryTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "CU_QUIT" + GlobalSetting.g_szLanguage;
        m_QuitTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "CU_Back" + GlobalSetting.g_szLanguage;
        m_BackTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "CU_NEXT" + GlobalSetting.g_szLanguage;
        m_NextTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "CU_MENU" + GlobalSetting.g_szLanguage;
        m_MenuTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "CU_FULLVERSION" + GlobalSetting.g_szLanguage;
        m_FullVersionTexture = LoadResource(szName, szPath) as Texture2D;

        szPath = "UI/SelectionGameType";
        szName = "SGTU_Balance" + GlobalSetting.g_szLanguage;
        m_BalanceTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "SGTU_GEM" + GlobalSetting.g_szLanguage;
        m_GemTexture = LoadResource(szName, szPath) as Texture2D;

        szPath = "UI/SelectionGameMode";
        szName = "SGMU_INFINITY" + GlobalSetting.g_szLanguage;
        m_InfinityTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "SGMU_TimeAttack" + GlobalSetting.g_szLanguage;
        m_TimeAttackTexture = LoadResource(szName, szPath) as Texture2D;

        szPath = "UI/TheGame";
        szName = "TimeTex" + GlobalSetting.g_szLanguage;
        m_TimeTexture = LoadResource(szName, szPath) as Texture2D;

        szName = "BestTimeTex" + GlobalSetting.g_szLanguage;
        m_BestTimeTexture = LoadResource(szName, szPath) as Texture2D;
    }

    //
    // Mono Functions
    //
    void OnEnable()
    {
        // Each enable starts again from Init and starts a fresh MyEnable coroutine.
        state1 = WorkState.WorkState_Init;
        StartCoroutine(MyEnable());
    }

    /// <summary>
    /// Does one step per frame through "yield return 0". The first pass runs Init, which switches
    /// state1 to Process, so MyUpdate runs from the following frame on. The loop runs until the
    /// coroutine is stopped.
    /// </summary>
    IEnumerator MyEnable()
    {
        while (true)
        {
            switch (state1)
            {
                case WorkState.WorkState_Init:
                    Init();
                    break;
                case WorkState.WorkState_Process:
                    MyUpdate();
                    break;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Puts the game back at the start of a level. It resets the ball, clears all bullets, returns
    /// to WAIT with a zero wait timer and normal time scale, and calls ResetPlatform2, which also
    /// runs CombineChildren.MyCombine on the walls.
    /// </summary>
    public override void StartWorkflow()
    {
        // GlobalSetting.g_BallControl and g_BulletManager must be set before this runs, because
        // they are used here without a null check.
        GlobalSetting.g_BallControl.ResetBall();
        GlobalSetting.g_BulletManager.ClearAllBullet();

        GlobalSetting.g_GameState = GameState.WAIT;
        m_fWaitTime = 0f;
        Time.timeScale = 1f;
        ResetPlatform2();
    }

    public void Init()
    {
        // Takes the platform controller from PlatformManager and tells it the scene has started;
        // GamePause, GameStartUpdate and Success send their commands through the same object. It
        // must exist when Init runs.
        m_PlatformControl = PlatformManager.m_PlatformControl;
        m_PlatformControl.SendCommand("Scene:Start");

        //----語音模式和語言影象顯示----
        m_szShowLanguage = "~";
        //遊戲狀態
        GlobalSetting.g_GameState = GameState.WAIT;

        // Registers this instance in GlobalSetting.g_TheGameWorkflow so other code can reach it.
        GlobalSetting.g_TheGameWorkflow = this;

        //平台狀態
        m_fWaitTime = 0f;
		m_fTargetTime = 0.0f;
		// Seeds m_fLastTime with the current real time, so the first delta in MyUpdate is about
		// one frame rather than the whole time since startup.
		m_fLastTime = Time.realtimeSinceStartup;

        // Switches the coroutine to Process, so the next frame calls MyUpdate instead of Init
        // again.
        state1 = WorkState.WorkState_Process;
    }

    public void OnGUI()
    {
        // Builds a scale matrix that maps the native layout resolution onto the real screen. For
        // example, a 1920×1080 layout on a 1280×720 screen gets a scale of about 0.667 on both
        // axes. All rectangles in this class are written in native coordinates.
        GlobalSetting.g_GUIMatrix =
            Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
                new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1f));
        // The matrix is assigned only when it differs from GUI.matrix.
        if (GUI.matrix != GlobalSetting.g_GUIMatrix) //Matrix4x4為結構不可為Null
        {
            GUI.matrix = GlobalSetting.g_GUIMatrix;
        }

        // Runs on every OnGUI pass, so a language change shows up on the next draw.
        ChangeLanguage();

        // A 1×1 white pixel that GUI.DrawTexture stretches over the whole screen. The pause and
        // achievement screens tint it through GUI.color alpha to make a half-transparent backdrop.
        if (m_ScreenBackTexture == null)
        {
            m_ScreenBackTexture = new Texture2D(1, 1);
            m_ScreenBackTexture.SetPixel(0, 0, new Color(1f, 1f, 1f, 1f));
            m_ScreenBackTexture.Apply();
        }

        // These language-independent textures load once and then stay cached in static fields.
        if (m_TargetP1Texture == null)
        {
            m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;
        }

        if (m_TargetP2Texture == null)
        {
            m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;
        }

        if (m_TimeColoTexture == null)
        {
            m_TimeColoTexture = LoadResource("y_colo", "UI/Number") as Texture2D;
        }

        if (m_NumberLineTexture == null)
        {
            m_NumberLineTexture = LoadResource("line", "UI/Number") as Texture2D;
        }

        // Dispatches on the same state as MyUpdate. START_GAME draws nothing, because
        // GameStartUpdate moves straight to PLAY_GAME during its update.
        switch (GlobalSetting.g_GameState)
        {
            case GameState.WAIT:
                WaitGUI();
                break;
            case GameState.START_GAME:
                break;
            case GameState.PAUSE_GAME:
                GamePauseGUI();
                break;
            case GameState.PLAY_GAME:
                PlayGameGUI();
                break;
            case GameState.ACHIEVEMENT:
                AchievementGUI();
                break;
        }
    }

    void MyUpdate()
    {
        //遊戲模式內建
        int iIndex = 0;
        // Builds the mode index that also keys PlayerPrefs in Success. Type 1 gives 1 and type 2
        // gives 3, and play mode 2 adds one. For example, type 2 in mode 2 gives 4, which selects
        // the Type4 limits. Type 0 with mode 1 gives 0, which no case matches, so the previous
        // limits are kept.
        if (GlobalSetting.g_iGamePlayType == 1)
        {
            iIndex = 1;
        }
        else if (GlobalSetting.g_iGamePlayType == 2)
        {
            iIndex = 3;
        }
        if (GlobalSetting.g_iGamePlayMode == 2)
        {
            iIndex++;
        }
        switch (iIndex)
        {
            case 1:
                m_iLevelImit = GlobalSetting.g_LevelImitType1;
                m_iMaxLevelImit = GlobalSetting.g_MaxLevelImitType1;
                break;
            case 2:
                m_iLevelImit = GlobalSetting.g_LevelImitType2;
                m_iMaxLevelImit = GlobalSetting.g_MaxLevelImitType2;
                break;
            case 3:
                m_iLevelImit = GlobalSetting.g_LevelImitType3;
                m_iMaxLevelImit = GlobalSetting.g_MaxLevelImitType3;
                break;
            case 4:
                m_iLevelImit = GlobalSetting.g_LevelImitType4;
                m_iMaxLevelImit = GlobalSetting.g_MaxLevelImitType4;
                break;
        }

        // Keeps the unlocked level from going past the maximum, even if a stored value is larger.
        if (m_iLevelImit > m_iMaxLevelImit)
        {
            m_iLevelImit = m_iMaxLevelImit;
        }

        //畫面旋轉
        float fCurrentTime = Time.realtimeSinceStartup;

        // Advances the wobble phase by ten times the real seconds elapsed. For example, a 0.02 s
        // frame adds 0.2.
        m_fTargetTime += (fCurrentTime - m_fLastTime)*10f;

        // Keeps the phase within ±90 by taking off 90 once it passes a bound; for example, 90.5
        // becomes 0.5. Mathf.Cos works in radians, so the pointer still oscillates smoothly inside
        // that range.
        if (m_fTargetTime < -90f)
        {
            m_fTargetTime += 90f;
        }
        if (m_fTargetTime > 90f)
        {
            m_fTargetTime -= 90f;
        }

        // Runs the per-frame logic for the current game state. The handlers may change
        // g_GameState, and the new state takes effect on the next frame.
        switch (GlobalSetting.g_GameState)
        {
            case GameState.WAIT:
                WaitUpdate();
                break;
            case GameState.START_GAME:
                GameStartUpdate();
                break;
            case GameState.PAUSE_GAME:
                GamePauseUpdate();
                break;
            case GameState.PLAY_GAME:
                PlayGameUpdate();
                break;
            case GameState.ACHIEVEMENT:
                AchievementUpdate();
                break;
        }

        // Stored after the state update, so the next frame measures its delta from this point.
        m_fLastTime = fCurrentTime;
    }

    public void GamePause()
    {
        // Pausing works only while workflow index 5 is active and only from play or pause. Any
        // other state or workflow leaves the flag and the time scale unchanged.
        if (GlobalSetting.g_GameState == GameState.ACHIEVEMENT || GlobalSetting.g_iWorkflowIndex != 5)
        {
            return;
        }

        if (GlobalSetting.g_GameState != GameState.PLAY_GAME && GlobalSetting.g_GameState != GameState.PAUSE_GAME)
        {
            return;
        }

        // Toggles the pause, so the same call both pauses and resumes. OnKeyEsc relies on this for
        // both states.
        m_bIsGamePause = !m_bIsGamePause;

        if (m_bIsGamePause)
        {
            GlobalSetting.g_GameState = GameState.PAUSE_GAME;
            // Sets the time scale to a tiny value rather than zero, which nearly freezes scaled
            // time. The "Scene:Menu" command is sent to the platform controller.
            Time.timeScale = 0.00001f;

            m_PlatformControl.SendCommand("Scene:Menu");
        }
        else
        {
            // Resuming restores normal time, sends "Scene:Start" and returns to PLAY_GAME.
            Time.timeScale = 1f;

            m_PlatformControl.SendCommand("Scene:Start");

            GlobalSetting.g_GameState = GameState.PLAY_GAME;
        }
    }

    /// <summary>
    /// Returns the static pause flag that GamePause toggles.
    /// </summary>
    public bool detIsGamePause()
    {
        return m_bIsGamePause;
    }
    //
    // Game Play Functions
    //
    public void GameStartUpdate()
    {
        // Runs for exactly one frame in START_GAME. It clears the pause, notifies the platform
        // controller, starts the UploadScore.GameStart coroutine, switches to PLAY_GAME, turns on
        // the play clock, resets the ball and restores normal time.
        m_bIsGamePause = false;

        m_PlatformControl.SendCommand("Scene:Start");

        //上傳遊戲開始
        StartCoroutine(UploadScore.GameStart());

        GlobalSetting.g_GameState = GameState.PLAY_GAME;
        GlobalSetting.g_bIsStartGamePlayTime = true;
        GlobalSetting.g_BallControl.ResetBall();
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Does nothing each frame while paused. Pause input is handled by the key handlers and by the
    /// buttons in GamePauseGUI.
    /// </summary>
    public void GamePauseUpdate()
    {

    }

    /// <summary>
    /// Draws the pause screen: the backdrop, the title, and the Retry, Back and Quit buttons as
    /// items 0, 1 and 2, each 84 px below the last, starting at half the native height. A click
    /// sets g_iPauseMenuIndex and runs OnKeySelect, the same path the keyboard uses.
    /// </summary>
    public void GamePauseGUI()
    {
        m_DrawRect.x = 0;
        m_DrawRect.y = 0;
        m_DrawRect.width = GlobalSetting.g_fNativeHorizontalResolution;
        m_DrawRect.height = GlobalSetting.g_fNativeVerticalResolution;

        if (m_ScreenBackTexture != null)
        {
            // Changes only the alpha, so the backdrop keeps the current GUI tint at half opacity.
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
            GUI.DrawTexture(m_DrawRect, m_ScreenBackTexture);
        }

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);

        if (m_PauseTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
            m_DrawRect.y = 120;
            m_DrawRect.width = 1024;
            m_DrawRect.height = 128;
            GUI.DrawTexture(m_DrawRect, m_PauseTexture, ScaleMode.ScaleToFit, true);
        }

        if (m_RetryTexture != null)
        {
            // Buttons are 512 px wide and centred. For example, a 1920-wide layout puts each one
            // at x = 704.
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution / 2;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            if (GUI.Button(m_DrawRect, m_RetryTexture, m_mystyle))
            {
                GlobalSetting.g_iPauseMenuIndex = 0;
                OnKeySelect();
            }
        }

        if (m_BackTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            // Takes its y from the value the Retry button left in m_DrawRect, which puts the rows
            // 84 px apart.
            m_DrawRect.y += 84;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            if (GUI.Button(m_DrawRect, m_BackTexture, m_mystyle))
            {
                GlobalSetting.g_iPauseMenuIndex = 1;
                OnKeySelect();
            }
        }

        if (m_QuitTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.y += 84;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            if (GUI.Button(m_DrawRect, m_QuitTexture, m_mystyle))
            {
                GlobalSetting.g_iPauseMenuIndex = 2;
                OnKeySelect();
            }
        }

        // X is half the spread between the two pointers and Y is the row offset. Any index outside
        // 0–2 keeps X = 150 and Y = 0.
        int X = 150, Y = 0;

        switch (GlobalSetting.g_iPauseMenuIndex)
        {
            case 0:
                X = 200; Y = 0;
                break;
            case 1:
                X = 200; Y = 84;
                break;
            case 2:
                X = 200; Y = 168;
                break;
        }

        // Adds a wobble of up to ±10 px from the real-time phase.
        X += (int)(Mathf.Cos(m_fTargetTime) * 10);

        if (m_TargetP1Texture != null)
        {
            // P1 sits X px left of the button's x and P2 X px right of it. With a width of 1920,
            // index 1 and no wobble, they are at 504 and 904, with y 84 px below mid-screen.
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - X;
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution / 2 + Y;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP1Texture, ScaleMode.ScaleToFit, true);
        }

        if (m_TargetP2Texture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 + X;
            m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution / 2 + Y;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP2Texture, ScaleMode.ScaleToFit, true);
        }
    }

    /// <summary>
    /// Runs the play state once per frame. Each active effect counts its GlobalSetting timer down
    /// by scaled time and clears its flag at zero or below. Platform control and earthquake also
    /// move the platform every frame and reset it when they end; if both are active, PlatformUpdate
    /// runs twice in that frame.
    /// </summary>
    public void PlayGameUpdate()
    {
        #region 檢查平台狀態
        if (GlobalSetting.g_bIsPlatformControl)
        {
            GlobalSetting.g_fPlatformControlTime -= Time.deltaTime;
            PlatformUpdate();
			
            if (GlobalSetting.g_fPlatformControlTime <= 0f)
            {
                GlobalSetting.g_bIsPlatformControl = false;
                ResetPlatform();
            }
        }

        // Copies the current flag into the mirror. The mirrors are compared only for night, below.
        if (m_bIsNowPlatformControl != GlobalSetting.g_bIsPlatformControl)
        {
            m_bIsNowPlatformControl = GlobalSetting.g_bIsPlatformControl;
        }

        //--地牛物件--
        if (GlobalSetting.g_bIsEarthquake)
        {
            GlobalSetting.g_fEarthquakeTime -= Time.deltaTime;

            PlatformUpdate();
            if (GlobalSetting.g_fEarthquakeTime <= 0f)
            {
                GlobalSetting.g_bIsEarthquake = false;
                ResetPlatform();
            }
        }
        if (m_bIsNowEarthquake != GlobalSetting.g_bIsEarthquake)
        {
            m_bIsNowEarthquake = GlobalSetting.g_bIsEarthquake;
        }
        
        // Surround, meteorite shower and power failure only count down and clear their own flags
        // here. Their visible effects are handled in PlayGameGUI and in the meteor block below.
        if (GlobalSetting.g_bIsSurround)
        {
            GlobalSetting.g_fSurroundTime -= Time.deltaTime;
            if (GlobalSetting.g_fSurroundTime <= 0f)
            {
                GlobalSetting.g_bIsSurround = false;
            }
        }
        if (m_bIsNowSurround != GlobalSetting.g_bIsSurround)
        {
            m_bIsNowSurround = GlobalSetting.g_bIsSurround;
        }

        if (GlobalSetting.g_bIsNight)
        {
            GlobalSetting.g_fNightTime -= Time.deltaTime;
            if (GlobalSetting.g_fNightTime <= 0f)
            {
                GlobalSetting.g_bIsNight = false;
            }
        }
        // Plays "light_off" when night starts and "light_on" when it ends. The mirror changes only
        // after the sound has been chosen.
        if (m_bIsNowNight != GlobalSetting.g_bIsNight)
        {
            if (GlobalSetting.g_bIsNight)
            {
                GlobalSetting.g_SoundManager.SoundPlay("light_off");
            }
            else
            {
                GlobalSetting.g_SoundManager.SoundPlay("light_on");
            }
            m_bIsNowNight = GlobalSetting.g_bIsNight;
        }

        if (GlobalSetting.g_bIsMeteoriteShower)
        {
            GlobalSetting.g_fMeteoriteShowerTime -= Time.deltaTime;
            if (GlobalSetting.g_fMeteoriteShowerTime <= 0f)
            {
                GlobalSetting.g_bIsMeteoriteShower = false;
            }
        }
        if (m_bIsNowMeteoriteShower != GlobalSetting.g_bIsMeteoriteShower)
        {
            m_bIsNowMeteoriteShower = GlobalSetting.g_bIsMeteoriteShower;
        }

        if (GlobalSetting.g_bIsPowerFailure)
        {
            GlobalSetting.g_fPowerFailureTime -= Time.deltaTime;
            if (GlobalSetting.g_fPowerFailureTime <= 0f)
            {
                GlobalSetting.g_bIsPowerFailure = false;
            }
        }
        if (m_bIsNowPowerFailure != GlobalSetting.g_bIsPowerFailure)
        {
            m_bIsNowPowerFailure = GlobalSetting.g_bIsPowerFailure;
        }
        #endregion
        #region 警示音
        // The alarm plays while any effect other than night is active. The first time, an
        // AudioSource is added to this GameObject. The clip restarts whenever it has finished, and
        // the volume follows the sound manager's volume on every frame.
        if (GlobalSetting.g_bIsPlatformControl || GlobalSetting.g_bIsEarthquake || GlobalSetting.g_bIsSurround || GlobalSetting.g_bIsMeteoriteShower || GlobalSetting.g_bIsPowerFailure)
        {
            if (m_AlarmAudioPlayObj == null)
            {
                m_AlarmAudioPlayObj = gameObject.AddComponent<AudioSource>();
                m_AlarmAudioPlayObj.clip = GlobalSetting.g_SoundManager.GetSoundClip("alarm");
                m_AlarmAudioPlayObj.volume = 0.9f * GlobalSetting.g_SoundManager.m_fSoundVolume;
                m_AlarmAudioPlayObj.Play();
            }

            if (m_AlarmAudioPlayObj != null)
            {
                if (!m_AlarmAudioPlayObj.isPlaying)
                {
                    m_AlarmAudioPlayObj.clip = GlobalSetting.g_SoundManager.GetSoundClip("alarm");
                    m_AlarmAudioPlayObj.Play();
                }
                m_AlarmAudioPlayObj.volume = 0.9f * GlobalSetting.g_SoundManager.m_fSoundVolume;
            }
        }
        else
        {
            // When no alarm effect is active the source is only stopped. The component stays on
            // the GameObject for later reuse.
            if (m_AlarmAudioPlayObj != null)
            {
                m_AlarmAudioPlayObj.Stop();
            }
        }
        #endregion
        #region 檢查限時遊戲模式的時間
        //--更新時間--
        if (!m_bIsGamePause && GlobalSetting.g_bIsStartGamePlayTime)
        {
            // Timer type 1 counts g_fGamePlayTime down and ends the game at zero. Any other type
            // counts up and ends at 5400 s, which is 90 minutes. Both endings move to ACHIEVEMENT
            // without calling Success, send the ball to sleep, play "failed", nearly freeze time
            // and send "Scene:Menu". The block is skipped while paused or before the clock starts.
            if (GlobalSetting.g_iGamePlayTimeType == 1)
            {
                GlobalSetting.g_fGamePlayTime -= Time.deltaTime;
                //--結束判訂--
                if (GlobalSetting.g_fGamePlayTime <= 0f)
                {
                    GlobalSetting.g_bIsStartGamePlayTime = false;
                    GlobalSetting.g_GameState = GameState.ACHIEVEMENT;
                    GlobalSetting.g_BallControl.SleepBall();
                    GlobalSetting.g_SoundManager.SoundPlay("failed");
                    Time.timeScale = 0.00001f;
                    m_PlatformControl.SendCommand("Scene:Menu");
                }
            }
            else
            {
                // Count-up timing. Success stores the elapsed time as the best time when it is
                // lower than the stored value.
                GlobalSetting.g_fGamePlayTime += Time.deltaTime;
                //--結束判訂--
                if (GlobalSetting.g_fGamePlayTime >= 5400f)
                {
                    GlobalSetting.g_bIsStartGamePlayTime = false;
                    GlobalSetting.g_GameState = GameState.ACHIEVEMENT;
                    GlobalSetting.g_BallControl.SleepBall();
                    GlobalSetting.g_SoundManager.SoundPlay("failed");
                    Time.timeScale = 0.00001f;
                    m_PlatformControl.SendCommand("Scene:Menu");
                }
            }
        }
        #endregion
        #region 檢查收集限時遊戲模式的進度
        // For play types 2 and 0, finishing happens when the progress reaches a non-zero maximum.
        // A maximum of 0 means there is no target. The state must still be PLAY_GAME, so a timeout
        // earlier in the same frame takes precedence.
        if (GlobalSetting.g_iGamePlayType == 2 || GlobalSetting.g_iGamePlayType == 0)
        {
            //--進度判訂--
            if (GlobalSetting.g_iGameProgressMax != 0 && GlobalSetting.g_iGameProgressMax == GlobalSetting.g_iGameProgress && GlobalSetting.g_GameState == GameState.PLAY_GAME)
            {
                Success();
            }
        }
        #endregion
        #region 流星雨
        // Uses this class's own static countdown, separate from
        // GlobalSetting.g_fMeteoriteShowerTime, which only decides how long the shower lasts.
        // During a shower one meteor falls per second.
        if (GlobalSetting.g_bIsMeteoriteShower)
        {
            m_fMeteoriteShowerTime -= Time.deltaTime;

            if (m_fMeteoriteShowerTime < 0f)
            {
                //--流星--
                float fSize = 25;
                // The meteor starts at height 20 above a random point in a 50×50 square centred on
                // the origin. Random.Range with floats includes both ends, ±25.
                m_vTemp.x = Random.Range(-fSize, fSize);
                m_vTemp.z = Random.Range(-fSize, fSize);
                m_vTemp.y = 20;
                GlobalSetting.g_BulletManager.Fire(m_vTemp, Quaternion.identity, Vector3.zero, 2, 10f, 10f);
                GlobalSetting.g_SoundManager.SoundPlay("fireball_a");
                m_fMeteoriteShowerTime = 1f;
            }
        }
        #endregion
    }

    /// <summary>
    /// Draws the play screen. It draws the clock at the top centre, the progress counter at the top
    /// left, and the active effect icons stacked down the left side with their remaining seconds.
    /// It also sets the scene lighting for night or power failure, and draws the best time at the
    /// bottom right when one exists.
    /// </summary>
    public void PlayGameGUI()
    {
        // The lights are looked up from the root by fixed hierarchy paths. A missing light stays
        // null, is looked up again on the next pass, and is skipped when the lighting is set.
        if (m_DirectionalLight1 == null)
        {
            m_DirectionalLight1 = transform.root.Find("Scene-TheGame/CelestialBody/Light/light_main");
        }
        if (m_DirectionalLight2 == null)
        {
            m_DirectionalLight2 = transform.root.Find("Scene-TheGame/CelestialBody/Light/light_supportA");
        }

        if (m_DirectionalLight3 == null)
        {
            m_DirectionalLight3 = transform.root.Find("Scene-TheGame/CelestialBody/Light/light_supportB");
        }

        //--明暗控制--
        m_UIColor.r = 1f;
        m_UIColor.g = 1f;
        m_UIColor.b = 1f;
        m_UIColor.a = 1f;
        // Resets the GUI tint to opaque white so that the tint from the previous screen does not
        // carry over.
        if (GUI.color != m_UIColor)
        {
            GUI.color = m_UIColor;
        }

        //--遊戲時間--
        DrawTime((int)(GlobalSetting.g_fNativeHorizontalResolution - 150) / 2, 10, (int)GlobalSetting.g_fGamePlayTime);

        //--顯示已經收集值--
        if (GlobalSetting.g_iGamePlayMode == 2)
        {
            // In play mode 2 the progress counter is drawn at y 10. Otherwise it is drawn at y 12,
            // and only when there is a target; DrawProgress also returns early for a maximum of 0
            // or less.
            DrawProgress(0, 10, GlobalSetting.g_iGameProgress, GlobalSetting.g_iGameProgressMax);
        }
        else if (GlobalSetting.g_iGameProgressMax > 0)
        {
            DrawProgress(0, 12, GlobalSetting.g_iGameProgress, GlobalSetting.g_iGameProgressMax);
        }

        #region 檢查誠信盒的使用時間
        //--讀取道具盒--
        if (m_ItemBoxTexture1 == null)
        {
            // Each icon is loaded once and then cached in its static field. A load that returns
            // null is tried again on the next pass.
            m_ItemBoxTexture1 = LoadResource("itembox_01", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        if (m_ItemBoxTexture2 == null)
        {
            m_ItemBoxTexture2 = LoadResource("itembox_03", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        if (m_ItemBoxTexture3 == null)
        {
            m_ItemBoxTexture3 = LoadResource("itembox_02", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        if (m_ItemBoxTexture4 == null)
        {
            m_ItemBoxTexture4 = LoadResource("itembox_04", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        if (m_ItemBoxTexture5 == null)
        {
            m_ItemBoxTexture5 = LoadResource("itembox_05", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        if (m_ItemBoxTexture6 == null)
        {
            m_ItemBoxTexture6 = LoadResource("itembox_06", "Model/Item/Mesh/Itembox/Textures") as Texture2D;
        }
        //--繪製效果盒--
        m_DrawRect.x = 10;
        // The icons start at (10, 100) as 40 px squares. Each active icon moves the rectangle down
        // 55 px, so the active icons stack without gaps in this order.
        m_DrawRect.y = 100;
        m_DrawRect.width = 40;
        m_DrawRect.height = 40;

        if (m_ItemBoxTexture1 != null && GlobalSetting.g_bIsPlatformControl)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }
            // Draws the icon, then DrawScoreboard writes the remaining seconds, truncated to an
            // int, 5 px to its right and 7 px higher, using type 0 digit textures.
            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture1, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fPlatformControlTime, 0);
            m_DrawTempRect = m_DrawRect;
            // Intro animation. The alpha is set from the time before this frame's increment, and
            // the size from the time after it. For example, after 0.25 s the copy is 75 % opaque
            // and 40 + 800 × 0.75 = 640 px square, anchored at the icon's top-left corner. It
            // shrinks to 40 px by 1 s, when the animation stops.
            if (m_fShowItemBox1 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox1;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }
                
                m_fShowItemBox1 += Time.deltaTime;
                
                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox1);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox1);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture1, ScaleMode.StretchToFill, true, 10f);
            }

            // Restores the 40 px square at x 10 and moves it 55 px down for the next active
            // effect, because the intro copy only used m_DrawTempRect.
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            // Resets the intro timer while the effect is off, so the next activation animates
            // again.
            m_fShowItemBox1 = 0f;
        }

        // Earthquake icon. It follows the same draw, countdown and intro pattern as the
        // platform-control icon, using g_fEarthquakeTime and m_fShowItemBox2.
        if (m_ItemBoxTexture2 != null && GlobalSetting.g_bIsEarthquake)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }

            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture2, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fEarthquakeTime, 0);
			
			m_DrawTempRect = m_DrawRect;
            if (m_fShowItemBox2 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox2;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }

                m_fShowItemBox2 += Time.deltaTime;

                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox2);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox2);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture2, ScaleMode.StretchToFill, true, 10f);
            }
			
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            m_fShowItemBox2 = 0f;
        }

        // Surround icon, using the same pattern with g_fSurroundTime and m_fShowItemBox3.
        if (m_ItemBoxTexture3 != null && GlobalSetting.g_bIsSurround)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }

            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture3, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fSurroundTime, 0);
			
			m_DrawTempRect = m_DrawRect;
            if (m_fShowItemBox3 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox3;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }

                m_fShowItemBox3 += Time.deltaTime;

                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox3);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox3);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture3, ScaleMode.StretchToFill, true, 10f);
            }	
			
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            m_fShowItemBox3 = 0f;
        }

        // Night icon, using the same pattern with g_fNightTime and m_fShowItemBox4.
        if (m_ItemBoxTexture4 != null && GlobalSetting.g_bIsNight)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }

            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture4, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fNightTime, 0);
			
			m_DrawTempRect = m_DrawRect;
            if (m_fShowItemBox4 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox4;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }

                m_fShowItemBox4 += Time.deltaTime;

                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox4);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox4);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture4, ScaleMode.StretchToFill, true, 10f);
            }		
			
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            m_fShowItemBox4 = 0f;
        }

        // Meteorite-shower icon, using the same pattern with the GlobalSetting shower timer, not
        // with this class's meteor spawn countdown.
        if (m_ItemBoxTexture5 != null && GlobalSetting.g_bIsMeteoriteShower)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }

            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture5, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fMeteoriteShowerTime, 0);
			
			m_DrawTempRect = m_DrawRect;
            if (m_fShowItemBox5 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox5;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }

                m_fShowItemBox5 += Time.deltaTime;

                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox5);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox5);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture5, ScaleMode.StretchToFill, true, 10f);
            }
			
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            m_fShowItemBox5 = 0f;
        }

        // Power-failure icon, using the same pattern with g_fPowerFailureTime and m_fShowItemBox6.
        if (m_ItemBoxTexture6 != null && GlobalSetting.g_bIsPowerFailure)
        {
            m_UIColor.a = 1f;
            if (GUI.color != m_UIColor)
            {
                GUI.color = m_UIColor;
            }

            GUI.DrawTexture(m_DrawRect, m_ItemBoxTexture6, ScaleMode.StretchToFill, true, 10f);

            DrawScoreboard((int)(m_DrawRect.x + m_DrawRect.width + 5), (int)m_DrawRect.y - 7,
                        (int)GlobalSetting.g_fPowerFailureTime, 0);
			
			m_DrawTempRect = m_DrawRect;
            if (m_fShowItemBox6 < 1f)
            {
                m_UIColor.a = 1f - m_fShowItemBox6;

                if (GUI.color != m_UIColor)
                {
                    GUI.color = m_UIColor;
                }

                m_fShowItemBox6 += Time.deltaTime;

                m_DrawTempRect.width = 40 + 800 * (1f - m_fShowItemBox6);
                m_DrawTempRect.height = 40 + 800 * (1f - m_fShowItemBox6);

                GUI.DrawTexture(m_DrawTempRect, m_ItemBoxTexture6, ScaleMode.StretchToFill, true, 10f);

            }			
            m_DrawRect.width = 40;
            m_DrawRect.height = 40;
            m_DrawRect.x = 10;
            m_DrawRect.y += m_DrawRect.height + 15;
        }
        else
        {
            m_fShowItemBox6 = 0f;
        }
        #endregion

        #region 檢查燈光狀態

        // Night takes precedence over power failure. Night sets a black ambient at half alpha and
        // turns the three directional lights off. Power failure sets a red-tinted ambient and
        // turns them off. Otherwise the default ambient comes back and the lights turn on. This
        // runs on every OnGUI pass while playing.
        if (GlobalSetting.g_bIsNight)
        {
            m_UIColor.r = 0f;
            m_UIColor.g = 0f;
            m_UIColor.b = 0f;
            m_UIColor.a = 0.5f;

            if (RenderSettings.ambientLight != m_UIColor)
            {
                RenderSettings.ambientLight = m_UIColor;
            }
            if (m_DirectionalLight1 != null)
                m_DirectionalLight1.gameObject.light.enabled = false;
            if (m_DirectionalLight2 != null)
                m_DirectionalLight2.gameObject.light.enabled = false;
            if (m_DirectionalLight3 != null)
                m_DirectionalLight3.gameObject.light.enabled = false;


        }
        else if (GlobalSetting.g_bIsPowerFailure)
        {
            m_UIColor.r = 0.8f;
            m_UIColor.g = 0.2f;
            m_UIColor.b = 0.2f;
            m_UIColor.a = 0.8f;

            if (RenderSettings.ambientLight != m_UIColor)
            {
                RenderSettings.ambientLight = m_UIColor;
            }
            if (m_DirectionalLight1 != null)
                m_DirectionalLight1.gameObject.light.enabled = false;
            if (m_DirectionalLight2 != null)
                m_DirectionalLight2.gameObject.light.enabled = false;
            if (m_DirectionalLight3 != null)
                m_DirectionalLight3.gameObject.light.enabled = false;
        }
        else
        {
            if (RenderSettings.ambientLight != m_AmbientLight)
            {
                RenderSettings.ambientLight = m_AmbientLight;
            }

            if (m_DirectionalLight1 != null)
                m_DirectionalLight1.gameObject.light.enabled = true;
            if (m_DirectionalLight2 != null)
                m_DirectionalLight2.gameObject.light.enabled = true;
            if (m_DirectionalLight3 != null)
                m_DirectionalLight3.gameObject.light.enabled = true;
        }
        #endregion

        #region 最佳時間
        // The best time appears only when it is above zero. Success sets it only when a stored
        // record is beaten or there is none yet.
        if (GlobalSetting.g_fBestTime > 0f)
        {
            m_UIColor.r = 1f;
            m_UIColor.g = 1f;
            m_UIColor.b = 1f;
            m_UIColor.a = 1f;
            GUI.color = m_UIColor;

            if (m_BestTimeTexture != null)
            {
                // The label ends at the native width minus 150, and DrawTime starts its digits at
                // the native width minus 220, so the two overlap on purpose for alignment.
                m_DrawRect.x = GlobalSetting.g_fNativeHorizontalResolution - 350 - 200;
                m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 60;
                m_DrawRect.width = 400;
                m_DrawRect.height = 62;
                GUI.DrawTexture(m_DrawRect, m_BestTimeTexture, ScaleMode.ScaleToFit, true);
            }
            DrawTime((int)(GlobalSetting.g_fNativeHorizontalResolution - 220),
                (int)(GlobalSetting.g_fNativeVerticalResolution - 62),
                (int)GlobalSetting.g_fBestTime);
        }
        #endregion
    }

    /// <summary>
    /// Moves the platform toward a target on every call. The tilt target comes from the input
    /// angles while platform control is on and is 0 otherwise. The offset target is a fresh random
    /// 0–5 on x and z each call during an earthquake and 0 otherwise. The result is written to
    /// PlatformBase when it is found.
    /// </summary>
    public void PlatformUpdate()
    {
        // Uses Unity's overloaded bool test on the Transform, so a destroyed platform is looked up
        // again by path.
        if (!m_PlatformBase)
        {
            m_PlatformBase = transform.root.Find("Scene-TheGame/PlatformBase");
        }

        float fSpeed = 0.1f;
        float fDistance = 0.1f;

        float fNewAngleX, fNewAngleY;
        float fNewPositionX, fNewPositionY;

        float fSetAngleX, fSetAngleY;
        float fNowPositionX, fNowPositionY;

        fSetAngleX = fSetAngleY = 0;
        fNowPositionX = fNowPositionY = 0;

        if (GlobalSetting.g_bIsPlatformControl)
        {
            fSetAngleX = GlobalSetting.g_fInputAngleX;
            fSetAngleY = GlobalSetting.g_fInputAngleY;
        }

        if (GlobalSetting.g_bIsEarthquake)
        {
            fNowPositionX = Random.Range(0f, 5f);
            fNowPositionY = Random.Range(0f, 5f);
        }

        // Because Last equals Now after every call, each step covers 10 % of the remaining gap.
        // For example, moving from 0 toward 10 gives 1, then 1.9, then 2.71.
        fDistance = (fNowPositionX - m_fLastPlatformPositionX);
        fNewPositionX = m_fNowPlatformPositionX + fDistance * fSpeed;
         
        fDistance = (fNowPositionY - m_fLastPlatformPositionY);
        fNewPositionY = m_fNowPlatformPositionY + fDistance * fSpeed;

        m_fNowPlatformPositionX = fNewPositionX;
        m_fNowPlatformPositionY = fNewPositionY;
        
        //----
        fDistance = (fSetAngleX - m_fLastPlatformAngleX);
        fNewAngleX = m_fNowPlatformAngleX + fDistance * fSpeed;
        
        fDistance = (fSetAngleY - m_fLastPlatformAngleY);
        fNewAngleY = m_fNowPlatformAngleY + fDistance * fSpeed;
        
        
        // Angles are clamped after smoothing, so the stored Now values never go past
        // ±g_fPlatformAngleLimit. Positions are not clamped.
        if (fNewAngleX > GlobalSetting.g_fPlatformAngleLimitX)
        {
            fNewAngleX = GlobalSetting.g_fPlatformAngleLimitX;
        }
        else if (fNewAngleX < -GlobalSetting.g_fPlatformAngleLimitX)
        {
            fNewAngleX = -GlobalSetting.g_fPlatformAngleLimitX;
        }
        m_fNowPlatformAngleX = fNewAngleX;

        if (fNewAngleY > GlobalSetting.g_fPlatformAngleLimitY)
        {
            fNewAngleY = GlobalSetting.g_fPlatformAngleLimitY;
        }
        else if (fNewAngleY < -GlobalSetting.g_fPlatformAngleLimitY)
        {
            fNewAngleY = -GlobalSetting.g_fPlatformAngleLimitY;
        }
        m_fNowPlatformAngleY = fNewAngleY;

        if (m_PlatformBase != null)
        {
            // Only the x and z rotation are replaced, and the platform's existing y rotation is
            // kept.
            m_vTemp = m_PlatformBase.eulerAngles;
            m_vTemp.x = m_fNowPlatformAngleX;
            // The Y input is applied as a negative rotation about z.
            m_vTemp.z = -m_fNowPlatformAngleY;
            m_PlatformBase.eulerAngles = m_vTemp;

            m_vTemp = m_PlatformBase.position;
            m_vTemp.x = m_fNowPlatformPositionX;
            m_vTemp.z = m_fNowPlatformPositionY;
            m_PlatformBase.position = m_vTemp;
        }

        // Records the applied values so the next call measures its step from them.
        m_fLastPlatformPositionX = m_fNowPlatformPositionX;
        m_fLastPlatformPositionY = m_fNowPlatformPositionY;


        m_fLastPlatformAngleX = m_fNowPlatformAngleX;
        m_fLastPlatformAngleY = m_fNowPlatformAngleY;
    }

    /// <summary>
    /// Snaps the platform back to the world origin with zero rotation. It then clears the x and z
    /// rotation of every transform tagged "Wall" under the wall group and keeps each wall's y
    /// rotation. PlayGameUpdate calls it when platform control or the earthquake ends.
    /// </summary>
    void ResetPlatform()
    {
        if (!m_PlatformBase)
        {
            m_PlatformBase = transform.root.Find("Scene-TheGame/PlatformBase");
        }

        m_PlatformBase.position = Vector3.zero;
        m_PlatformBase.eulerAngles = Vector3.zero;

        if (!m_WallGroup)
        {
            m_WallGroup = transform.FindChild("PlatformBase/Wall");
        }
        // GetComponentsInChildren also returns the group's own Transform, and the tag test lets
        // through only transforms tagged "Wall".
        Transform[] t = m_WallGroup.GetComponentsInChildren<Transform>();
        for (int i = 0; i < t.Length; i++)
        {
            if (t[i].tag == "Wall")
            {
                vRotTemp.x = 0;
                vRotTemp.y = t[i].eulerAngles.y;
                vRotTemp.z = 0;
                t[i].eulerAngles = vRotTemp;
            }
        }
    }

    /// <summary>
    /// Does the same reset as ResetPlatform and then has CombineChildren.MyCombine rebuild the wall
    /// group. StartWorkflow uses it when a level starts. The wall group must carry a
    /// CombineChildren component, because the result is used without a null check.
    /// </summary>
    void ResetPlatform2()
    {
        if (!m_PlatformBase)
        {
            m_PlatformBase = transform.root.Find("Scene-TheGame/PlatformBase");
        }

        m_PlatformBase.position = Vector3.zero;
        m_PlatformBase.eulerAngles = Vector3.zero;

        if (!m_WallGroup)
        {
            m_WallGroup = transform.FindChild("PlatformBase/Wall");
        }
        Transform[] t = m_WallGroup.GetComponentsInChildren<Transform>();
        for (int i = 0; i < t.Length; i++)
        {
            if (t[i].tag == "Wall")
            {
                vRotTemp.x = 0;
                vRotTemp.y = t[i].eulerAngles.y;
                vRotTemp.z = 0;
                t[i].eulerAngles = vRotTemp;
            }
        }

        CombineChildren cc = m_WallGroup.GetComponent<CombineChildren>();
        cc.MyCombine();
    }

    //
    // Game Achievement Functions
    //
    public void WaitUpdate()
    {
        //狀態暫存
        m_bIsNowPlatformControl = false;
        // Each frame in WAIT, the mirrors and the GlobalSetting effect flags below are cleared
        // before the workflow check. This means no effect carries over into the next level, even
        // when the check below returns early.
        m_bIsNowEarthquake = false;
        m_bIsNowSurround = false;
        m_bIsNowNight = false;
        m_bIsNowMeteoriteShower = false;
        m_bIsNowPowerFailure = false;
        //狀態
        GlobalSetting.g_bIsPlatformControl = false;
        GlobalSetting.g_bIsEarthquake = false;
        GlobalSetting.g_bIsSurround = false;
        GlobalSetting.g_bIsNight = false;
        GlobalSetting.g_bIsMeteoriteShower = false;
        GlobalSetting.g_bIsPowerFailure = false; 

        // The rest runs only in workflow index 4 or 5. In any other workflow the state stays WAIT
        // and the wait timer does not advance.
        if (GlobalSetting.g_iWorkflowIndex != 4 && GlobalSetting.g_iWorkflowIndex != 5)
        {
            return;
        }

        if (m_AlarmAudioPlayObj != null)
        {
            m_AlarmAudioPlayObj.Stop();
        }

        GlobalSetting.g_BallControl.SleepBall();

        //----影片時間和轉換----
        float fShowSecond = 2f;
        // Levels 1, 3, 5, 6, 7, 8 and 10 wait 3 s and every other level waits 2 s. These match the
        // levels WaitGUI handles, although level 1 draws no tip.
        switch (GlobalSetting.g_GameLevel)
        {
            case 1:
                fShowSecond = 3f;
                break;
            case 3:
                fShowSecond = 3f;
                break;
            case 5:
                fShowSecond = 3f;
                break;
            case 6:
                fShowSecond = 3f;
                break;
            case 7:
                fShowSecond = 3f;
                break;
            case 8:
                fShowSecond = 3f;
                break;
            case 10:
                fShowSecond = 3f;
                break;
        }

        // Uses scaled time, so the wait runs at normal speed only once StartWorkflow or
        // OnKeySelect has set Time.timeScale back to 1. OnKeySelect in WAIT sets the timer to 500
        // to skip the wait on the next frame.
        m_fWaitTime += Time.deltaTime;
        if (m_fWaitTime > fShowSecond)
        {
            // Clears the first g_GameSwitchSize entries of g_GameSwitch before the level starts.
            // GameStartUpdate then runs on the next frame.
            for (int i = 0; i < GlobalSetting.g_GameSwitchSize; i++)
            {
                GlobalSetting.g_GameSwitch[i] = false;
            }

            GlobalSetting.g_GameState = GameState.START_GAME;
        }
    }

    public void WaitGUI()
    {
        m_DrawRect.width = 1024;
        m_DrawRect.height = 256;

        string szPath = "UI/tip";

        // Tips are 1024×256 and centred horizontally. A level with one tip draws it at y 260, and
        // a level with two draws them at y 160 and y 430, because the second adds 270 to the
        // first. Level 1 and levels not listed draw nothing.
        switch (GlobalSetting.g_GameLevel)
        {
            case 1:
                if (GlobalSetting.g_iGamePlayType == 2)
                {
                }
                break;
            case 3:
                if (m_TipTexture1 == null)
                {
                    m_TipTexture1 = LoadResource("tip_01", szPath) as Texture2D;
                }
                if (m_TipTexture6 == null)
                {
                    m_TipTexture6 = LoadResource("tip_06", szPath) as Texture2D;
                }

                // Each draw checks for null again because a load may fail. If the first tip of a
                // pair is missing, the second still adds 270 to whatever y the rectangle held.
                if (m_TipTexture1 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 160;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture1, ScaleMode.StretchToFill, true, 10f);
                }

                if (m_TipTexture6 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y += 270;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture6, ScaleMode.StretchToFill, true, 10f);
                }
                break;
            case 5:
                if (m_TipTexture3 == null)
                {
                    m_TipTexture3 = LoadResource("tip_03", szPath) as Texture2D;
                }

                if (m_TipTexture3 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 260;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture3, ScaleMode.StretchToFill, true, 10f);
                }
                break;
            case 6:
                if (m_TipTexture5 == null)
                {
                    m_TipTexture5 = LoadResource("tip_05", szPath) as Texture2D;
                }

                if (m_TipTexture5 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 260;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture5, ScaleMode.StretchToFill, true, 10f);
                }
                break;
            case 7:
                if (m_TipTexture2 == null)
                {
                    m_TipTexture2 = LoadResource("tip_02", szPath) as Texture2D;
                }
                if (m_TipTexture4 == null)
                {
                    m_TipTexture4 = LoadResource("tip_04", szPath) as Texture2D;
                }
                if (m_TipTexture2 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 160;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture2, ScaleMode.StretchToFill, true, 10f);
                }

                if (m_TipTexture4 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y += 270;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture4, ScaleMode.StretchToFill, true, 10f);
                }
                break;
            case 8:
                if (m_TipTexture7 == null)
                {
                    m_TipTexture7 = LoadResource("tip_07", szPath) as Texture2D;
                }

                if (m_TipTexture7 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 260;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture7, ScaleMode.StretchToFill, true, 10f);
                }
                break;
            case 10:
                if (m_TipTexture8 == null)
                {
                    m_TipTexture8 = LoadResource("tip_08", szPath) as Texture2D;
                }
                if (m_TipTexture9 == null)
                {
                    m_TipTexture9 = LoadResource("tip_09", szPath) as Texture2D;
                }

                if (m_TipTexture8 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y = 160;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture8, ScaleMode.StretchToFill, true, 10f);
                }

                if (m_TipTexture9 != null)
                {
                    m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 1024) / 2;
                    m_DrawRect.y += 270;
                    GUI.DrawTexture(m_DrawRect, m_TipTexture9, ScaleMode.StretchToFill, true, 10f);
                }
                break;
        }
    }

    /// <summary>
    /// Each frame on the result screen it clears every effect flag and mirror and stops the alarm,
    /// so no hazard keeps running behind the menu.
    /// </summary>
    public void AchievementUpdate()
    {
        //狀態暫存
        m_bIsNowPlatformControl = false;
        m_bIsNowEarthquake = false;
        m_bIsNowSurround = false;
        m_bIsNowNight = false;
        m_bIsNowMeteoriteShower = false;
        m_bIsNowPowerFailure = false;
        //狀態
        GlobalSetting.g_bIsPlatformControl = false;
        GlobalSetting.g_bIsEarthquake = false;
        GlobalSetting.g_bIsSurround = false;
        GlobalSetting.g_bIsNight = false;
        GlobalSetting.g_bIsMeteoriteShower = false;
        GlobalSetting.g_bIsPowerFailure = false;

        if (m_AlarmAudioPlayObj != null)
        {
            m_AlarmAudioPlayObj.Stop();
        }
    }

    /// <summary>
    /// Draws the result screen: the backdrop, the play-type and play-mode titles, and the play time
    /// with the best time 100 px below it when one exists. It also draws the pointers and the Menu
    /// (0), Retry (1) and third-slot (2) buttons. A click sets g_iAchievementMenuIndex and runs
    /// OnKeySelect.
    /// </summary>
    public void AchievementGUI()
    {
        m_DrawRect.x = 0;
        m_DrawRect.y = 0;
        m_DrawRect.width = GlobalSetting.g_fNativeHorizontalResolution;
        m_DrawRect.height = GlobalSetting.g_fNativeVerticalResolution;

        if (m_ScreenBackTexture != null)
        {
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
            GUI.DrawTexture(m_DrawRect, m_ScreenBackTexture);
        }

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);

        if (GlobalSetting.g_iGamePlayType == 1)
        {
            if (m_BalanceTexture != null)
            {
                m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 900) / 2;
                m_DrawRect.y = 100;
                m_DrawRect.width = 900;
                m_DrawRect.height = 64;
                GUI.DrawTexture(m_DrawRect, m_BalanceTexture, ScaleMode.ScaleToFit, true);
            }
        }
        else if (GlobalSetting.g_iGamePlayType == 2)
        {
            if (m_GemTexture != null)
            {
                m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 900) / 2;
                m_DrawRect.y = 100;
                m_DrawRect.width = 900;
                m_DrawRect.height = 64;
                GUI.DrawTexture(m_DrawRect, m_GemTexture, ScaleMode.ScaleToFit, true);
            }
        }

        if (GlobalSetting.g_iGamePlayMode == 1)
        {
            if (m_InfinityTexture != null)
            {
                m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 400) / 2;
                m_DrawRect.y = 180;
                m_DrawRect.width = 400;
                m_DrawRect.height = 32;
                GUI.DrawTexture(m_DrawRect, m_InfinityTexture, ScaleMode.ScaleToFit, true);
            }
        }
        else if (GlobalSetting.g_iGamePlayMode == 2)
        {
            if (m_TimeAttackTexture != null)
            {
                m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 400) / 2;
                m_DrawRect.y = 180;
                m_DrawRect.width = 400;
                m_DrawRect.height = 32;
                GUI.DrawTexture(m_DrawRect, m_TimeAttackTexture, ScaleMode.ScaleToFit, true);
            }
        }

        if (m_TimeTexture != null)
        {
            m_DrawRect.x = 120;
            m_DrawRect.y = (GlobalSetting.g_fNativeVerticalResolution - 64) / 2;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TimeTexture, ScaleMode.ScaleToFit, true);
        }
        DrawTime((int)(GlobalSetting.g_fNativeHorizontalResolution / 2),
                (int)(GlobalSetting.g_fNativeVerticalResolution - 64) / 2,
                (int)GlobalSetting.g_fGamePlayTime);
        //----最佳時間----
        if (GlobalSetting.g_fBestTime > 0f)
        {
            if (m_BestTimeTexture != null)
            {
                m_DrawRect.x = 120;
                m_DrawRect.y = (GlobalSetting.g_fNativeVerticalResolution - 64) / 2 + 100;
                m_DrawRect.width = 512;
                m_DrawRect.height = 64;
                GUI.DrawTexture(m_DrawRect, m_BestTimeTexture, ScaleMode.ScaleToFit, true);
            }
            DrawTime((int)(GlobalSetting.g_fNativeHorizontalResolution / 2),
                (int)(GlobalSetting.g_fNativeVerticalResolution - 64) / 2 + 100,
                (int)GlobalSetting.g_fBestTime);
        }

        int X = 150, Y = 0;

        // The pointers share the button row's y. Here Y is the horizontal centre point of the
        // selected button and X is half the spread. For example, with a width of 1920, index 1
        // gives Y = (1920 − 512) / 2 − 35 = 669, so with no wobble P1 is at 509 and P2 at 829.
        m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 125;
        switch (GlobalSetting.g_iAchievementMenuIndex)
        {
            case 0:
                X = 160; Y = -35;
                break;
            case 1:
                X = 160; Y = (int)(GlobalSetting.g_fNativeHorizontalResolution - 512) / 2 - 35;
                break;
            case 2:
                X = 160; Y = (int)GlobalSetting.g_fNativeHorizontalResolution - 520 - 25;
                break;
        }

        // Adds the same real-time wobble as the pause screen, up to ±10 px.
        X += (int)(Mathf.Cos(m_fTargetTime) * 10);

        if (m_TargetP1Texture != null)
        {
            m_DrawRect.x = Y - X;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP1Texture, ScaleMode.ScaleToFit, true);
        }

        if (m_TargetP2Texture != null)
        {
            m_DrawRect.x = Y + X;
            m_DrawRect.width = 512;
            m_DrawRect.height = 64;
            GUI.DrawTexture(m_DrawRect, m_TargetP2Texture, ScaleMode.ScaleToFit, true);
        }

        // Row for the buttons, 120 px above the bottom, with Menu at x 0 and Retry centred.
        m_DrawRect.y = GlobalSetting.g_fNativeVerticalResolution - 120;
        m_DrawRect.width = 500;
        m_DrawRect.height = 56;

        if (m_MenuTexture != null)
        {
            m_DrawRect.x = 0;
            if (GUI.Button(m_DrawRect, m_MenuTexture, m_mystyle))
            {
                GlobalSetting.g_iAchievementMenuIndex = 0;
                OnKeySelect();
            }
        }

        if (m_RetryTexture != null)
        {
            m_DrawRect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512) / 2;
            m_DrawRect.width = 512;
            m_DrawRect.height = 56;
            if (GUI.Button(m_DrawRect, m_RetryTexture, m_mystyle))
            {
                GlobalSetting.g_iAchievementMenuIndex = 1;
                OnKeySelect();
            }
        }

        // Third slot. At or past the unlocked limit, and below the maximum, Next is drawn greyed
        // as a plain texture and the menu size is 1. In demo mode at the maximum, a Full Version
        // button takes index 2. Otherwise at the maximum the menu size is 1. Below the limit, an
        // active Next button takes index 2 and the menu size is 2.
        if (GlobalSetting.g_GameLevel >= m_iLevelImit)
        {
            if (m_iLevelImit < m_iMaxLevelImit)
            {
                m_iAchievementMenuSize = 1;

                // The grey tint is left on GUI.color, but OnGUI draws nothing after this, and
                // PlayGameGUI resets the tint to white.
                if (m_NextTexture != null)
                {
                    GUI.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    m_DrawRect.x = GlobalSetting.g_fNativeHorizontalResolution - 520;
                    m_DrawRect.width = 500;
                    m_DrawRect.height = 52;
                    GUI.DrawTexture(m_DrawRect, m_NextTexture, ScaleMode.ScaleToFit, true);
                }
            }
            else if (GlobalSetting.g_IsDemoTestMode)
            {
                if (m_FullVersionTexture != null)
                {
                    m_DrawRect.x = GlobalSetting.g_fNativeHorizontalResolution - 520;
                    m_DrawRect.width = 512;
                    m_DrawRect.height = 75;
                    if (GUI.Button(m_DrawRect, m_FullVersionTexture, m_mystyle))
                    {
                        GlobalSetting.g_iAchievementMenuIndex = 2;
                        OnKeySelect();
                    }
                }
            }
            else
            {
                m_iAchievementMenuSize = 1;
            }
        }
        else
        {
            m_iAchievementMenuSize = 2;

            if (m_NextTexture != null)
            {
                m_DrawRect.x = GlobalSetting.g_fNativeHorizontalResolution - 500;
                m_DrawRect.width = 500;
                m_DrawRect.height = 52;
                if (GUI.Button(m_DrawRect, m_NextTexture, m_mystyle))
                {
                    GlobalSetting.g_iAchievementMenuIndex = 2;
                    OnKeySelect();
                }
            }
        }
    }

    #region 檔案--分數更新，遊戲獲勝，Script和Resource讀取
    /// <summary>
    /// Draws one square glyph of FontSize at the given position. Type 3 draws the colon and type 4
    /// draws the dash. Types 0 and 1 choose the "r" and "y" digit sets, and any other type chooses
    /// "b". For example, Num 7 with type 1 loads "y7" from UI/Number. Digits are fetched through
    /// LoadResource on every call rather than being cached here.
    /// </summary>
    public void DrawNumber(int StartX, int StartY, int FontSize, int Num, int Type)
    {
        m_DrawRect.x = StartX;
        m_DrawRect.y = StartY;
        m_DrawRect.width = FontSize;
        m_DrawRect.height = FontSize;

        //:
        if (Type == 3)
        {
            if (m_TimeColoTexture != null)
            {
                GUI.DrawTexture(m_DrawRect, m_TimeColoTexture, ScaleMode.StretchToFill, true, 10f);
            }
            return;
        }
        //-
        else if (Type == 4)
        {
            if (m_NumberLineTexture != null)
            {
                GUI.DrawTexture(m_DrawRect, m_NumberLineTexture, ScaleMode.StretchToFill, true, 10f);
            }
            return;
        }

        Texture2D Num2;

        string StrNum;
        if (Type == 0)
        {
            StrNum = "r" + Num;
        }
        else if (Type == 1)
        {
            StrNum = "y" + Num;
        }
        else
        {
            StrNum = "b" + Num;
        }
        //----
        Num2 = LoadResource(StrNum, "UI/Number") as Texture2D; ;

        // Uses Unity's bool conversion on the texture, so a failed load draws nothing.
        if (Num2)
        {
            GUI.DrawTexture(m_DrawRect, Num2, ScaleMode.StretchToFill, true, 10f);
        }
    }

    public void DrawTime(int StartX, int StartY, int TimeValue)
    {
        int FontSize = 64;
        int FontInterval = 40;
        int Minute, Second;

        // Splits the value into minutes and seconds. For example, 125 gives 2 and 5, drawn as
        // "02:05" with five 64 px glyphs placed 40 px apart, so the text spans 224 px.
        Minute = TimeValue / 60;
        Second = TimeValue - Minute * 60;

        DrawNumber(StartX, StartY, FontSize, Minute / 10, 1);
        StartX += FontInterval;
        DrawNumber(StartX, StartY, FontSize, Minute - (Minute / 10) * 10, 1);
        StartX += FontInterval;
        DrawNumber(StartX, StartY, FontSize, 0, 3);
        StartX += FontInterval;
        DrawNumber(StartX, StartY, FontSize, Second / 10, 1);
        StartX += FontInterval;
        DrawNumber(StartX, StartY, FontSize, Second - (Second / 10) * 10, 1);
        StartX += FontInterval;
    }

    /// <summary>
    /// Handles finishing a level. It plays "success", sends "Scene:Menu", stops the clock, and
    /// scores 0–3 stars. It saves the score and unlocks the next level through PlayerPrefs, updates
    /// the best time, sleeps the ball, picks the default result-menu item and switches to
    /// ACHIEVEMENT. GameMode uses the same mapping as MyUpdate, so the keys match that mode's
    /// limits.
    /// </summary>
    public void Success()
    {
        //--語音--
        GlobalSetting.g_SoundManager.SoundPlay("success");
        m_PlatformControl.SendCommand("Scene:Menu");

        int GameMode = 0;
        if (GlobalSetting.g_iGamePlayType == 1)
        {
            GameMode= 1;
        }
        else if (GlobalSetting.g_iGamePlayType == 2)
        {
            GameMode = 3;
        }
        if (GlobalSetting.g_iGamePlayMode == 2)
        {
            GameMode++;
        }

        GlobalSetting.g_bIsStartGamePlayTime = false;
        m_bIsShowFullVersion = false;

        //--關卡評分--
        string szKey;
        int iScore = 0;
        // Mode 1 rates elapsed time, where lower thresholds give more stars. Mode 2 rates the
        // remaining time against the limit minus each threshold. For example, with a limit of 120
        // and a first threshold of 30, more than 90 s left earns 3 stars. Any other mode scores 0.
        if (GlobalSetting.g_iGamePlayMode == 1)
        {
            if (GlobalSetting.g_fGamePlayTime < GlobalSetting.g_fTimeAccording1)
            {
                iScore = 3;
            }
            else if (GlobalSetting.g_fGamePlayTime < GlobalSetting.g_fTimeAccording2)
            {
                iScore = 2;
            }
            else if (GlobalSetting.g_fGamePlayTime < GlobalSetting.g_fTimeAccording3)
            {
                iScore = 1;
            }
        }
        else if (GlobalSetting.g_iGamePlayMode == 2)
        {
            if (GlobalSetting.g_fGamePlayTime > GlobalSetting.g_fSetTimeLimit - GlobalSetting.g_fTimeAccording1)
            {
                iScore = 3;
            }
            else if (GlobalSetting.g_fGamePlayTime > GlobalSetting.g_fSetTimeLimit - GlobalSetting.g_fTimeAccording2)
            {
                iScore = 2;
            }
            else if (GlobalSetting.g_fGamePlayTime > GlobalSetting.g_fSetTimeLimit - GlobalSetting.g_fTimeAccording3)
            {
                iScore = 1;
            }
        }

        // The key holds GameMode and the level number, for example "Level Score 4 7". The score is
        // written only when it beats the stored one, so a worse run never lowers it.
        szKey = "Level Score " + GameMode + " " + GlobalSetting.g_GameLevel;
        int iOldScore = PlayerPrefs.GetInt(szKey, 0);
        if (iOldScore < iScore)
        {
            PlayerPrefs.SetInt(szKey, iScore);
        }

        //--關卡解鎖--
        if (GlobalSetting.g_IsDemoTestMode && m_iLevelImit >= 5)
        {
            // In demo mode with the limit at 5 or more, no level is unlocked and the full-version
            // flag is set instead. Otherwise, when this level is at or past the limit and below
            // the maximum, the stored limit for this GameMode goes up by one, is saved and
            // refreshes m_iLevelImit. GameMode 0 matches no case.
            m_bIsShowFullVersion = true;
        }
        else if (m_iLevelImit <= GlobalSetting.g_GameLevel && m_iLevelImit < m_iMaxLevelImit)
        {
            switch (GameMode)
            {
                case 1:
                    GlobalSetting.g_LevelImitType1++;
                    PlayerPrefs.SetInt("Level Imit Type1", GlobalSetting.g_LevelImitType1);
                    m_iLevelImit = GlobalSetting.g_LevelImitType1;
                    break;
                case 2:
                    GlobalSetting.g_LevelImitType2++;
                    PlayerPrefs.SetInt("Level Imit Type2", GlobalSetting.g_LevelImitType2);
                    m_iLevelImit = GlobalSetting.g_LevelImitType2;
                    break;
                case 3:
                    GlobalSetting.g_LevelImitType3++;
                    PlayerPrefs.SetInt("Level Imit Type3", GlobalSetting.g_LevelImitType3);
                    m_iLevelImit = GlobalSetting.g_LevelImitType3;
                    break;
                case 4:
                    GlobalSetting.g_LevelImitType4++;
                    PlayerPrefs.SetInt("Level Imit Type4", GlobalSetting.g_LevelImitType4);
                    m_iLevelImit = GlobalSetting.g_LevelImitType4;
                    break;
            }
        }

        //--最佳時間--
        szKey = "Level Best Time " + GameMode + " " + GlobalSetting.g_GameLevel;
        // A stored 0 means no record. In mode 1 a lower elapsed time is better, and in mode 2 more
        // remaining time is better. g_fBestTime changes only when the record is beaten, so
        // otherwise it keeps its earlier value.
        float fOldBestTime = PlayerPrefs.GetFloat(szKey, 0f);
        if (GlobalSetting.g_iGamePlayMode == 1)
        {
            if (fOldBestTime > GlobalSetting.g_fGamePlayTime || fOldBestTime <= 0f)
            {
                GlobalSetting.g_fBestTime = GlobalSetting.g_fGamePlayTime;
                PlayerPrefs.SetFloat(szKey, GlobalSetting.g_fGamePlayTime);
            }
        }
        else if (GlobalSetting.g_iGamePlayMode == 2)
        {
            if (fOldBestTime < GlobalSetting.g_fGamePlayTime || fOldBestTime <= 0f)
            {
                GlobalSetting.g_fBestTime = GlobalSetting.g_fGamePlayTime;
                PlayerPrefs.SetFloat(szKey, GlobalSetting.g_fGamePlayTime);
            }
        }

        GlobalSetting.g_BallControl.SleepBall();

        //--成就選單預設選項--
        GlobalSetting.g_iAchievementMenuIndex = 2;
        // The default selection is Next (2). If the level is still at or past the limit after
        // unlocking, the default becomes Retry (1) while the limit is below the maximum, or Menu
        // (0) at the maximum, matching what AchievementGUI makes selectable.
        if (GlobalSetting.g_GameLevel >= m_iLevelImit)
        {
            if (m_iLevelImit < m_iMaxLevelImit)
            {
                GlobalSetting.g_iAchievementMenuIndex = 1;
            }
            else
            {
                GlobalSetting.g_iAchievementMenuIndex = 0;
            }
        }
        
        GlobalSetting.g_GameState = GameState.ACHIEVEMENT;
    }
    
    /// <summary>
    /// Draws iValue without leading zeros and moves 30 px per digit. It returns the x of the last
    /// digit drawn, and DrawProgress continues from there. It tests powers of ten from 10⁴ down to
    /// 1 and draws only from the first power not greater than the value.
    /// </summary>
    public int DrawScoreboard(int iStartX, int iStartY, int iValue, int iType)
    {
        int FontInterval = 48;
        int NumInterval = 30;

        int EraseValue;
        EraseValue = iValue;
        int Base = 0;
        int Num = 0;

        int iNowLength = 4;
        //0
        if (iValue <= 0)
        {
            // Zero or a negative value draws a single "0" and returns the start x unchanged.
            DrawNumber(iStartX, iStartY, FontInterval, 0, iType);

            return iStartX;
        }

        // Example: 305 skips 10000 and 1000, then draws 3 (remainder 5), 0 (5 / 10 = 0) and 5. The
        // x advances after every digit except the units, so the returned x is the units digit's
        // position.
        for (; iNowLength >= 0; iNowLength--)
        {
            Base = (int)Mathf.Pow(10, iNowLength);
            if (iValue >= Base)
            {
                if (EraseValue > 0)
                {
                    // Takes the digit at this power and removes it from the remainder. Once the
                    // remainder reaches 0, the lower powers draw 0 without dividing.
                    Num = EraseValue / Base;
                    EraseValue = EraseValue - (Num * Base);
                }
                else
                {
                    Num = 0;
                }
                DrawNumber(iStartX, iStartY, FontInterval, Num, iType);

                if (iNowLength != 0)
                {
                    iStartX = iStartX + NumInterval;
                }
            }
        }

        return iStartX;
    }
    
    /// <summary>
    /// Draws "value-max" in type 2 digits with a dash between them, and returns early when the
    /// maximum is 0 or less. For example, value 3 and max 12 from x 0 put the 3 at 0, the dash at
    /// 30, and the 1 and 2 of 12 at 60 and 90.
    /// </summary>
    public void DrawProgress(int iStartX, int iStartY, int iValue, int iMaxValue)
    {
        if (iMaxValue <= 0)
        {
            return;
        }
        
        //----
        int FontInterval = 30;
        iStartX = DrawScoreboard(iStartX, iStartY, iValue, 2);

        iStartX += FontInterval;
        DrawNumber(iStartX, iStartY, 48, 0, 4);
        iStartX += FontInterval;

        iStartX = DrawScoreboard(iStartX, iStartY, iMaxValue, 2);

        iStartX += FontInterval;
    }
    #endregion
    
    #region Event Function
    //----操作鍵----
    public override void OnKeyAUp()
    {
        // In the pause menu, "up" moves to the previous item and stops at 0 without wrapping. All
        // other states ignore it.
        switch (GlobalSetting.g_GameState)
        {
            case GameState.PAUSE_GAME:
                GlobalSetting.g_iPauseMenuIndex--;
                if (GlobalSetting.g_iPauseMenuIndex < 0) { GlobalSetting.g_iPauseMenuIndex = 0; }
                if (GlobalSetting.g_iPauseMenuIndex > 2) { GlobalSetting.g_iPauseMenuIndex = 2; }

                break;
            case GameState.PLAY_GAME:
                break;
            case GameState.ACHIEVEMENT:
                break;
        }
    }

    /// <summary>
    /// In the pause menu, "down" moves to the next item and stops at 2 without wrapping.
    /// </summary>
    public override void OnKeyADown()
    {
        switch (GlobalSetting.g_GameState)
        {
            case GameState.PAUSE_GAME:
                GlobalSetting.g_iPauseMenuIndex++;
                if (GlobalSetting.g_iPauseMenuIndex < 0) { GlobalSetting.g_iPauseMenuIndex = 0; }
                if (GlobalSetting.g_iPauseMenuIndex > 2) { GlobalSetting.g_iPauseMenuIndex = 2; }
                break;
            case GameState.PLAY_GAME:
                break;
            case GameState.ACHIEVEMENT:
                break;
        }
    }

    /// <summary>
    /// On the result screen, "left" wraps. For example, with a menu size of 1, moving left from 0
    /// goes to 1. The size is whatever AchievementGUI last set.
    /// </summary>
    public override void OnKeyALeft()
    {
        switch (GlobalSetting.g_GameState)
        {
            case GameState.PAUSE_GAME:
                break;
            case GameState.PLAY_GAME:
                break;
            case GameState.ACHIEVEMENT:
                GlobalSetting.g_iAchievementMenuIndex--;
                if (GlobalSetting.g_iAchievementMenuIndex < 0) { GlobalSetting.g_iAchievementMenuIndex = m_iAchievementMenuSize; }
                if (GlobalSetting.g_iAchievementMenuIndex > m_iAchievementMenuSize) { GlobalSetting.g_iAchievementMenuIndex = 0; }
                break;
        }
    }

    /// <summary>
    /// On the result screen, "right" wraps past m_iAchievementMenuSize back to 0.
    /// </summary>
    public override void OnKeyARight()
    {
        switch (GlobalSetting.g_GameState)
        {
            case GameState.PAUSE_GAME:					
                break;
            case GameState.PLAY_GAME:
                break;
            case GameState.ACHIEVEMENT:
                GlobalSetting.g_iAchievementMenuIndex++;
                if (GlobalSetting.g_iAchievementMenuIndex < 0) { GlobalSetting.g_iAchievementMenuIndex = m_iAchievementMenuSize; }
                if (GlobalSetting.g_iAchievementMenuIndex > m_iAchievementMenuSize) { GlobalSetting.g_iAchievementMenuIndex = 0; }
                break;
        }
    }
    
    /// <summary>
    /// Escape toggles pause from both the play and the pause state. GamePause also requires
    /// workflow index 5.
    /// </summary>
    public override void OnKeyEsc()
    {
        switch (GlobalSetting.g_GameState)
        {
            case GameState.PAUSE_GAME:
                GamePause();
                break;
            case GameState.PLAY_GAME:
                GamePause();
                break;
            case GameState.ACHIEVEMENT:
                break;
        }

    }

    /// <summary>
    /// Confirms the current selection. It first clears all effect flags and mirrors, then acts on
    /// the state. In WAIT it skips the wait. The pause and result menus restore the default ambient
    /// light and normal time, then set g_iWorkflowIndex and return to WAIT.
    /// </summary>
    public override void OnKeySelect()
    {
        //狀態暫存
        m_bIsNowPlatformControl = false;
        m_bIsNowEarthquake = false;
        m_bIsNowSurround = false;
        m_bIsNowNight = false;
        m_bIsNowMeteoriteShower = false;
        m_bIsNowPowerFailure = false;
        //狀態
        GlobalSetting.g_bIsPlatformControl = false;
        GlobalSetting.g_bIsEarthquake = false;
        GlobalSetting.g_bIsSurround = false;
        GlobalSetting.g_bIsNight = false;
        GlobalSetting.g_bIsMeteoriteShower = false;
        GlobalSetting.g_bIsPowerFailure = false;

        switch (GlobalSetting.g_GameState)
        {
            case GameState.WAIT:
                // Any value above the 2 or 3 s wait makes WaitUpdate move on to START_GAME on the
                // next frame in workflow 4 or 5.
                m_fWaitTime = 500f;
                break;
            case GameState.PAUSE_GAME:
                if (RenderSettings.ambientLight != m_AmbientLight)
                {
                    RenderSettings.ambientLight = m_AmbientLight;
                }

                // Pause menu: Retry (0) goes to workflow 4, Back (1) to workflow 3 and Quit (2) to
                // workflow 0. Back and Quit also zero the wait timer.
                if (GlobalSetting.g_iPauseMenuIndex == 0)
                {
                    Time.timeScale = 1f;
                    GlobalSetting.g_GameState = GameState.WAIT;
                    GlobalSetting.g_iWorkflowIndex = 4;
                }
                else if (GlobalSetting.g_iPauseMenuIndex == 1)
                {
                    Time.timeScale = 1f;
                    m_fWaitTime = 0f;
                    GlobalSetting.g_iWorkflowIndex = 3;
                    GlobalSetting.g_GameState = GameState.WAIT;
                }
                else if (GlobalSetting.g_iPauseMenuIndex == 2)
                {
                    Time.timeScale = 1f;
                    m_fWaitTime = 0f;
                    GlobalSetting.g_iWorkflowIndex = 0;
                    GlobalSetting.g_GameState = GameState.WAIT;
                }

                break;
            case GameState.PLAY_GAME:
                break;
            case GameState.ACHIEVEMENT:

                if (RenderSettings.ambientLight != m_AmbientLight)
                {
                    RenderSettings.ambientLight = m_AmbientLight;
                }

                // Result menu: Menu (0) goes to workflow 3. Retry (1) first refills the countdown
                // to g_fSetTimeLimit when timer type 1 is used, then goes to workflow 4.
                if (GlobalSetting.g_iAchievementMenuIndex == 0)
                {
                    Time.timeScale = 1f;
                    GlobalSetting.g_GameState = GameState.WAIT;
                    GlobalSetting.g_iWorkflowIndex = 3;
                }
                else if (GlobalSetting.g_iAchievementMenuIndex == 1)
                {
                    if (GlobalSetting.g_iGamePlayTimeType == 1)
                    {
                        GlobalSetting.g_fGamePlayTime = GlobalSetting.g_fSetTimeLimit;
                    }
                    Time.timeScale = 1f;
                    GlobalSetting.g_GameState = GameState.WAIT;
                    GlobalSetting.g_iWorkflowIndex = 4;
                }
                else if (GlobalSetting.g_iAchievementMenuIndex == 2)
                {
                    // Next (2) advances only while the current level is not past the unlocked
                    // limit. It raises g_GameLevel by one, zeroes the wait timer and returns to
                    // WAIT in workflow 4. Otherwise nothing changes.
                    if (GlobalSetting.g_GameLevel <= m_iLevelImit)
                    {
                        GlobalSetting.g_iWorkflowIndex = 4;
                        GlobalSetting.g_GameLevel++;
                        Time.timeScale = 1f;
                        m_fWaitTime = 0f;
                        GlobalSetting.g_GameState = GameState.WAIT;
                    }
                }

                break;
        }
    }
    #endregion
}
