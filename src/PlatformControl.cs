/*
 * Passes commands out through GameFifo and polls incoming messages from it. It also holds the
 * SimGameFifo component.
 */
using System;
using UnityEngine;

public class PlatformControl:Selrilix.PlatformControlBase
{
    public SimGameFifo m_SimGameFifo = null;

    public void StartConnect()
    {
        GameFifo.StartConnect();
    }
    public override void SendCommand(String szCmd)
    {
        GameFifo.SendMsg(szCmd);
    }
    public override String GetCommand()
    {
        String szMsg = string.Empty;
        szMsg = GameFifo.GetMsg();

        return szMsg;
    }
}
