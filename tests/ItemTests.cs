/*
 * Tests that play Balance levels through the real game loop and check what items, item boxes,
 * power failures and map building do, frame by frame. ItemTestBase adds helpers on top of
 * GameTest: Play opens a level, WaitFor steps single frames until a condition holds, and other
 * helpers read bullets, turnstile angles and lights from the live scene. Each test class builds on
 * the fresh game that the GameTest constructor sets up, so a test may change statics freely; the
 * next test's constructor restores them. Several helpers reach private members by reflection, so a
 * rename there surfaces only as a failing test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays a level with every level unlocked and waits frame by frame for what the items do.
/// </summary>
public abstract class ItemTestBase : GameTest
{
    /// <summary>
    /// The two tilts differ only in the sign of X, so the ball rolls one way or the other along x;
    /// the tests show TILT_MINUS_X sends it below x = -9 and TILT_PLUS_X past x = 6.
    /// </summary>
    protected const string TILT_PLUS_X = "tilt -0.5 0 -0.87";
    protected const string TILT_MINUS_X = "tilt 0.5 0 -0.87";

    protected static void Play(int iMode, int iLevel)
    {
        // Set after the GameTest constructor restored the launch statics, so the override lasts
        // only for this test.
        GlobalSetting.g_LevelImitType1 = 5;
        GlobalSetting.g_LevelImitType2 = 5;
        PlayLevel(1, iMode, iLevel);
    }

    /// <summary>
    /// Runs single frames until the condition holds or the time is up.
    /// </summary>
    protected static bool WaitFor(Func<bool> bCondition, float fSeconds)
    {
        // One "wait 0" runs one frame, so the limit is fSeconds * 60 frames; for 2 s that is up to
        // 120 frames. The condition is checked before each frame and once more on return, so a
        // condition with side effects, like the one in the cannon test, runs several times.
        for (int i = 0; i < fSeconds * 60 && !bCondition(); i++)
        {
            Run("wait 0");
        }
        // Checked again so a condition that first holds after the last allowed frame still counts.
        return bCondition();
    }

    protected static Rigidbody BallBody
    {
        get { return GlobalSetting.g_BallControl.rigidbody; }
    }

    protected static Vector3 SpawnPoint
    {
        get { return GlobalSetting.g_MapManager.m_GameSoawnPoint.position; }
    }

    /// <summary>
    /// The cannon bullets and shells under Scene-TheGame/PlatformBase/Bullet.
    /// </summary>
    protected static List<Transform> Bullets()
    {
        Transform bulletBase = GlobalSetting.g_MapManager.m_PlatformBaseObj.Find("Bullet");
        // GetComponentsInChildren returns the parent itself and every nested descendant, including
        // inactive ones.
        List<Transform> aBullets = new List<Transform>(bulletBase.GetComponentsInChildren<Transform>(true));
        // Removes the Bullet container so an empty list means no bullet or shell is alive.
        aBullets.Remove(bulletBase);
        return aBullets;
    }

    protected static float TurnstileAngle()
    {
        // Reads only the first turnstile that the map built, so the levels used must hold at least
        // one.
        return MapObjects("ItemTurnstile")[0].localEulerAngles.y;
    }

    protected static float AngleGap(float fA, float fB)
    {
        // Gives the smallest gap between two angles in degrees, from 0 to 180, so wrap-around at
        // 360 does not matter. For example, fA = 10 and fB = 350 gives -340 % 360 = -340, then
        // +540 = 200, % 360 = 200, -180 = 20. Adding 540 keeps the left operand positive for any
        // difference above -540, since C# % keeps the dividend's sign.
        return Math.Abs(((fA - fB) % 360 + 540) % 360 - 180);
    }

    protected static void AssertLights(bool bOn)
    {
        // All three directional lights must agree; a mix of on and off fails.
        TheGameWorkflow game = GlobalSetting.g_TheGameWorkflow;
        Assert.Equal(bOn, game.m_DirectionalLight1.gameObject.light.enabled);
        Assert.Equal(bOn, game.m_DirectionalLight2.gameObject.light.enabled);
        Assert.Equal(bOn, game.m_DirectionalLight3.gameObject.light.enabled);
    }
}

/// <summary>
/// The items of Balance levels 1-5 in play.
/// </summary>
public class ItemTests : ItemTestBase
{
    [Fact]
    public void SpringTrapThrowsTheBallUp()
    {
        Play(1, 1);
        Run(TILT_MINUS_X);
        Assert.True(WaitFor(() => BallBody.velocity.y > 20, 2));
        // The upward speed right after the throw must be 32 to two decimal places, and the ball
        // must by then be past x = -9.
        Assert.Equal(32f, BallBody.velocity.y, 2);
        Assert.True(Ball.position.x < -9);
        Assert.True(WaitFor(() => Ball.position.y > 3, 0.5f));
    }

    [Fact]
    public void BlackHoleSwallowsTheBallThenRespawnsIt()
    {
        Play(1, 2);
        Run(TILT_MINUS_X);
        // The ball dies near x = -6 and shrinks to a flat scale there.
        Assert.True(WaitFor(() => BallControl.m_bIsDeath, 2));
        Assert.True(Math.Abs(Ball.position.x + 6) < 1);
        Assert.True(Ball.localScale.y <= 0);
        // It is still dead and in place after another 1.9 s, then respawns within the next second.
        // That puts the respawn between 1.9 and 2.9 s after the swallow, at the spawn point's x
        // and z and above y = 4, with scale y back to 0.4.
        Run("wait 1.9");
        Assert.True(BallControl.m_bIsDeath);
        Assert.True(Math.Abs(Ball.position.x + 6) < 1);
        Assert.True(WaitFor(() => !BallControl.m_bIsDeath, 1));
        Assert.Equal(SpawnPoint.x, Ball.position.x, 2);
        Assert.Equal(SpawnPoint.z, Ball.position.z, 2);
        Assert.True(Ball.position.y > 4);
        Assert.Equal(0.4f, Ball.localScale.y, 3);
    }

    [Fact]
    public void ResiliencyBoardPushesTheBallAwayAt25()
    {
        Play(1, 2);
        // A tilt along z alone gives no force; X < 0 with Y > 0 rolls toward +x and -z.
        Run("tilt -0.1 0.3 -0.95");
        Assert.True(WaitFor(() => BallBody.velocity.magnitude > 20, 2));
        // The push is checked against the line from (0, 0, -6) to the ball in the ground plane; a
        // dot product above 0.999 allows about 2.6 degrees of error.
        Vector3 vAway = Ball.position - new Vector3(0, 0, -6);
        vAway.y = 0;
        Assert.True(Ball.position.z < -4);
        Assert.Equal(25f, BallBody.velocity.magnitude, 2);
        Assert.True(Vector3.Dot(BallBody.velocity.normalized, vAway.normalized) > 0.999f);
    }

    [Fact]
    public void SwitchOpensTheDoorToTheGoal()
    {
        Play(1, 3);
        Transform gate = MapObjects("IronGate0")[0];
        // The gate starts at full width, begins shrinking within a second of the switch being
        // pressed, and has shrunk to 0.0001 by the time the ball rolls back to the goal.
        Assert.Equal(1f, gate.localScale.x);
        Run(TILT_MINUS_X, "wait 1");
        Assert.True(GlobalSetting.g_GameSwitch[0]);
        Assert.True(gate.localScale.x < 1);
        Run(TILT_PLUS_X);
        Assert.True(WaitFor(() => GlobalSetting.g_GameState == GameState.ACHIEVEMENT, 2.5f));
        Assert.Equal(0.0001f, gate.localScale.x, 4);
        Assert.True(Ball.position.x > 3);
    }

    [Fact]
    public void TurnstileTurnsAt90DegreesASecond()
    {
        Play(1, 4);
        float fAngle = TurnstileAngle();
        Run("wait 0.5");
        // 45 degrees in 0.5 s is 90 degrees a second; AngleGap makes the check hold even if the
        // angle wraps past 360.
        Assert.Equal(45f, AngleGap(TurnstileAngle(), fAngle), 1);
    }

    [Fact]
    public void CannonBulletsDieOnTheWallOrAfterOneSecond()
    {
        Play(1, 5);
        // A cannon on no switch whose first argument is set stays silent and stops no other item.
        GlobalSetting.g_MapManager.AddObj(10, "10,5,5,0,0,1,100,10", new Vector3(100, 0, 100));
        // Waits out any bullets already in flight, so the count and positions checked next come
        // from one fresh volley.
        Assert.True(WaitFor(() => Bullets().Count == 0, 1.2f));
        Assert.True(WaitFor(() => Bullets().Count > 0, 1.6f));
        List<Transform> aBullets = Bullets();
        // The volley is one ItemBullet at z = -6 and one ItemBullet1 at z = 6.
        Assert.Equal(2, aBullets.Count);
        Transform bullet = aBullets.Find(t => t.gameObject.name == "ItemBullet(Clone)");
        Transform shell = aBullets.Find(t => t.gameObject.name == "ItemBullet1(Clone)");
        Assert.Equal(-6f, bullet.position.z, 2);
        Assert.Equal(6f, shell.position.z, 2);
        float fLastX = 0;
        Assert.True(WaitFor(() =>
        {
            if (Bullets().Count > 0)
            {
                // Keeps the x of the first remaining bullet on each frame, so after the loop
                // fLastX holds its last position before removal.
                fLastX = Bullets()[0].position.x;
            }
            return Bullets().Count == 0;
        }, 0.9f));
        Assert.True(fLastX < -6.5f);

        // In open air nothing stops a bullet but its life, whatever life the caller asks for.
        GlobalSetting.g_BulletManager.Fire(new Vector3(0, 10, 0), Quaternion.identity, new Vector3(0, 0, 1), 0, 1, 10);
        // 0.9 s after firing the bullet is still up at y = 10, and by 1.1 s it is gone.
        Run("wait 0.9");
        Assert.Contains(Bullets(), t => t.position.y > 5);
        Run("wait 0.2");
        Assert.DoesNotContain(Bullets(), t => t.position.y > 5);
    }

    [Fact]
    public void SpringboardLaunchesTheBallToTheGoal()
    {
        Play(1, 5);
        Run(TILT_MINUS_X);
        Assert.True(WaitFor(() => BallBody.velocity.x > 30, 2));
        // The springboard sets the speed to exactly 37 along +x and none along z, which carries
        // the ball to the goal within a second.
        Assert.Equal(37f, BallBody.velocity.x, 2);
        Assert.Equal(0f, BallBody.velocity.z, 2);
        Assert.True(WaitFor(() => GlobalSetting.g_GameState == GameState.ACHIEVEMENT, 1));
        Assert.True(Ball.position.x > 3);
    }

    [Fact]
    public void BallFallingOffThroughTheGapRespawns()
    {
        Play(1, 4);
        Run(TILT_MINUS_X);
        // The ball must drop below y = -20 beyond x = -20 and then come back at exactly the spawn
        // point with scale y 0.4.
        Assert.True(WaitFor(() => Ball.position.y < -20, 6));
        Assert.True(Ball.position.x < -20);
        Assert.True(WaitFor(() => Ball.position.y > 0, 2.5f));
        Assert.Equal(SpawnPoint, Ball.position);
        Assert.Equal(0.4f, Ball.localScale.y, 3);
    }
}

/// <summary>
/// The item boxes of time-attack Balance levels 1-5 and their hazards.
/// </summary>
public class BoxItemTests : ItemTestBase
{
    /// <summary>
    /// Indexed by level - 1: the box on level n must start hazard n, so this array and g_aTimer
    /// must keep the same order.
    /// </summary>
    static readonly Func<bool>[] g_aHazard =
    {
        () => GlobalSetting.g_bIsPlatformControl,
        () => GlobalSetting.g_bIsSurround,
        () => GlobalSetting.g_bIsEarthquake,
        () => GlobalSetting.g_bIsNight,
        () => GlobalSetting.g_bIsMeteoriteShower,
    };

    /// <summary>
    /// Names of public static fields of GlobalSetting read by reflection; a wrong name makes
    /// GetField return null and the test fail.
    /// </summary>
    static readonly string[] g_aTimer =
    {
        "g_fPlatformControlTime", "g_fSurroundTime", "g_fEarthquakeTime", "g_fNightTime", "g_fMeteoriteShowerTime",
    };

    static List<BulletEntry> FlameBalls()
    {
        // m_BulletArray is a private static Hashtable of BulletEntry values, read by reflection; a
        // flame ball is told apart by its clone name.
        FieldInfo f = typeof(BulletManager).GetField("m_BulletArray", BindingFlags.NonPublic | BindingFlags.Static);
        List<BulletEntry> aFlames = new List<BulletEntry>();
        foreach (BulletEntry oEntry in ((Hashtable)f.GetValue(null)).Values)
        {
            if (oEntry.BulletObj.name == "ItemFlameBall(Clone)")
            {
                aFlames.Add(oEntry);
            }
        }
        return aFlames;
    }

    static void AssertHazardWorks(int iLevel)
    {
        Transform platformBase = GlobalSetting.g_MapManager.m_PlatformBaseObj;
        switch (iLevel)
        {
            case 1:
                Run("tilt 0.3 0.3 -0.9", "wait 1");
                // On level 1 the platform must follow the input angles, X onto its x rotation and
                // negated Y onto its z rotation, within 0.1 degree. Requiring both angles above 2
                // keeps the check from passing with a flat platform.
                Assert.True(AngleGap(platformBase.eulerAngles.x, GlobalSetting.g_fInputAngleX) < 0.1f);
                Assert.True(AngleGap(platformBase.eulerAngles.z, -GlobalSetting.g_fInputAngleY) < 0.1f);
                Assert.True(Math.Abs(GlobalSetting.g_fInputAngleX) > 2 && Math.Abs(GlobalSetting.g_fInputAngleY) > 2);
                break;
            case 2:
                float fSurround = GameCameraProcess.m_fCameraSurround;
                Run("wait 0.5");
                // The camera's surround angle must grow by 50 in 0.5 s, which is 100 a second.
                Assert.Equal(50f, GameCameraProcess.m_fCameraSurround - fSurround, 1);
                break;
            case 3:
                Run("wait 0.5");
                // The earthquake must have moved the platform base off the origin in both x and z.
                Assert.True(platformBase.position.x > 0.5f && platformBase.position.z > 0.5f);
                break;
            case 4:
                Run("wait 0");
                AssertLights(false);
                // Night turns off all three lights and sets the ambient light to black at half
                // alpha.
                Assert.Equal(new Color(0, 0, 0, 0.5f), RenderSettings.ambientLight);
                break;
            case 5:
                BulletEntry oFlame = FlameBalls()[0];
                float fHeight = oFlame.BulletObj.transform.position.y;
                Run("wait 0.5");
                // The first flame ball must fall more than 0.5 units in 0.5 s.
                Assert.True(oFlame.BulletObj.transform.position.y < fHeight - 0.5f);
                break;
        }
    }

    /// <summary>
    /// Checks the box's 10 s timer counting in play time, then lets it run out from 0.3 s left
    /// rather than playing the whole 10 s (the meteorite shower alone would take ~2 s to run).
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    public void BoxStartsItsHazardForTenSeconds(int iLevel)
    {
        Play(2, iLevel);
        Func<bool> bHazard = g_aHazard[iLevel - 1];
        FieldInfo timer = typeof(GlobalSetting).GetField(g_aTimer[iLevel - 1]);
        Assert.Single(MapObjects("ItemBox" + iLevel));
        Assert.False(bHazard());
        Run(TILT_MINUS_X);
        Assert.True(WaitFor(bHazard, 1.5f));
        // Counting from one frame before the hazard flag is seen, the timer plus the elapsed play
        // time must sum to 10. This shows the timer had already lost that frame when the flag was
        // first set.
        float fStart = Time.time - 1f / 60;
        Assert.Equal(10f, (float)timer.GetValue(null) + Time.time - fStart, 3);
        Assert.Empty(MapObjects("ItemBox"));
        AssertHazardWorks(iLevel);
        Assert.True(bHazard());
        Assert.Equal(10f, (float)timer.GetValue(null) + Time.time - fStart, 3);
        // With 0.3 s left, the hazard is still on after 0.25 s and off after 0.35 s, which checks
        // the ending without waiting the full 10 s.
        timer.SetValue(null, 0.3f);
        Run("wait 0.25");
        Assert.True(bHazard());
        Run("wait 0.1");
        Assert.False(bHazard());
    }
}

/// <summary>
/// A power failure, set during play as a box would set it.
/// </summary>
public class PowerFailureItemTests : ItemTestBase
{
    static void PowerFailure(bool bOn)
    {
        // The timer is also set to 10 when switching off; it then has no effect until the flag is
        // set again.
        GlobalSetting.g_bIsPowerFailure = bOn;
        GlobalSetting.g_fPowerFailureTime = 10;
    }

    [Fact]
    public void TriggersAreIgnored()
    {
        Play(2, 1);
        PowerFailure(true);
        Run(TILT_MINUS_X, "wait 1.5");
        // With power out, the ball rolls past level 1's box, which stays in the map, and the
        // hazard does not start. Rolling on past x = 6 leaves the game state at PLAY_GAME.
        Assert.True(Ball.position.x < -6);
        Assert.Single(MapObjects("ItemBox1"));
        Assert.False(GlobalSetting.g_bIsPlatformControl);
        Run(TILT_PLUS_X, "wait 2.5");
        Assert.True(Ball.position.x > 6);
        Assert.Equal(GameState.PLAY_GAME, GlobalSetting.g_GameState);
    }

    [Fact]
    public void TurnstileFreezesUntilThePowerIsBack()
    {
        Play(1, 4);
        PowerFailure(true);
        // One frame lets the power failure take effect before the reference angle is read.
        Run("wait 0");
        float fAngle = TurnstileAngle();
        Run("wait 0.5");
        Assert.Equal(fAngle, TurnstileAngle(), 3);
        PowerFailure(false);
        Run("wait 0.5");
        Assert.Equal(45f, AngleGap(TurnstileAngle(), fAngle), 1);
    }

    [Fact]
    public void CannonsStopFiringUntilThePowerIsBack()
    {
        Play(1, 5);
        PowerFailure(true);
        Run("wait 1.1");
        Assert.Empty(Bullets());
        // No bullets appear in the first 1.1 s nor in the 2 s after; once power returns, a volley
        // comes within 1.6 s.
        Assert.False(WaitFor(() => Bullets().Count > 0, 2));
        PowerFailure(false);
        Assert.True(WaitFor(() => Bullets().Count > 0, 1.6f));
    }

    [Fact]
    public void DoorsAndSwitchesKeepWorking()
    {
        Play(1, 3);
        PowerFailure(true);
        // The switch is set directly, and the gate still shrinks fully and the switch turns red.
        GlobalSetting.g_GameSwitch[0] = true;
        Run("wait 1.1");
        Assert.Equal(0.0001f, MapObjects("IronGate0")[0].localScale.x, 4);
        Assert.Equal(Color.red, MapObjects("ItemSwitch1")[0].Find("Switch1").renderer.material.color);
    }

    [Fact]
    public void LightingTurnsRedUnlessNightThenTimesOut()
    {
        Play(1, 1);
        PowerFailure(true);
        Run("wait 0");
        // A power failure gives a red ambient light with all lights off, while night takes
        // priority with its black ambient light.
        Assert.Equal(new Color(0.8f, 0.2f, 0.2f, 0.8f), RenderSettings.ambientLight);
        AssertLights(false);
        GlobalSetting.g_bIsNight = true;
        Run("wait 0");
        Assert.Equal(new Color(0, 0, 0, 0.5f), RenderSettings.ambientLight);
        GlobalSetting.g_bIsNight = false;
        // The failure lasts 10 s: it is still on at about 9.6 s and off by 10.1 s, when the grey
        // ambient light and the lights come back.
        Run("wait 9.6");
        Assert.True(GlobalSetting.g_bIsPowerFailure);
        Assert.Equal(new Color(0.8f, 0.2f, 0.2f, 0.8f), RenderSettings.ambientLight);
        Run("wait 0.5");
        Assert.False(GlobalSetting.g_bIsPowerFailure);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 0.5f), RenderSettings.ambientLight);
        AssertLights(true);
    }
}

/// <summary>
/// How MapManager decodes map cells and places walls and doors.
/// </summary>
public class MapBuildItemTests : ItemTestBase
{
    /// <summary>
    /// The door test's asserted positions never include this offset, so they do not depend on where
    /// AddObj is told to place the door.
    /// </summary>
    static readonly Vector3 g_vStart = new Vector3(-9, 0, -9);

    [Fact]
    public void ConvertIndexTakesItsBitField()
    {
        MapManager map = GlobalSetting.g_MapManager;
        // Taken together, these cases pin field 0 to bits 8-11, field 1 to bits 16-19 and field 2
        // to bits 20-27. For 0x00E30100 that gives 0x1, 0x3 and 0x0E = 14; field 3 is 0 here.
        Assert.Equal(1u, map.ConvertIndex(0x00E30100, 0));
        Assert.Equal(3u, map.ConvertIndex(0x00E30100, 1));
        Assert.Equal(14u, map.ConvertIndex(0x00E30100, 2));
        Assert.Equal(0u, map.ConvertIndex(0x00E30100, 3));
        Assert.Equal(0u, map.ConvertIndex(0xF00F00FF, 0));
        Assert.Equal(0u, map.ConvertIndex(0xF0F0FFFF, 1));
        Assert.Equal(0u, map.ConvertIndex(0xF00FFFFF, 2));
        Assert.Equal(15u, map.ConvertIndex(0xFFFFFFFF, 0));
        Assert.Equal(15u, map.ConvertIndex(0xFFFFFFFF, 1));
        Assert.Equal(255u, map.ConvertIndex(0xFFFFFFFF, 2));
    }

    [Theory]
    [InlineData(0x001E0000u, 0u, "Wall07")]
    [InlineData(0x001D0000u, 0u, "Wall13")]
    [InlineData(0x001B0000u, 0u, "Wall11")]
    [InlineData(0x00170000u, 0u, "Wall14")]
    [InlineData(0x00130000u, 0u, "Wall10")]
    [InlineData(0x00150000u, 0u, "Wall12")]
    [InlineData(0x001A0000u, 0u, "Wall03")]
    [InlineData(0x001C0000u, 0u, "Wall05")]
    [InlineData(0x00110000u, 0u, "Wall08")]
    [InlineData(0x00120000u, 0u, "Wall02")]
    [InlineData(0x00140000u, 0u, "Wall04")]
    [InlineData(0x0FF80000u, 0u, "Wall01")]
    [InlineData(0x00190000u, 0u, "Wall09")]
    [InlineData(0x00160000u, 0u, "Wall06")]
    [InlineData(0x001F0000u, 0x100u, null)]
    [InlineData(0x00100000u, 0x100u, null)]
    [InlineData(0x000E0000u, 0xF1FFu, "Wall15")]
    [InlineData(0x000E0000u, 0x0200u, null)]
    public void SetWallPicksThePiece(uint iIdx, uint iWIdx, string szWall)
    {
        Transform wallBase = GlobalSetting.g_MapManager.m_WallBaseObj;
        // The map data is loaded before SetWall runs.
        GlobalSetting.g_MapManager.LoadMapData("MB2", "Map/Balance");
        List<Transform> aBefore = new List<Transform>(wallBase.GetComponentsInChildren<Transform>(true));
        GlobalSetting.g_MapManager.SetWall(iIdx, iWIdx, new Vector3(3, 0, 5));
        // New wall pieces are found by diffing the children of the wall base before and after the
        // call.
        List<Transform> aNew = new List<Transform>(wallBase.GetComponentsInChildren<Transform>(true)).FindAll(t => !aBefore.Contains(t));
        if (szWall == null)
        {
            Assert.Empty(aNew);
            return;
        }
        Assert.Single(aNew);
        Assert.Equal(szWall + "(Clone)", aNew[0].gameObject.name);
        Assert.Equal(new Vector3(3, 0, 5), aNew[0].position);
    }

    [Theory]
    [InlineData(-90, 0, -1.2f, 0)]
    [InlineData(270, 0, -1.2f, 0)]
    [InlineData(359, 0, -1.2f, 0)]
    [InlineData(180, 270, 0, -1.2f)]
    [InlineData(90, 180, 1.2f, 0)]
    [InlineData(45, 90, 0, 1.2f)]
    [InlineData(360, 90, 0, 1.2f)]
    public void DoorSnapsToFourHeadings(int iAngle, float fHeading, float fShiftX, float fShiftZ)
    {
        // The cases pin the snapping: -90, 270 and 359 give heading 0, while 45 and 360 give 90.
        // Each heading has its own shift: 0 moves to x -1.2, 90 to z +1.2, 180 to x +1.2 and 270
        // to z -1.2.
        GlobalSetting.g_MapManager.AddObj(7, "7,5,5," + iAngle + ",1,1", g_vStart);
        List<Transform> aDoors = MapObjects("ItemDoor1");
        Assert.Single(aDoors);
        Assert.Equal(new Vector3(fShiftX, 0, fShiftZ), aDoors[0].position);
        Assert.True(AngleGap(aDoors[0].eulerAngles.y, fHeading) < 0.01f);
    }

    [Fact]
    public void AddObjIgnoresIdZeroAndEmptyArgument()
    {
        Transform platformBase = GlobalSetting.g_MapManager.m_PlatformBaseObj;
        // Counts every descendant, so any object added at any depth would change the total.
        int iCount = platformBase.GetComponentsInChildren<Transform>(true).Length;
        GlobalSetting.g_MapManager.AddObj(0, "7,5,5,0,1,1", g_vStart);
        GlobalSetting.g_MapManager.AddObj(7, "", g_vStart);
        Assert.Equal(iCount, platformBase.GetComponentsInChildren<Transform>(true).Length);
        // The same door with id 7 and a full argument string is built, which shows the two calls
        // before it were refused for their id or empty argument.
        GlobalSetting.g_MapManager.AddObj(7, "7,5,5,0,1,1", g_vStart);
        Assert.Single(MapObjects("ItemDoor1"));
    }
}
