// Stand-in for the link to the controller platform (the device's fifo to the controller app).
// Each call goes to the simulated controller that PlatformManager creates. The platform answers
// the licence query itself: this copy is unpaid, so "CopyRight" always comes back as Trial.
using UnityEngine;

public class GameFifo
{
    static SimGameFifo Sim()
    {
        return PlatformManager.m_PlatformControl.m_SimGameFifo;
    }

    public static void StartConnect()
    {
        Sim().StartConnect();
    }

    public static void StopConnect()
    {
        Sim().StopConnect();
    }

    public static void SendMsg(string szMsg)
    {
        Debug.Log("GameFifo.SendMsg:" + szMsg);
        if (szMsg.IndexOf("CopyRight") >= 0)
        {
            Sim().m_aMsgQueue.Add("CopyRight:Trial");
            return;
        }
        Sim().SendMsg(szMsg);
    }

    public static string GetMsg()
    {
        return Sim().GetMsg();
    }
}
