/*
 * Turns accelerometer tilt into text messages in a FIFO that the game polls. SendMsg switches tilt
 * reporting on with "Scene:Start" and off with "Scene:Menu". While it is on, FixedUpdate low-pass
 * filters the acceleration in an AccFilter, converts it to angles clamped to ±45 degrees, and
 * queues "Angle:x:y" only when the value changes. GetMsg pops the oldest message and returns an
 * empty string when the queue is empty.
 */
using UnityEngine;
using System.Collections;

public class SimGameFifo : MonoBehaviour
{
    public ArrayList m_aMsgQueue;
    static float m_fLastTime;
    private AccFilter m_AccFilter = new AccFilter();
    /// <summary>
    /// Static, so every instance shares the last reported angles and the play flag.
    /// </summary>
    static int m_iAngleX = 0;
    static int m_iAngleY = 0;
    static bool m_bIsPlayGame = false;

    // Use this for initialization
    void Start()
    {
        // With a 30 Hz rate and a 3 Hz cutoff, the smoothing constant is (1/30)/((1/30)+(1/3)) ≈
        // 0.091.
        m_AccFilter.SetLowPassFilterConst(30, 3);
        if (m_aMsgQueue == null)
        {
            m_aMsgQueue = new ArrayList();
        }
    }

    void FixedUpdate()
    {
        Vector3 Angle = Vector3.zero;
        string szMsg = "                    ";

        if (m_bIsPlayGame)
        {
            m_AccFilter.InsertData(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
            m_AccFilter.LowPassFilter();
            m_AccFilter.GetAngle();
            // Each filtered axis angle is 90 when that axis is level. Subtracting 90 gives signed
            // tilt, with the y-axis angle feeding x and the other way round.
            Angle.x = m_AccFilter.m_Angle.y - 90.0f;
            Angle.y = m_AccFilter.m_Angle.x - 90.0f;
            if (Angle.x > 45.0f)
            {
                Angle.x = 45.0f;
            }
            else if (Angle.x < -45.0f)
            {
                Angle.x = -45.0f;
            }
            if (Angle.y > 45.0f)
            {
                Angle.y = 45.0f;
            }
            else if (Angle.y < -45.0f)
            {
                Angle.y = -45.0f;
            }

            // Angles are sent in thousandths of a degree: 12.3456 degrees becomes 12345.
            int iAngleX = (int)(Angle.x * 1000.0f);
            int iAngleY = (int)(Angle.y * 1000.0f);
            if (Mathf.Abs(m_iAngleX - iAngleX) != 0 || Mathf.Abs(m_iAngleY - iAngleY) != 0)
            {
                m_iAngleX = iAngleX;
                m_iAngleY = iAngleY;
                szMsg = "Angle:" + m_iAngleX + ":" + m_iAngleY;
                m_aMsgQueue.Add(szMsg);
            }
        }

    }
    public void ChangeView()
    {
        m_aMsgQueue.Add("ChangeView");
    }

    public void Init()
    {

    }

    public void StartConnect()
    {
        m_fLastTime = Time.realtimeSinceStartup;
    }

    public void StopConnect()
    {
    }

    public void SendMsg(string szMsg)
    {
        Init();
        string szRet = "                    ";

        if (szMsg.IndexOf("Scene:Start") >= 0)
        {
            m_bIsPlayGame = true;
        }
        else if (szMsg.IndexOf("Scene:Menu") >= 0)
        {
            m_bIsPlayGame = false;
        }
        else if (szMsg.IndexOf("CopyRight") >= 0)
        {
            m_aMsgQueue.Add("CopyRight:Std");
        }
    }

    public string GetMsg()
    {
        string szRet = "                    ";
        if (m_aMsgQueue.Count > 0)
        {
            szRet = m_aMsgQueue[0] as string;
            m_aMsgQueue.RemoveAt(0);
        }
        // A popped message, or the blank default when empty, is trimmed before return.
        return szRet.Trim();
    }
}



public class AccFilter
{
    public Vector3 m_AV;
    public Vector3 m_GV;
    public Vector3 m_Angle;
    public float m_E;
    private Vector3 m_Axis = Vector3.zero;
    private Vector3 m_LastA = Vector3.zero;
    private Vector3 m_LastG = Vector3.zero;
    float m_LowPassConst = 0.0588f;
    float m_HighPassConst = 0.94f;

    /// <summary>
    /// First-order high-pass on the raw input, giving the motion part in m_AV and its magnitude in
    /// m_E.
    /// </summary>
    public void HighPassFilter()
    {
        float K = m_HighPassConst;
        m_AV.x = K * (m_AV.x + m_Axis.x - m_LastA.x);
        m_AV.y = K * (m_AV.y + m_Axis.y - m_LastA.y);
        m_AV.z = K * (m_AV.z + m_Axis.z - m_LastA.z);
        m_LastA = m_Axis;
        m_E = Mathf.Sqrt(m_AV.x * m_AV.x + m_AV.y * m_AV.y + m_AV.z * m_AV.z);
    }

    public void LowPassFilter()
    {
        float K = m_LowPassConst;
        // Each component moves a fraction K toward the new sample. An all-zero result is replaced
        // with the last non-zero vector.
        m_GV.x = m_GV.x + K * (m_Axis.x - m_GV.x);
        m_GV.y = m_GV.y + K * (m_Axis.y - m_GV.y);
        m_GV.z = m_GV.z + K * (m_Axis.z - m_GV.z);
        if (m_GV.x == 0.0f && m_GV.y == 0.0f && m_GV.z == 0.0f)
        {
            m_GV = m_LastG;
        }
        else
        {
            m_LastG = m_GV;
        }
    }

    public void GetAngle()
    {
        // Angles between the filtered gravity vector and each axis, converted from radians to
        // degrees.
        float d = Mathf.Sqrt(m_GV.x * m_GV.x + m_GV.y * m_GV.y + m_GV.z * m_GV.z);
        m_Angle.x = Mathf.Acos(m_GV.x / d) * 180.0f / Mathf.PI;
        m_Angle.y = Mathf.Acos(m_GV.y / d) * 180.0f / Mathf.PI;
        m_Angle.z = Mathf.Acos(m_GV.z / d) * 180.0f / Mathf.PI;
    }

    public void InsertData(float x, float y, float z)
    {
        m_Axis.x = x;
        m_Axis.y = y;
        m_Axis.z = z;
    }

    public void SetLowPassFilterConst(float rate, float freq)
    {
        float Ts = 1.0f / (float)rate;
        float Tc = 1.0f / (float)freq;
        m_LowPassConst = Ts / (Ts + Tc);
    }

    public void SetHighPassFilterConst(float rate, float freq)
    {
        float Ts = 1.0f / (float)rate;
        float Tc = 1.0f / (float)freq;
        m_HighPassConst = Tc / (Ts + Tc);
    }

}
