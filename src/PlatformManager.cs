/*
 * Sets up the platform link when the scene starts. It checks a launch parameter through a native
 * bridge, creates the shared PlatformControl once, fixes the screen at 800 by 480 fullscreen,
 * attaches a SimGameFifo and opens the connection. On quit, it closes that connection.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class PlatformManager : MonoBehaviour {


#region DLLIMPORT

[DllImport ("aiwijavabridge")]  
private static extern System.IntPtr getCacheDir();

[DllImport ("aiwijavabridge")]  
private static extern int launchAIWI([MarshalAs(UnmanagedType.LPStr)]string sPackageName, [MarshalAs(UnmanagedType.LPStr)]string sGameName);

[DllImport ("aiwijavabridge")]  
private static extern System.IntPtr getParameter([MarshalAs(UnmanagedType.LPStr)]string sPara);
#endregion

/// <summary>
/// Static, so the control is shared with the workflows, which read it in their Start.
/// </summary>
public static PlatformControl m_PlatformControl = null;

private String sParaString = "Push to get parameter";
private int iLaunchRtn = -1;


	void OnApplicationQuit()
{
        Camera.mainCamera.backgroundColor = Color.black;
        GameFifo.StopConnect();
}

   void LaunchAIWI()
{
        Debug.Log("LaunchAIWI before call getParameter");

         // If the native bridge returns an empty FromAIWI parameter, launchAIWI is called with a
         // package and game name, and iLaunchRtn keeps its result.
         System.IntPtr tmp = getParameter("FromAIWI");
        sParaString = Marshal.PtrToStringAnsi(tmp);

        // parameter1 is exist, means we are launched from AIWI
        if(sParaString.Length > 0)
        {
        }
        else
        {
            iLaunchRtn = launchAIWI("com.selrilix.aiwi", "com.Selrilix.CrazyBall");
        }

}


   /*Before games start, init for builtin variables in PlatformManager.cs */
void Awake()
{
        LaunchAIWI();

        if (m_PlatformControl==null)
        {
            m_PlatformControl = new PlatformControl();
        }

        // turn off powering off the screen 
	    iPhoneSettings.screenCanDarken = false;
        Screen.SetResolution(800, 480, true);

        // The component must exist before GetComponent can hand it to the control, and before
        // StartConnect runs.
        gameObject.AddComponent("SimGameFifo");
        m_PlatformControl.m_SimGameFifo = gameObject.GetComponent("SimGameFifo") as SimGameFifo;

        m_PlatformControl.StartConnect();
}
}
