using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does, in a fresh state: the engine stand-in and the game's
/// statics as at launch, the scene built, one frame run. The game's log is kept.
/// </summary>
public abstract class GameTest
{
    static Dictionary<FieldInfo, object> g_aLaunchValues;
    protected StringWriter m_Log = new StringWriter();

    protected GameTest()
    {
        Console.SetError(m_Log);
        Player.Reset();
        RestoreStatics();
        GameScene.Build();
        Player.Frame();
    }

    /// <summary>
    /// The game's statics as at launch: noted before the first test, put back before each.
    /// Collections start empty at launch.
    /// </summary>
    static void RestoreStatics()
    {
        bool bFirst = g_aLaunchValues == null;
        if (bFirst)
        {
            g_aLaunchValues = new Dictionary<FieldInfo, object>();
        }
        foreach (Type t in typeof(GlobalSetting).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition)
            {
                continue;
            }
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly)
                {
                    continue;
                }
                if (bFirst)
                {
                    g_aLaunchValues[f] = Copy(f.GetValue(null));
                }
                f.SetValue(null, Copy(g_aLaunchValues[f]));
            }
        }
    }

    static object Copy(object o)
    {
        if (o is Array)
        {
            return ((Array)o).Clone();
        }
        return o is ICollection ? Activator.CreateInstance(o.GetType()) : o;
    }

    protected static void Run(params string[] aCommand)
    {
        foreach (string szCommand in aCommand)
        {
            Program.Command(szCommand);
        }
    }

    /// <summary>
    /// The messages the game sent to the controller platform, in order.
    /// </summary>
    protected List<string> Sent()
    {
        List<string> aSent = new List<string>();
        foreach (string szLine in m_Log.ToString().Split('\n'))
        {
            if (szLine.StartsWith("GameFifo.SendMsg:"))
            {
                aSent.Add(szLine.Substring(17).TrimEnd('\r'));
            }
        }
        return aSent;
    }

    protected static GUIRecord Drawn(string szTexture)
    {
        return GUI.g_aDrawn.Find(rec => rec.m_szTexture == szTexture);
    }

    /// <summary>
    /// From the main menu through the game type and mode screens to level select by controller
    /// keys.
    /// </summary>
    protected static void OpenLevels(int iType, int iMode)
    {
        Run("wait 0.5", "fifo Key:Select", "wait 0.7");
        for (int i = 1; i < iType; i++)
        {
            Run("fifo Key:Down");
        }
        Run("fifo Key:Select", "wait 0.7");
        for (int i = 1; i < iMode; i++)
        {
            Run("fifo Key:Down");
        }
        Run("fifo Key:Select", "wait 0.7");
        Assert.Equal(3, GlobalSetting.g_iWorkflowIndex);
    }

    /// <summary>
    /// Picks the level on the level screen, then waits until play starts.
    /// </summary>
    protected static void PlayLevel(int iType, int iMode, int iLevel)
    {
        OpenLevels(iType, iMode);
        for (int i = 1; i < iLevel; i++)
        {
            Run("fifo Key:Right");
        }
        Run("fifo Key:Select");
        for (int i = 0; i < 20 && GlobalSetting.g_GameState != GameState.PLAY_GAME; i++)
        {
            Run("wait 0.5");
        }
        Assert.Equal(GameState.PLAY_GAME, GlobalSetting.g_GameState);
    }

    protected static Transform Ball
    {
        get { return GlobalSetting.g_BallControl.transform; }
    }

    /// <summary>
    /// Objects the map built, by the start of their name.
    /// </summary>
    protected static List<Transform> MapObjects(string szName)
    {
        return new List<Transform>(GlobalSetting.g_MapManager.m_PlatformBaseObj.GetComponentsInChildren<Transform>(true))
            .FindAll(t => t.gameObject.name.StartsWith(szName));
    }
}
