using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the scene, then runs frames and feeds the user's typed input,
/// one command a line.
/// </summary>
public static class Program
{
    const string CHECK_ENTER_CLASS = "com.selrilix.CheckEnter.CheckEnterActivity";

    public static void Main()
    {
        GameScene.Build();
        Player.Frame();
        string szLine;
        while (!Player.g_bQuit && (szLine = Console.ReadLine()) != null)
        {
            Command(szLine);
        }
        Application.Quit();
    }

    static float Number(string sz)
    {
        return float.Parse(sz, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs one command and at least one frame after it.
    /// </summary>
    public static void Command(string szLine)
    {
        string[] aWord = szLine.Trim().Split(new char[] { ' ' }, 2);
        string szArg = aWord.Length > 1 ? aWord[1].Trim() : string.Empty;
        string[] aArg = szArg.Split(' ');
        AndroidJavaClass checkEnter = new AndroidJavaClass(CHECK_ENTER_CLASS);
        int iFrames = 1;
        switch (aWord[0])
        {
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), szArg));
                break;
            case "click":
                Input.Click(Number(aArg[0]), Screen.height - Number(aArg[1]));
                iFrames = 2;
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(aArg[0]), Number(aArg[1]), Number(aArg[2]));
                break;
            case "view":
                PlatformManager.m_PlatformControl.m_SimGameFifo.ChangeView();
                break;
            case "fifo":
                if (szArg.StartsWith("CopyRight"))
                {
                    Console.WriteLine("refused: the licence answer comes from the platform");
                }
                else
                {
                    PlatformManager.m_PlatformControl.m_SimGameFifo.m_aMsgQueue.Add(szArg);
                }
                break;
            case "pad":
                checkEnter.SetStatic("getButtonStirng", szArg);
                Player.Frame();
                checkEnter.SetStatic("getButtonStirng", string.Empty);
                iFrames = 0;
                break;
            case "enter":
                checkEnter.SetStatic("getEnterCount", checkEnter.CallStatic<int>("getEnterCount") + 1);
                break;
            case "wait":
                iFrames = Math.Max((int)(Number(szArg) * 60), 1);
                break;
            case "look":
                Look();
                break;
            case "quit":
                Application.Quit();
                return;
            default:
                Console.WriteLine("commands: key NAME, click X Y, tilt X Y Z, view, fifo MSG, pad CSV, enter, wait SECONDS, look, quit");
                break;
        }
        for (int i = 0; i < iFrames && !Player.g_bQuit; i++)
        {
            Player.Frame();
        }
    }

    /// <summary>
    /// Prints what the last frame drew, then each active object with a renderer.
    /// </summary>
    static void Look()
    {
        foreach (GUIRecord rec in GUI.g_aDrawn)
        {
            Console.WriteLine("{0} {1} at {2:F0},{3:F0} size {4:F0}x{5:F0}", rec.m_szKind, rec.m_szTexture, rec.m_Rect.x, rec.m_Rect.y, rec.m_Rect.width, rec.m_Rect.height);
        }
        Camera cam = Camera.main;
        foreach (Renderer rend in cam.transform.root.GetComponentsInChildren<Renderer>(false))
        {
            Console.WriteLine("object {0} material {1} at {2}", rend.gameObject.name, rend.material.name, rend.transform.position);
        }
    }
}
