/*
 * Plays levels through GameTest's PlayLevel and scripted tilt, polls GlobalSetting.g_GameState
 * until the results state, and then checks saved PlayerPrefs, results buttons, the last command
 * sent to the platform, the camera and the sound channel lists. PlayRuleTests calls the pieces
 * behind play on their own: AccFilter, the controller's FixedUpdate through reflection, and
 * TheGameWorkflow's Success and digit drawing. SoundManager's private static lists are read by
 * reflection, so their field names must match. State passes between steps through GlobalSetting
 * statics and PlayerPrefs, so prefs written before PlayLevel are what the load reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Loading a level, playing it to a result, pause and results menus, camera and sound.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Polls in 0.25 s steps for at most 40 steps, which is 10 s of game time, and stops early once
    /// results show. The final assert fails the test if that state never arrives.
    /// </summary>
    static void WaitForResults()
    {
        for (int i = 0; i < 40 && GlobalSetting.g_GameState != GameState.ACHIEVEMENT; i++)
        {
            Run("wait 0.25");
        }
        Assert.Equal(GameState.ACHIEVEMENT, GlobalSetting.g_GameState);
    }

    /// <summary>
    /// The indexer throws ArgumentOutOfRangeException on an empty list, so callers rely on at least
    /// one command having been sent.
    /// </summary>
    static string Last(List<string> aSent)
    {
        return aSent[aSent.Count - 1];
    }

    [Fact]
    public void LoadingBuildsTheChosenMapAndOpensTheGame()
    {
        // Written before loading so the load reads it into g_fBestTime, which is asserted further
        // down.
        PlayerPrefs.SetFloat("Level Best Time 1 1", 42.5f);
        PlayLevel(1, 1, 1);

        Assert.Equal(5, GlobalSetting.g_iWorkflowIndex);
        Assert.NotNull(Drawn("y_colo"));
        Transform wallGroup = GlobalSetting.g_MapManager.m_WallBaseObj;
        // The query may also return the group object itself, so the group is removed before
        // counting the 76 cloned walls, each parented to it.
        List<Transform> aWalls = MapObjects("Wall").FindAll(t => t != wallGroup);
        Assert.Equal(76, aWalls.Count);
        Assert.All(aWalls, t => Assert.Matches(@"^Wall\d\d\(Clone\)$", t.name));
        Assert.All(aWalls, t => Assert.Same(wallGroup, t.parent));
        Assert.Equal("Scene-TheGame/PlatformBase/Wall", wallGroup.parent.parent.name + "/" + wallGroup.parent.name + "/" + wallGroup.name);

        Transform start = MapObjects("StartingPoint")[0];
        Assert.Single(MapObjects("GoalPoint"));
        Assert.Single(MapObjects("ItemSpringTrap1"));
        // Only x and z are compared, so the spawn point may sit at a different height from the
        // start marker; its x is -4 on this map.
        Vector3 vSpawn = GlobalSetting.g_MapManager.m_GameSoawnPoint.position;
        Assert.Equal(start.position.x, vSpawn.x, 3);
        Assert.Equal(start.position.z, vSpawn.z, 3);
        Assert.Equal(-4f, vSpawn.x, 3);
        Assert.Equal(42.5f, GlobalSetting.g_fBestTime, 3);

        // A map started during play hides the ball, which grows back through the death path.
        GlobalSetting.g_BallControl.GameStart();
        // After 3 s the ball has grown back to 0.4 high, and its rigidbody is no longer kinematic,
        // so physics moves it again.
        Run("wait 3");
        Assert.Equal(0.4f, Ball.localScale.y, 3);
        Assert.False(GlobalSetting.g_BallControl.rigidbody.isKinematic);
    }

    [Fact]
    public void BalanceLevelWonByTiltSavesAndUnlocks()
    {
        PlayLevel(1, 1, 1);
        // The same tilt vector the camera test uses rolls the ball to the goal here, and the
        // results arrive within WaitForResults's 10 s.
        Run("tilt -0.5 0 -0.87");
        WaitForResults();

        // A win saves 3 stars, a best time between 0.5 and 10 s that matches g_fBestTime, and an
        // unlock level of 2 for type 1 in both PlayerPrefs and GlobalSetting. The extra 0.1 s wait
        // lets the results buttons be drawn.
        Assert.Equal(3, PlayerPrefs.GetInt("Level Score 1 1", 0));
        float fBest = PlayerPrefs.GetFloat("Level Best Time 1 1", 0f);
        Assert.InRange(fBest, 0.5f, 10f);
        Assert.Equal(fBest, GlobalSetting.g_fBestTime);
        Assert.Equal(2, PlayerPrefs.GetInt("Level Imit Type1", 0));
        Assert.Equal(2, GlobalSetting.g_LevelImitType1);
        Run("wait 0.1");
        foreach (string szButton in new string[] { "CU_MENU_cn", "CU_RETRY_cn", "CU_NEXT_cn" })
        {
            Assert.Equal("button", Drawn(szButton).m_szKind);
        }
        Assert.Equal("Scene:Menu", Last(Sent()));
    }

    [Fact]
    public void GemLevelWonByCollectingEveryDiamond()
    {
        GlobalSetting.g_LevelImitType3 = 3;
        // g_LevelImitType3 is raised before loading. The progress target equals the three diamonds
        // on the map, and collecting all of them ends play with the score saved.
        PlayLevel(2, 1, 3);
        Assert.Equal(3, GlobalSetting.g_iGameProgressMax);
        Assert.Equal(3, MapObjects("ItemDiamond").Count);

        Run("tilt -0.5 0 -0.87");
        WaitForResults();

        Assert.Equal(3, GlobalSetting.g_iGameProgress);
        Assert.Empty(MapObjects("ItemDiamond"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level Score 3 3", 0));
    }

    [Fact]
    public void TimeAttackRunningOutFails()
    {
        PlayLevel(1, 2, 1);
        Assert.InRange(GlobalSetting.g_fGamePlayTime, 59f, 60f);
        // Skips ahead to the last second of the 60 s limit, so the test stays short.
        GlobalSetting.g_fGamePlayTime = 1f;
        // After 0.9 s the clock is near 0.1 and play continues; 0.2 s more takes it past zero, and
        // the game moves to results.
        Run("wait 0.9");
        Assert.Equal(GameState.PLAY_GAME, GlobalSetting.g_GameState);
        Run("wait 0.2");

        Assert.Equal(GameState.ACHIEVEMENT, GlobalSetting.g_GameState);
        Assert.True(GlobalSetting.g_fGamePlayTime <= 0f);
        // A failed run writes none of the score, best-time or unlock keys, so each read returns
        // its -1 default, and the unlock level stays 1.
        Assert.Equal(-1, PlayerPrefs.GetInt("Level Score 2 1", -1));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("Level Best Time 2 1", -1f));
        Assert.Equal(-1, PlayerPrefs.GetInt("Level Imit Type2", -1));
        Assert.Equal(1, GlobalSetting.g_LevelImitType2);
        Assert.NotNull(Drawn("CU_RETRY_cn"));
        Assert.Equal("Scene:Menu", Last(Sent()));
    }

    [Fact]
    public void EscPausesAndResumes()
    {
        PlayLevel(1, 1, 1);
        Run("fifo Esc");
        Assert.Equal(GameState.PAUSE_GAME, GlobalSetting.g_GameState);
        // Pause sets Time.timeScale near zero, so the following 1 s wait leaves the play clock
        // unchanged.
        Assert.True(Time.timeScale < 0.001f);
        Assert.NotNull(Drawn("PauseTex_cn"));
        Assert.Equal("Scene:Menu", Last(Sent()));
        float fTime = GlobalSetting.g_fGamePlayTime;
        Run("wait 1");
        Assert.Equal(fTime, GlobalSetting.g_fGamePlayTime, 3);

        // The pause cursor is clamped to 0..2: Up at 0 stays put, and three Downs stop at 2. A
        // second Esc resumes at full time scale and sends Scene:Start.
        Run("fifo Key:Up");
        Assert.Equal(0, GlobalSetting.g_iPauseMenuIndex);
        Run("fifo Key:Down", "fifo Key:Down", "fifo Key:Down");
        Assert.Equal(2, GlobalSetting.g_iPauseMenuIndex);

        Run("fifo Esc");
        Assert.Equal(GameState.PLAY_GAME, GlobalSetting.g_GameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Scene:Start", Last(Sent()));
    }

    [Theory]
    [InlineData(0, 4)]
    [InlineData(1, 3)]
    [InlineData(2, 0)]
    public void PauseMenuSelects(int iDowns, int iWorkflow)
    {
        // Pause entries by index: 0 restarts through loading (workflow 4), 1 goes to level select
        // (3), and 2 goes to the main menu (0). Each one restores the time scale and keeps level
        // 1.
        PlayLevel(1, 1, 1);
        Run("fifo Esc");
        for (int i = 0; i < iDowns; i++)
        {
            Run("fifo Key:Down");
        }
        Run("fifo Key:Select");

        Assert.Equal(iWorkflow, GlobalSetting.g_iWorkflowIndex);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, GlobalSetting.g_GameLevel);
    }

    [Theory]
    [InlineData(1, 0, 3, 1)]
    [InlineData(-1, 1, 4, 1)]
    [InlineData(-3, 2, 4, 2)]
    public void ResultsMenuCyclesAndSelects(int iMoves, int iIndex, int iWorkflow, int iLevel)
    {
        PlayLevel(1, 1, 1);
        // Calling Success directly skips the play itself. The size field is 2 and the cursor
        // starts at 2, the last of entries 0..2, and moves wrap. Right from 2 gives 0, level
        // select. One Left gives 1, a retry of level 1. Three Lefts go to 1, then 0, then wrap to
        // 2, loading level 2.
        GlobalSetting.g_TheGameWorkflow.Success();
        Run("wait 0.1");
        Assert.Equal(2, GlobalSetting.g_iAchievementMenuIndex);
        Assert.Equal(2, TheGameWorkflow.m_iAchievementMenuSize);

        for (int i = 0; i < Math.Abs(iMoves); i++)
        {
            Run(iMoves > 0 ? "fifo Key:Right" : "fifo Key:Left");
        }
        Assert.Equal(iIndex, GlobalSetting.g_iAchievementMenuIndex);
        Run("fifo Key:Select");

        Assert.Equal(iWorkflow, GlobalSetting.g_iWorkflowIndex);
        Assert.Equal(iLevel, GlobalSetting.g_GameLevel);
    }

    [Fact]
    public void CameraFollowsTheBallAndViewTogglesOverview()
    {
        PlayLevel(1, 1, 1);
        Transform cam = GlobalSetting.g_GameCameraProcess.transform;
        // The follow camera keeps 20 units from the ball before and after a 0.8 s roll. The first
        // view command switches to the overview at 50 units from the world origin, and the second
        // restores following.
        Assert.Equal(20f, (cam.position - Ball.position).magnitude, 2);

        float fStartX = Ball.position.x;
        Run("tilt -0.5 0 -0.87", "wait 0.8");
        Assert.True(Ball.position.x > fStartX + 1f, "ball at " + Ball.position);
        Assert.Equal(20f, (cam.position - Ball.position).magnitude, 2);

        Run("view");
        Assert.True(GameCameraProcess.m_bGlobalCamera);
        Assert.Equal(50f, cam.position.magnitude, 2);

        Run("view");
        Assert.False(GameCameraProcess.m_bGlobalCamera);
        Assert.Equal(20f, (cam.position - Ball.position).magnitude, 2);
    }

    [Fact]
    public void SoundChannelsReturnAndMusicCrossFadesToTheLevel()
    {
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        // Reads SoundManager's private static free-channel and playing lists by reflection; after
        // 1.5 s the menu music is current.
        ArrayList aFree = (ArrayList)typeof(SoundManager).GetField("m_aFreePlayList", flags).GetValue(null);
        ArrayList aPlaying = (ArrayList)typeof(SoundManager).GetField("m_aSoundIDQueue", flags).GetValue(null);
        Run("wait 1.5");
        Assert.Equal("MainMenu", SoundManager.m_szNowMusicName);

        int iFree = aFree.Count;
        // Playing an effect moves one channel from the free list into the playing queue within a
        // frame. 0.2 s later the channel is back in the free list and the queue is empty.
        GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
        Run("wait 0.01");
        Assert.Equal(iFree - 1, aFree.Count);
        Assert.Single(aPlaying);
        Run("wait 0.2");
        Assert.Equal(iFree, aFree.Count);
        Assert.Empty(aPlaying);

        // Four Selects go from the main menu through type, mode and level to loading. The loop
        // then polls up to 200 steps of 0.01 s until the game workflow is waiting to start.
        Run("fifo Key:Select", "wait 0.7", "fifo Key:Select", "wait 0.7", "fifo Key:Select", "wait 0.7", "fifo Key:Select");
        for (int i = 0; i < 200 && !(GlobalSetting.g_iWorkflowIndex == 5 && GlobalSetting.g_GameState == GameState.WAIT); i++)
        {
            Run("wait 0.01");
        }
        // The level track is requested at once, but the menu track is still current 0.9 s later
        // and the level track only 0.5 s after that, so the cross-fade switches between those
        // times.
        Assert.Equal("BBBG1", SoundManager.m_szSetMusicName);
        Run("wait 0.9");
        Assert.Equal("MainMenu", SoundManager.m_szNowMusicName);
        Run("wait 0.5");
        Assert.Equal("BBBG1", SoundManager.m_szNowMusicName);

        // Asking again for the current track during a fade drops the track it was fading to.
        AudioSource[] aMusic = (AudioSource[])((ArrayList)typeof(SoundManager).GetField("m_aMusicPlayList", flags).GetValue(null)).ToArray(typeof(AudioSource));
        GlobalSetting.g_SoundManager.MusicPlay("MainMenu");
        Run("wait 0.5");
        GlobalSetting.g_SoundManager.MusicPlay("BBBG1");
        Run("wait 0.1");
        // Only one source is left playing, on the level track, at the full music volume.
        AudioSource music = Assert.Single(aMusic, s => s.isPlaying);
        Assert.Equal("BBBG1", music.clip.name);
        Assert.Equal(GlobalSetting.g_SoundManager.m_fMusicVolume, music.volume);
    }
}

/// <summary>
/// The rules behind play: tilt filtering and messages, angle parsing, scoring and unlocking, and
/// the digit drawing.
/// </summary>
public class PlayRuleTests : GameTest
{
    [Fact]
    public void AccFilterFindsGravityAndItsAngles()
    {
        // With gravity along -z, 200 filter steps bring m_GV.z to -1 and the angles to 90, 90 and
        // 180. A single zero sample then leaves the z angle at 180, and gravity along +z gives 0.
        AccFilter filter = new AccFilter();
        filter.SetLowPassFilterConst(30, 3);
        filter.InsertData(0, 0, -1);
        for (int i = 0; i < 200; i++)
        {
            filter.LowPassFilter();
        }
        Assert.Equal(-1f, filter.m_GV.z, 4);
        filter.GetAngle();
        Assert.Equal(90f, filter.m_Angle.x, 2);
        Assert.Equal(90f, filter.m_Angle.y, 2);
        Assert.Equal(180f, filter.m_Angle.z, 2);
        filter.InsertData(0, 0, 0);
        filter.LowPassFilter();
        filter.GetAngle();
        Assert.Equal(180f, filter.m_Angle.z, 2);

        filter.InsertData(0, 0, 1);
        for (int i = 0; i < 200; i++)
        {
            filter.LowPassFilter();
        }
        filter.GetAngle();
        Assert.Equal(0f, filter.m_Angle.z, 1);

        AccFilter instant = new AccFilter();
        // With constants 1 and float.MaxValue, m_GV stays at (0, 1, 0) after a zero sample
        // follows, and the y angle for that vector is 0.
        instant.SetLowPassFilterConst(1, float.MaxValue);
        instant.InsertData(0, 1, 0);
        instant.LowPassFilter();
        instant.InsertData(0, 0, 0);
        instant.LowPassFilter();
        Assert.Equal(new Vector3(0, 1, 0), instant.m_GV);
        instant.GetAngle();
        Assert.Equal(0f, instant.m_Angle.y, 2);
    }

    [Fact]
    public void SimulatedControllerSendsChangedTiltOnlyInGame()
    {
        // Steps the controller's FixedUpdate alone, so its queue is read before MainProcess drains it.
        SimGameFifo sim = PlatformManager.m_PlatformControl.m_SimGameFifo;
        MethodInfo fixedUpdate = typeof(SimGameFifo).GetMethod("FixedUpdate", BindingFlags.NonPublic | BindingFlags.Instance);
        // Clears the controller queue, runs FixedUpdate the given number of times and copies out
        // the strings queued meanwhile.
        Func<int, List<string>> Steps = iSteps =>
        {
            sim.m_aMsgQueue.Clear();
            for (int i = 0; i < iSteps; i++)
            {
                fixedUpdate.Invoke(sim, null);
            }
            return new List<string>((string[])sim.m_aMsgQueue.ToArray(typeof(string)));
        };

        // Tilt on the menu queues nothing. After Scene:Start, the last message for a (0, 1, 0)
        // tilt is Angle:-45000:0, no message repeats, and nothing more is queued once the reading
        // settles.
        Run("tilt 0 1 0");
        Assert.Empty(Steps(5));

        PlatformManager.m_PlatformControl.SendCommand("Scene:Start");
        List<string> aMsg = Steps(300);
        Assert.Equal("Angle:-45000:0", aMsg[aMsg.Count - 1]);
        Assert.Equal(aMsg.Count, new HashSet<string>(aMsg).Count);
        Assert.Empty(Steps(5));

        Run("tilt -0.5 0 -0.87");
        aMsg = Steps(300);
        // The second tilt leaves the first field at 0 and the second between 29800 and 29950
        // within 300 steps. After Scene:Menu nothing is queued again.
        string[] aPart = aMsg[aMsg.Count - 1].Split(':');
        Assert.Equal("0", aPart[1]);
        Assert.InRange(int.Parse(aPart[2]), 29800, 29950);

        PlatformManager.m_PlatformControl.SendCommand("Scene:Menu");
        Run("tilt 1 0 0");
        Assert.Empty(Steps(5));
    }

    [Fact]
    public void GameAngleMessageSetsTheInputAngles()
    {
        PlayLevel(1, 1, 1);
        // Both fields scale by 1/5000: 1500 gives 0.3 and -2500 gives -0.5. The value holds over
        // 0.5 s, and Angle:0:0 sets both back to zero.
        Run("fifo Angle:1500:-2500");
        Assert.Equal(0.3f, GlobalSetting.g_fInputAngleX, 5);
        Assert.Equal(-0.5f, GlobalSetting.g_fInputAngleY, 5);
        Run("wait 0.5");
        Assert.Equal(0.3f, GlobalSetting.g_fInputAngleX, 5);

        Run("fifo Angle:0:0");
        Assert.Equal(0f, GlobalSetting.g_fInputAngleX);
        Assert.Equal(0f, GlobalSetting.g_fInputAngleY);
    }

    [Theory]
    [InlineData(1, 90f, 60f, 30f, 10f)]
    [InlineData(2, 0f, 20f, 40f, 50f)]
    public void SuccessScoresAndKeepsOnlyImprovements(int iMode, float fNone, float fOne, float fTwo, float fThree)
    {
        // Each row lists times from no star up to three stars: mode 1 earns more stars for less
        // time, and mode 2 for more time left. Each better run saves its stars and time, and a
        // worse run afterwards keeps 3 stars and the best time.
        PlayLevel(1, iMode, 1);
        string szScore = "Level Score " + iMode + " 1";
        string szBest = "Level Best Time " + iMode + " 1";
        float[] aTimes = { fNone, fOne, fTwo, fThree };
        for (int iStars = 0; iStars < 4; iStars++)
        {
            GlobalSetting.g_fGamePlayTime = aTimes[iStars];
            GlobalSetting.g_TheGameWorkflow.Success();
            Assert.Equal(iStars, PlayerPrefs.GetInt(szScore, 0));
            Assert.Equal(aTimes[iStars], PlayerPrefs.GetFloat(szBest, -1f));
        }

        GlobalSetting.g_fGamePlayTime = fOne;
        GlobalSetting.g_TheGameWorkflow.Success();
        Assert.Equal(3, PlayerPrefs.GetInt(szScore, 0));
        Assert.Equal(fThree, PlayerPrefs.GetFloat(szBest, -1f));
        Assert.Equal(fThree, GlobalSetting.g_fBestTime);
    }

    [Theory]
    [InlineData(true, 3, 1, 3)]
    [InlineData(true, 5, 5, 5)]
    [InlineData(false, 5, 5, 6)]
    [InlineData(false, 30, 30, 30)]
    public void SuccessUnlocksOnlyFromTheNewestLevelWithinLimits(bool bDemo, int iImit, int iLevel, int iAfter)
    {
        PlayLevel(1, 1, 1);
        // A demo win on level 1 with 3 open keeps 3, since only the newest level unlocks the next.
        // A demo stops at 5, while outside demo 5 moves to 6 and 30 stays 30. The pref is written
        // only when the level changes and otherwise reads -1; the full-version flag is set for a
        // demo at 5 or more.
        GlobalSetting.g_IsDemoTestMode = bDemo;
        GlobalSetting.g_LevelImitType1 = iImit;
        GlobalSetting.g_GameLevel = iLevel;
        Run("wait 0.01");
        GlobalSetting.g_TheGameWorkflow.Success();

        Assert.Equal(iAfter, GlobalSetting.g_LevelImitType1);
        Assert.Equal(iAfter == iImit ? -1 : iAfter, PlayerPrefs.GetInt("Level Imit Type1", -1));
        Assert.Equal(bDemo && iImit >= 5, TheGameWorkflow.m_bIsShowFullVersion);
    }

    [Fact]
    public void TimeAndScoreboardDrawTheirDigits()
    {
        PlayLevel(1, 1, 1);
        TheGameWorkflow game = GlobalSetting.g_TheGameWorkflow;
        // Lists the textures drawn since the last clear, in drawing order.
        Func<List<string>> Names = () => GUI.g_aDrawn.ConvertAll(rec => rec.m_szTexture);

        GUI.g_aDrawn.Clear();
        // 125 s is drawn as 02:05: two minute digits, the colon texture and two second digits.
        game.DrawTime(0, 0, 125);
        Assert.Equal(new[] { "y0", "y2", "y_colo", "y0", "y5" }, Names());

        GUI.g_aDrawn.Clear();
        // 305 is drawn as three r digits, and the call returns 60. Both 0 and -12 draw a single r0
        // and return their first argument, 7.
        Assert.Equal(60, game.DrawScoreboard(0, 0, 305, 0));
        Assert.Equal(new[] { "r3", "r0", "r5" }, Names());

        foreach (int iValue in new[] { 0, -12 })
        {
            GUI.g_aDrawn.Clear();
            Assert.Equal(7, game.DrawScoreboard(7, 0, iValue, 0));
            Assert.Equal(new[] { "r0" }, Names());
        }
    }
}
