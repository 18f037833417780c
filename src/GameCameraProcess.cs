/*
 * Keeps the camera on a sphere around a ball object, driven by static yaw, pitch and distance
 * values that other code can change. Start registers this instance globally and finds the target.
 * LateUpdate clamps pitch, adds an automatic orbit while a global flag is set, then places the
 * camera.
 */
using UnityEngine;
public class GameCameraProcess : Selrilix.BaseClass
{
    public static float m_fCameraHorizontal = 270f;
    public static float m_fCameraVertical = 60f;
    public static Transform m_TargetObject;
    public static float m_fCameraDistance = 20f;

    public static float m_fHorizontalSpeed = 360f;
    public static float m_fVerticalSpeed = 120f;
    public static float m_fMinVertical = 20f;
    public static float m_fMaxVertical = 85f;
    public static Vector3 m_LastPosition;
	/// <summary>
	/// Wraps one turn before clamping, so 400 becomes 40, which stays inside [20, 85].
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) 
	{
		if(angle < -360f)
			angle += 360f;
		if(angle > 360f)
			angle -= 360f;
		return Mathf.Clamp(angle, min, max);
	}
    public void Start()
    {
        GlobalSetting.g_GameCameraProcess = this;
        m_TargetObject = transform.root.Find("Scene-TheGame/BallObj");
        m_LastPosition = this.transform.position;       
    }

    public static float m_fCameraSurround = 0;
    static public bool m_bGlobalCamera = false;
    public void LateUpdate()
    {
        if (m_TargetObject == null)
            return;
        
		m_fCameraVertical = ClampAngle(m_fCameraVertical, m_fMinVertical, m_fMaxVertical);
        float fSurroundTime = m_fCameraHorizontal;
        // 计算环绕
        if (GlobalSetting.g_bIsSurround)
        {
            // The orbit turns 100 degrees per second on top of the set yaw.
            m_fCameraSurround += Time.deltaTime * 100f;
            fSurroundTime = m_fCameraHorizontal + m_fCameraSurround;
        }
        else
        {
            // Resetting means the next orbit restarts from the set yaw.
            m_fCameraSurround = 0;
        }
        
        
        Quaternion targetRotation = new Quaternion();
        targetRotation = Quaternion.Euler(m_fCameraVertical, fSurroundTime, 0f) ;
        Vector3 distance;
        Vector3 targetPosition;
        if (m_bGlobalCamera)
        {
            distance = new Vector3(0, 0, -50f);
            // The global view ignores the target and circles the world origin at 50 units.
            targetPosition = targetRotation * distance;
        }
        else
        { 
            distance = new Vector3(0, 0, -m_fCameraDistance);
            // Pitch 60 and distance 20 put the camera about 17.3 units above the ball.
            targetPosition = targetRotation * distance+ m_TargetObject.position;
        }
        
		this.transform.rotation = targetRotation;
		this.transform.position = targetPosition ;
		
    }
    
    public void ChangeCamera()
    {
        m_bGlobalCamera = !m_bGlobalCamera;
    }





}
