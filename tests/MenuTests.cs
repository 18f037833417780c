/*
 * Drives the menu screens with GameTest's scripted input (waits, fifo platform messages, clicks,
 * pad packets, enter) and checks the results through GlobalSetting's static fields, the recorded
 * drawing and the commands sent to the platform. The asserts pin workflow index 0 as the main
 * menu, 1 as game type, 2 as mode, 3 as level select, 4 as loading and 6 as options. Later tests
 * skip the scripts and call a workflow's key handlers or LateUpdate on the live object after
 * setting its cursor by hand, to pin wrap-around and page rules. Tests that need saved progress
 * write PlayerPrefs first and then rerun GlobalSetting.Start so the values are read as at launch.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens: main menu, game type and mode, level select, options, and the controller and
/// platform messages that drive them; then the rules behind them, called on the live objects.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The 0.5 s wait lets the main menu appear before keys count. One Down puts the cursor on
    /// index 1 and Select opens options, and the 0.7 s wait covers the screen change so the assert
    /// sees workflow 6.
    /// </summary>
    static void OpenOptions()
    {
        Run("wait 0.5", "fifo Key:Down", "fifo Key:Select", "wait 0.7");
        Assert.Equal(6, GlobalSetting.g_iWorkflowIndex);
    }

    static Transform LevelPart(int iButton, string szPart)
    {
        // Buttons are named from LevelButton1 upward, so on page 0 iButton is one more than the
        // grid cursor index. Transform.Find returns null for a missing path, and callers then fail
        // when they dereference it.
        return GlobalSetting.g_MainProcess.transform.root.Find("Scene-SelectionLevel/LevelButton" + iButton + "/" + szPart);
    }

    /// <summary>
    /// A fresh GlobalSetting.Start, as at launch, reading the saved prefs.
    /// </summary>
    static void RestartSettings()
    {
        // This only runs Start again on the existing component, so PlayerPrefs must be written
        // before the call for new values to be picked up.
        GlobalSetting.g_MainProcess.GetComponent<GlobalSetting>().Start();
    }

    [Fact]
    public void StartShowsMainMenuAndKeepsTrialDemo()
    {
        // The trial answer is still queued after the first frame.
        GlobalSetting.g_IsDemoTestMode = false;
        // The flag was cleared just above, so finding it true after the wait shows the startup
        // flow set it again rather than it keeping a leftover value.
        Run("wait 0.5");
        Assert.Equal("button", Drawn("MU_PlayGame_cn").m_szKind);
        Assert.Equal("button", Drawn("MU_Option_cn").m_szKind);
        Assert.Equal("button", Drawn("MU_Exit_cn").m_szKind);
        List<string> aSent = Sent();
        // Each of these platform commands must appear somewhere in the sent list; their order is
        // not checked.
        foreach (string szCmd in new string[] { "Scene:Menu", "CopyRight", "Version", "DeviceType" })
        {
            Assert.Contains(szCmd, aSent);
        }
        Assert.True(GlobalSetting.g_IsDemoTestMode);
        Assert.NotNull(Drawn("MU_FullVersion_cn"));
    }

    [Fact]
    public void MainMenuCursorIsClamped()
    {
        // Up at index 0 stays at 0, and four Downs stop at 3 rather than wrapping, so the main
        // menu cursor is clamped to 0..3.
        Run("wait 0.5", "fifo Key:Up");
        Assert.Equal(0, GlobalSetting.g_iMainMenuIndex);
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Down", "fifo Key:Down");
        Assert.Equal(3, GlobalSetting.g_iMainMenuIndex);
        Run("fifo Key:Up");
        Assert.Equal(2, GlobalSetting.g_iMainMenuIndex);
    }

    [Theory]
    [InlineData("MU_PlayGame_cn", 1, "SGTU_Balance_cn")]
    [InlineData("MU_Option_cn", 6, "OU_Option_cn")]
    public void MainMenuButtonOpensScreen(string szButton, int iWorkflow, string szShown)
    {
        Run("wait 0.5");
        Rect r = Drawn(szButton).m_Rect;
        // Clicks the centre of the rectangle recorded when the button was drawn; for example, a
        // rect at (100, 200) sized 80 by 40 is clicked at (140, 220).
        Run("click " + (r.x + r.width / 2) + " " + (r.y + r.height / 2), "wait 0.7");
        Assert.Equal(iWorkflow, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn(szShown));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainMenuExitClosesGame(bool bClick)
    {
        Run("wait 0.5");
        if (bClick)
        {
            Rect r = Drawn("MU_Exit_cn").m_Rect;
            Run("click " + (r.x + r.width / 2) + " " + (r.y + r.height / 2));
        }
        else
        {
            // Two Downs from index 0 reach index 2, the Exit entry, so Select takes the same path
            // as the click.
            Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Select");
        }
        Assert.Contains("CloseGame", Sent());
        Assert.True(Player.g_bQuit);
    }

    [Fact]
    public void GameTypeAndModeSelectionMovesOn()
    {
        // The first Select on the main menu opens the game type screen with type 1 chosen. There,
        // one Down and Select picks type 2 and moves to the mode screen, workflow 2.
        Run("wait 0.5", "fifo Key:Select", "wait 0.7");
        Assert.Equal(1, GlobalSetting.g_iGamePlayType);
        Run("fifo Key:Down", "fifo Key:Select", "wait 0.7");
        Assert.Equal(2, GlobalSetting.g_iGamePlayType);
        Assert.Equal(2, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn("SGMU_TimeAttack_cn"));
        // Three Downs leave the mode cursor at 3, and one Up brings it to 2. Selecting mode 2
        // opens level select, workflow 3.
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Down");
        Assert.Equal(3, GlobalSetting.g_iGamePlayMode);
        Run("fifo Key:Up", "fifo Key:Select", "wait 0.7");
        Assert.Equal(2, GlobalSetting.g_iGamePlayMode);
        Assert.Equal(3, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn("SGTU_GEM_cn"));
    }

    [Fact]
    public void GameTypeAndModeBackReturns()
    {
        Run("wait 0.5", "fifo Key:Select", "wait 0.7", "fifo Key:Select", "wait 0.7");
        Assert.Equal(1, GlobalSetting.g_iGamePlayType);
        Assert.Equal(2, GlobalSetting.g_iWorkflowIndex);
        // On the mode screen, two Downs reach the entry that goes back to workflow 1 while keeping
        // type 1. On the type screen, three Downs reach the entry that returns to the main menu.
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Select", "wait 0.7");
        Assert.Equal(1, GlobalSetting.g_iWorkflowIndex);
        Assert.Equal(1, GlobalSetting.g_iGamePlayType);
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Down", "fifo Key:Select", "wait 0.7");
        Assert.Equal(0, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn("MU_PlayGame_cn"));
    }

    [Fact]
    public void LevelGridMovesAndPages()
    {
        OpenLevels(1, 1);
        // The grid is five columns wide: Right from 0 gives 1, and Down gives 6. Down from 6 lands
        // on 10 and Right on 11, the two page controls below the grid.
        Run("fifo Key:Right", "fifo Key:Down");
        Assert.Equal(6, GlobalSetting.g_iLevelMenuIndex);
        Run("fifo Key:Down", "fifo Key:Right", "fifo Key:Select");
        // Selecting 11 turns to page 1, where the first button shows level 11 with its b face.
        // Left then moves to 10, and Select turns back to page 0, all without leaving workflow 3.
        Assert.Equal(11, GlobalSetting.g_iLevelMenuIndex);
        Assert.Equal(1, GlobalSetting.g_iSetPage);
        Assert.Equal("Level_b11", LevelPart(1, "SGLU_LevelButton").renderer.material.name);
        Run("fifo Key:Left", "fifo Key:Select");
        Assert.Equal(0, GlobalSetting.g_iSetPage);
        Assert.Equal("Level_r1", LevelPart(1, "SGLU_LevelButton").renderer.material.name);
        Assert.Equal(3, GlobalSetting.g_iWorkflowIndex);
    }

    [Fact]
    public void LockedLevelIsRefused()
    {
        OpenLevels(1, 1);
        // Cursor index 3 is level 4, which is not open with default progress, so Select leaves
        // both the cursor and the workflow unchanged.
        Run("fifo Key:Right", "fifo Key:Right", "fifo Key:Right", "fifo Key:Select", "wait 0.7");
        Assert.Equal(3, GlobalSetting.g_iLevelMenuIndex);
        Assert.Equal(3, GlobalSetting.g_iWorkflowIndex);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UnlockedLevelStartsLoading(bool bClick)
    {
        // Raising the saved unlock level to 2 and rereading the prefs opens level 2. Both the
        // click and the Right-then-Select path then start it, moving to loading, workflow 4.
        PlayerPrefs.SetInt("Level Imit Type1", 2);
        RestartSettings();
        OpenLevels(1, 1);
        if (bClick)
        {
            // LevelButton2 at world (-4, 3, 0).
            Run("click 515 266");
        }
        else
        {
            Run("fifo Key:Right", "fifo Key:Select");
        }
        Assert.Equal(4, GlobalSetting.g_iWorkflowIndex);
        Assert.Equal(2, GlobalSetting.g_GameLevel);
    }

    [Fact]
    public void LevelFacesFollowSavedProgress()
    {
        // Saved progress here opens levels up to 3, scores level 1 at 3 and scores level 2 at 1.
        // Open levels get an r face and level 4 a b face. Level 1 shows StateIcon3, level 2 shows
        // StateIcon1, unscored level 3 shows no first icon, and level 4 reuses StateIcon1 with the
        // StateLock material.
        PlayerPrefs.SetInt("Level Imit Type1", 3);
        PlayerPrefs.SetInt("Level Score 1 1", 3);
        PlayerPrefs.SetInt("Level Score 1 2", 1);
        RestartSettings();
        OpenLevels(1, 1);
        Assert.Equal("Level_r1", LevelPart(1, "SGLU_LevelButton").renderer.material.name);
        Assert.Equal("Level_r3", LevelPart(3, "SGLU_LevelButton").renderer.material.name);
        Assert.Equal("Level_b4", LevelPart(4, "SGLU_LevelButton").renderer.material.name);
        Assert.True(LevelPart(1, "StateIcon3").gameObject.active);
        Assert.True(LevelPart(2, "StateIcon1").gameObject.active);
        Assert.False(LevelPart(2, "StateIcon2").gameObject.active);
        Assert.False(LevelPart(3, "StateIcon1").gameObject.active);
        Assert.True(LevelPart(4, "StateIcon1").gameObject.active);
        Assert.Equal("StateLock", LevelPart(4, "StateIcon1").renderer.material.name);
        Assert.False(LevelPart(4, "StateIcon2").gameObject.active);
    }

    [Fact]
    public void OptionsMoveDefaultAndSave()
    {
        OpenOptions();
        SoundManager sound = GlobalSetting.g_SoundManager;
        // Option cursor indices as these asserts use them: 0 is music, 1 is sound, 2 is
        // resolution, 3 saves and returns to the main menu, and 4 resets defaults. Left on
        // resolution lands on 0, which is 800 wide.
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Left");
        Assert.Equal(0f, GlobalSetting.g_fResValue);
        Assert.Equal(800, Screen.width);
        // Three Ups from 2 go to 1, then 0, then wrap to 3, and Left moves to 4. Select there
        // resets both volumes and the resolution to 0.5, which is 720 high.
        Run("fifo Key:Up", "fifo Key:Up", "fifo Key:Up", "fifo Key:Left", "fifo Key:Select");
        Assert.Equal(0.5f, sound.m_fMusicVolume);
        Assert.Equal(0.5f, sound.m_fSoundVolume);
        Assert.Equal(0.5f, GlobalSetting.g_fResValue);
        Assert.Equal(720, Screen.height);
        // Down from 4 wraps to 0. Right adds 0.1 to music (0.6), and Left takes 0.1 from sound
        // (0.4) and steps resolution from 0.5 down to 0. Down to 3 and Select then writes
        // PlayerPrefs and returns to workflow 0.
        Run("fifo Key:Down", "fifo Key:Right", "fifo Key:Down", "fifo Key:Left", "fifo Key:Down", "fifo Key:Left");
        Assert.Equal(0.6f, sound.m_fMusicVolume, 4);
        Assert.Equal(0.4f, sound.m_fSoundVolume, 4);
        Run("fifo Key:Down", "fifo Key:Select", "wait 0.7");
        Assert.Equal(0, GlobalSetting.g_iWorkflowIndex);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Music Volume", -1), 4);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Sound Volume", -1), 4);
        Assert.Equal(0f, PlayerPrefs.GetFloat("ResolutionLevel", -1));

        // Overwriting the live values and rerunning both Start methods shows that the saved prefs,
        // not the values in memory, decide the volumes and resolution; resolution 0 gives 480
        // high.
        sound.m_fMusicVolume = 1;
        sound.m_fSoundVolume = 1;
        GlobalSetting.g_fResValue = 1;
        sound.Start();
        RestartSettings();
        Assert.Equal(0.6f, sound.m_fMusicVolume, 4);
        Assert.Equal(0.4f, sound.m_fSoundVolume, 4);
        Assert.Equal(0f, GlobalSetting.g_fResValue);
        Assert.Equal(480, Screen.height);
    }

    [Fact]
    public void LaunchVolumesStepDownWithinRange()
    {
        OpenOptions();
        SoundManager sound = GlobalSetting.g_SoundManager;
        // Each Left takes 0.1 off, so the expected 0.6 and 0.7 are one step below the volumes in
        // place when options open.
        Run("fifo Key:Left", "fifo Key:Down", "fifo Key:Left");
        Assert.Equal(0.6f, sound.m_fMusicVolume, 4);
        Assert.Equal(0.7f, sound.m_fSoundVolume, 4);
    }

    [Fact]
    public void DeviceStatusShowsNoticeAndPausesPlay()
    {
        // DevStat:0 shows the lost-contact notice on the menu, and DevStat:1 removes it. The same
        // 0 message during play moves the game to PAUSE_GAME.
        Run("wait 0.5", "fifo DevStat:0");
        Assert.NotNull(Drawn("LostContact_1P_cn"));
        Run("fifo DevStat:1");
        Assert.Null(Drawn("LostContact_1P_cn"));
        PlayLevel(1, 1, 1);
        Run("fifo DevStat:0");
        Assert.Equal(GameState.PAUSE_GAME, GlobalSetting.g_GameState);
    }

    [Fact]
    public void DeviceTypeAndVersionAreKept()
    {
        // The device-type text is mapped onto the DeviceType enum, while the version text is
        // stored exactly as sent.
        Run("fifo DeviceType:EvritraHS", "fifo Version:1.2");
        Assert.Equal(DeviceType.LenovoHS, GlobalSetting.g_DeviceType);
        Assert.Equal("1.2", GlobalSetting.g_szFifoIntVersion);
    }

    [Theory]
    [InlineData("EvritraKey:Home", "CloseVelnevoAPP")]
    [InlineData("CloseGame", null)]
    public void PlatformMessageQuits(string szMsg, string szSent)
    {
        // Both messages set the player's quit flag. Only the key message must also send a close
        // command back, so the CloseGame row passes null to skip that check.
        Run("wait 0.5", "fifo " + szMsg);
        Assert.True(Player.g_bQuit);
        if (szSent != null)
        {
            Assert.Contains(szSent, Sent());
        }
    }

    [Fact]
    public void GamepadMovesAndSelects()
    {
        // Each pad packet has twelve comma-separated fields in g_aPadKeys order. Field 3 (DOWN)
        // moves the cursor to 1, and field 7 (D) selects it, opening options, workflow 6.
        Run("wait 0.5", "fifo DeviceType:EvritraHS", "pad 0,0,0,1,0,0,0,0,0,0,0,0");
        Assert.Equal(1, GlobalSetting.g_iMainMenuIndex);
        Run("pad 0,0,0,0,0,0,0,1,0,0,0,0", "wait 0.7");
        Assert.Equal(6, GlobalSetting.g_iWorkflowIndex);
    }

    [Fact]
    public void EnterSelects()
    {
        // The enter command acts as Select on the first main-menu entry and opens the game type
        // screen.
        Run("wait 0.5", "enter", "wait 0.7");
        Assert.Equal(1, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn("SGTU_Balance_cn"));
    }

    /// <summary>
    /// Field names in packet order, so g_aPadKeys[i] is the key read from field i.
    /// </summary>
    static readonly string[] g_aPadKeys = { "L", "R", "UP", "DOWN", "LEFT", "RIGHT", "B", "D", "C", "A", "BACK", "MENU" };

    static void SetPadString(string szPacket)
    {
        // Writes MainProcess's private static packet string by reflection. The field name must
        // match exactly, or GetField returns null and the SetValue call throws.
        typeof(MainProcess).GetField("sEvritraString", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, szPacket);
    }

    /// <summary>
    /// Builds iCount comma-joined fields, all "0" except iField. For example, Packet(3, "1", 12) is
    /// "0,0,0,1,0,0,0,0,0,0,0,0", and an iField outside 0..iCount-1 gives all zeros.
    /// </summary>
    static string Packet(int iField, string szValue, int iCount)
    {
        string[] aField = new string[iCount];
        for (int i = 0; i < iCount; i++)
        {
            aField[i] = i == iField ? szValue : "0";
        }
        return string.Join(",", aField);
    }

    [Fact]
    public void PadKeyStatusReadsItsField()
    {
        // For each field, value 1 reads as pressed only for that key with the true flag, and value
        // 2 only with the false flag. The last checks show that "A1" also reads field 9, and that
        // packets of 11 or 13 fields or an empty string read as not pressed.
        for (int i = 0; i < 12; i++)
        {
            SetPadString(Packet(i, "1", 12));
            for (int j = 0; j < 12; j++)
            {
                Assert.Equal(i == j, MainProcess.DetectEvritraJYKeyStatus(g_aPadKeys[j], true));
                Assert.False(MainProcess.DetectEvritraJYKeyStatus(g_aPadKeys[j], false));
            }
            SetPadString(Packet(i, "2", 12));
            Assert.True(MainProcess.DetectEvritraJYKeyStatus(g_aPadKeys[i], false));
            Assert.False(MainProcess.DetectEvritraJYKeyStatus(g_aPadKeys[i], true));
        }
        SetPadString(Packet(9, "1", 12));
        Assert.True(MainProcess.DetectEvritraJYKeyStatus("A1", true));
        SetPadString(Packet(3, "1", 11));
        Assert.False(MainProcess.DetectEvritraJYKeyStatus("DOWN", true));
        SetPadString(Packet(3, "1", 13));
        Assert.False(MainProcess.DetectEvritraJYKeyStatus("DOWN", true));
        SetPadString(string.Empty);
        Assert.False(MainProcess.DetectEvritraJYKeyStatus("DOWN", true));
    }

    /// <summary>
    /// Places the level cursor at iFrom, runs one handler and returns where it left the cursor, so
    /// each table row is checked from a known start.
    /// </summary>
    static int LevelMove(Action move, int iFrom)
    {
        GlobalSetting.g_iLevelMenuIndex = iFrom;
        move();
        return GlobalSetting.g_iLevelMenuIndex;
    }

    [Fact]
    public void LevelCursorWrapsAtEdges()
    {
        OpenLevels(1, 1);
        SelectionLevelWorkflow wf = GlobalSetting.g_SelectionLevelWorkflow;
        Action up = wf.OnKeyAUp, down = wf.OnKeyADown, left = wf.OnKeyALeft, right = wf.OnKeyARight;
        // Each row is {from, to}. Indices 0..4 are the top row, 5..9 the second row, and 10 and 11
        // the page controls. Up from the top row reaches a page control, except the middle column,
        // which goes to 7; Down mirrors that. Left and Right wrap within a row and swap between 10
        // and 11.
        int[,] aUp = { { 0, 10 }, { 1, 10 }, { 2, 7 }, { 3, 11 }, { 4, 11 }, { 6, 1 }, { 10, 5 }, { 11, 8 } };
        int[,] aDown = { { 5, 10 }, { 6, 10 }, { 7, 2 }, { 8, 11 }, { 9, 11 }, { 1, 6 }, { 10, 0 }, { 11, 3 } };
        int[,] aLeft = { { 0, 4 }, { 3, 2 }, { 5, 9 }, { 10, 11 }, { 11, 10 } };
        int[,] aRight = { { 4, 0 }, { 1, 2 }, { 9, 5 }, { 10, 11 }, { 11, 10 } };
        foreach (Tuple<Action, int[,]> dir in new[] { Tuple.Create(up, aUp), Tuple.Create(down, aDown), Tuple.Create(left, aLeft), Tuple.Create(right, aRight) })
        {
            for (int i = 0; i < dir.Item2.GetLength(0); i++)
            {
                Assert.Equal(dir.Item2[i, 1], LevelMove(dir.Item1, dir.Item2[i, 0]));
            }
        }
        // LateUpdate wraps an out-of-range cursor: -1 becomes 11, and 12 becomes 0.
        GlobalSetting.g_iLevelMenuIndex = -1;
        wf.LateUpdate();
        Assert.Equal(11, GlobalSetting.g_iLevelMenuIndex);
        GlobalSetting.g_iLevelMenuIndex = 12;
        wf.LateUpdate();
        Assert.Equal(0, GlobalSetting.g_iLevelMenuIndex);
    }

    [Fact]
    public void LevelPagesStopAtEnds()
    {
        OpenLevels(1, 1);
        SelectionLevelWorkflow wf = GlobalSetting.g_SelectionLevelWorkflow;
        // Three selects on 11 stop at page 2, so page 2 is the last. One select on 10 goes back to
        // page 1 and stays in level select, and a select on 10 when already on page 0 leaves for
        // the mode screen, workflow 2.
        GlobalSetting.g_iLevelMenuIndex = 11;
        wf.OnKeySelect();
        wf.OnKeySelect();
        wf.OnKeySelect();
        Assert.Equal(2, GlobalSetting.g_iSetPage);
        GlobalSetting.g_iLevelMenuIndex = 10;
        wf.OnKeySelect();
        Assert.Equal(1, GlobalSetting.g_iSetPage);
        Assert.Equal(3, GlobalSetting.g_iWorkflowIndex);
        wf.OnKeySelect();
        wf.OnKeySelect();
        Assert.Equal(0, GlobalSetting.g_iSetPage);
        Assert.Equal(2, GlobalSetting.g_iWorkflowIndex);
    }

    /// <summary>
    /// Same pattern as LevelMove, applied to the options cursor.
    /// </summary>
    static int OptionMove(Action move, int iFrom)
    {
        GlobalSetting.g_iOptionMenuIndex = iFrom;
        move();
        return GlobalSetting.g_iOptionMenuIndex;
    }

    [Fact]
    public void OptionCursorWraps()
    {
        OpenOptions();
        OptionWorkflow wf = GlobalSetting.g_OptionWorkflow;
        // Up from 3 or 4 reaches 2, and Up from 0 wraps to 3. Down from 3 or 4 wraps to 0. Left
        // and Right swap between 3 and 4, so those two sit side by side below the resolution
        // entry.
        Assert.Equal(2, OptionMove(wf.OnKeyAUp, 4));
        Assert.Equal(2, OptionMove(wf.OnKeyAUp, 3));
        Assert.Equal(3, OptionMove(wf.OnKeyAUp, 0));
        Assert.Equal(0, OptionMove(wf.OnKeyADown, 3));
        Assert.Equal(0, OptionMove(wf.OnKeyADown, 4));
        Assert.Equal(4, OptionMove(wf.OnKeyALeft, 3));
        Assert.Equal(3, OptionMove(wf.OnKeyALeft, 4));
        Assert.Equal(4, OptionMove(wf.OnKeyARight, 3));
        Assert.Equal(3, OptionMove(wf.OnKeyARight, 4));
    }

    [Theory]
    [InlineData(false, 0.2f, 0f, 800, 480)]
    [InlineData(true, 1f, 1f, 1280, 720)]
    [InlineData(false, 0.97f, 0.5f, 1280, 720)]
    [InlineData(true, 0.3f, 0.8f, 1366, 768)]
    public void ResolutionStepSnaps(bool bRight, float fFrom, float fTo, int iWidth, int iHeight)
    {
        OpenOptions();
        OptionWorkflow wf = GlobalSetting.g_OptionWorkflow;
        GlobalSetting.g_iOptionMenuIndex = 2;
        GlobalSetting.g_fResValue = fFrom;
        if (bRight)
        {
            wf.OnKeyARight();
        }
        else
        {
            wf.OnKeyALeft();
        }
        Assert.Equal(fTo, GlobalSetting.g_fResValue);
        Assert.Equal(iWidth, Screen.width);
        Assert.Equal(iHeight, Screen.height);
    }
}
