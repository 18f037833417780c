/*
 * Drives the player ball each frame: a coroutine started on enable runs Init once, then every
 * frame applies tilt input as force, applies queued velocities, picks drag by speed, runs the
 * shrink-into-hole and respawn animation, and animates squashed spring traps. Trigger and
 * collision handlers set state (suck target, queued velocity, floor flag, global power-up flags)
 * that the next BallUpdate uses. SleepBall makes the body kinematic so the suck and respawn steps
 * move the transform directly, and ResetBall restores physics at the spawn point. Much of this
 * state is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 游戏球-控制统一类
 */
public class BallControl : Selrilix.BaseClass
{
    /// <summary>
    /// Two stages of the per-frame loop: Init runs once, then Process runs every frame.
    /// </summary>
    private enum BallControlState
    {
        BallControlState_Init = 0,
        BallControlState_Process
    }

    public static Transform m_SpawnPoint = null;//获取复活点
    public static Transform m_BallLight = null;//获取球照明对象 
    /// <summary>
    /// Scales the tilt force in BallUpdate; with both inputs at 45 the force is 45 * 1000 on each
    /// of the X and Z axes.
    /// </summary>
    public static float m_fForce = 1000;
    private static RaycastHit m_Hit;
    public static string m_szLastCollision = string.Empty;
    /// <summary>
    /// Set by Spawn, GameStart or a finished suck; while it is set BallUpdate counts m_fDeathTime
    /// and, after 2 seconds, regrows the ball at the spawn point until ResetBall clears it.
    /// </summary>
    public static bool m_bIsDeath = false;
    public static float m_fDeathTime = 0f;
    /// <summary>
    /// Target the ball is pulled toward while m_bIsSuck is set; m_vLastPosition below holds the
    /// ball position from the end of the previous frame.
    /// </summary>
    private static Vector3 m_vSuckPosition = new Vector3(0, 0, 0);
    private static Vector3 m_vLastPosition = new Vector3(0, 0, 0);
    private static bool m_bIsSuck = false;
    /// <summary>
    /// Set each frame by a downward sweep test; it gates tilt force, spring traps and resiliency
    /// boards.
    /// </summary>
    private static bool m_bIsFloor = true;
    /// <summary>
    /// Squared speed, so the fast/slow drag split falls at a speed of 2.
    /// </summary>
    public static float m_fSqrdSpeedThresholdForDrag = 4f;
    public static float m_fSuperDrag = 0f; //超速拖拽
    public static float m_fFastDrag = 2f;  //快速拖拽
    public static float m_fSlowDrag = 0.01f; //低速拖拽

    /// <summary>
    /// Velocity queued by triggers; BallUpdate applies it once on the next frame and clears the
    /// flag, and tilt force is skipped while it is pending.
    /// </summary>
    private bool m_bIsSetRigidbodyVelocity = false;
    private Vector3 m_vSetRigidbodyVelocity = new Vector3(0, 0, 0);
    /// <summary>
    /// Spring traps being animated, keyed by object name, so traps that share a name share one
    /// entry.
    /// </summary>
    private Hashtable m_SpringTrapArray = new Hashtable();
    /// <summary>
    /// Cycles 1, 2, 3 to choose the bumper sound.
    /// </summary>
    private static int m_iSndbumperNo = 0;

    public Vector3 m_vNowPosition = new Vector3(0, 0, 0);
    /// <summary>
    /// 0.4 is the normal ball size; ResetBall restores it and the respawn animation grows toward
    /// it.
    /// </summary>
    public Vector3 m_vNowScale = new Vector3(0.4f, 0.4f, 0.4f);
    private static Vector3 m_vTempPosition = new Vector3(0, 0, 0);
    private static Vector3 m_vTempScale = new Vector3(1, 1, 1);    
    private BallControlState state1 = BallControlState.BallControlState_Init;
    
    #region 状态机消息处理
    
    /// <summary>
    /// Each enable restarts the loop at Init, so the ball is registered and put to sleep again.
    /// </summary>
    private void OnEnable()
    {
        state1 = BallControlState.BallControlState_Init;
        StartCoroutine(MyEnable2());
    }

    /// <summary>
    /// Yields once per frame, so Init and MyUpdate act as a per-frame update loop for as long as
    /// the component is enabled.
    /// </summary>
    IEnumerator MyEnable2()
    {
        while (true)
        {
            switch (state1)
            {
                case BallControlState.BallControlState_Init://初始化      
                    Init();
                    break;
                case BallControlState.BallControlState_Process:
                    MyUpdate();
                    break;
            }

            yield return 0;
        }
    }
    /*
     初始化
     */
    private void Init()
    {        
        // Physics.gravity is global, so this changes gravity for every body in the scene, not only
        // the ball.
        Physics.gravity = new Vector3(0, -25, 0);
        GlobalSetting.g_BallControl = this;
        rigidbody.maxAngularVelocity = 80;
        // The ball stays kinematic until ResetBall runs; GameStart sets up the respawn that calls
        // it.
        SleepBall();
        state1 = BallControlState.BallControlState_Process;
    }

    /*
     状态处理
     */
    private void MyUpdate()
    {
        // Looked up by path under the scene root on each frame, so the lookup retries until those
        // nodes exist.
        if (m_SpawnPoint == null)
        {        
            m_SpawnPoint = transform.root.Find("Scene-TheGame/PlatformBase/GameSoawnPoint");
        }

        if (m_BallLight == null)
        {            
            m_BallLight = transform.root.Find("Scene-TheGame/BallLight");
        }
        BallUpdate();
        SpringTrapUpdate();
    }    
    #endregion

    /*
     球体更新
     */ 
    public void BallUpdate()
    {
        float fRollingDragSpeed = 0.05f;//阻力速度
        float fSpeed = 0;       
        Vector3 vInput = Vector3.zero;

        m_vNowPosition = transform.position;

        if (m_BallLight != null)
        {
            // The light is on only while the night power-up flag is set.
            m_BallLight.gameObject.light.enabled = GlobalSetting.g_bIsNight;
        }

        
        // Tilt input only pushes the ball when it is on the ground, not being sucked, and has no
        // queued velocity.
        if (m_bIsFloor && !m_bIsSuck && !m_bIsSetRigidbodyVelocity)
        {
            float fAngle = 0;
            float fVelocity = 0;

            vInput.z = GlobalSetting.g_fInputAngleX * 1;
            vInput.x = GlobalSetting.g_fInputAngleY;            
                                                                
            // fAngle works out to about (|x| + |z|) / 90 * m_fForce when x is nonzero; for x = 30,
            // z = 0 it is about 333, giving a force of about (10000, 0, 0). When the Y input is
            // zero, fAngle is zero and no force is applied, whatever the X input.
            fVelocity = (Mathf.Abs(vInput.z) + 0.001f) / (Mathf.Abs(vInput.x) + 0.001f);
                                                  
            fAngle = (Mathf.Abs(vInput.x) / 90) * (fVelocity + 1) * m_fForce;

            // Force is only added while speed is below 10 (squared 100).
            if (rigidbody.velocity.sqrMagnitude < 100) 
            {
                rigidbody.AddForce(vInput*fAngle);
            }  
        }

        if (m_bIsSetRigidbodyVelocity)
        {            
            // Angular velocity is zeroed only when the velocity actually changes.
            if (rigidbody.velocity != m_vSetRigidbodyVelocity)
            {
                rigidbody.velocity =  m_vSetRigidbodyVelocity;
                rigidbody.angularVelocity = Vector3.zero;
            }

            m_bIsSetRigidbodyVelocity = false;
        }
        
        // Falling below y = -20 counts as death; with the scale still at 0.4, the death block
        // below calls ResetBall in this same frame.
        if (transform.position.y < -20)
        {
            Spawn();            
        }


        if (m_bIsSuck)
        {
            // Each frame moves 5% of the gap between the target and last frame's position, so the
            // pull slows as the ball nears the target.
            m_vNowPosition.x += (m_vSuckPosition.x - m_vLastPosition.x) * fRollingDragSpeed;
            m_vNowPosition.y += (m_vSuckPosition.y - m_vLastPosition.y) * fRollingDragSpeed;
            m_vNowPosition.z += (m_vSuckPosition.z - m_vLastPosition.z) * fRollingDragSpeed;
            // Shrinks by elapsed time, so from 0.4 the ball vanishes in about 0.4 seconds; sucking
            // then ends and death begins.
            if (m_vNowScale.y > 0)
            {
                float fX = Time.deltaTime;
                m_vNowScale.x -= fX;
                m_vNowScale.y -= fX;
                m_vNowScale.z -= fX;
            }
            else 
            {
                // The timer restarts only on the frame that death begins.
                if (m_bIsDeath == false)
                {
                    m_fDeathTime = 0;
                }
                m_bIsDeath = true;
                m_bIsSuck = false;
            }
        }

        if (m_bIsDeath)
        {
            m_fDeathTime += Time.deltaTime;

            // After 2 seconds of death the ball is held at the spawn point and grows by elapsed
            // time; from zero it reaches 0.4 in about 0.4 seconds, and ResetBall then restores
            // physics.
            if (m_fDeathTime > 2)
            {
                m_vNowPosition = m_SpawnPoint.transform.position;
                float fX = Time.deltaTime;
                m_vNowScale.x += fX;
                m_vNowScale.y += fX;
                m_vNowScale.z += fX;
            }

            if (m_vNowScale.y >= 0.4f)
            {
                ResetBall();
            }
        }
                
        // Drag is picked by speed: above 2 uses m_fFastDrag, from 0.001 up to 2 uses m_fSlowDrag,
        // and at rest m_fSuperDrag.
        fSpeed = rigidbody.velocity.magnitude;
        if (Mathf.Abs(fSpeed) > 0.001f)//根据速度大小选择拖拽系数
        {
            if (rigidbody.velocity.sqrMagnitude > m_fSqrdSpeedThresholdForDrag)
            {
                rigidbody.drag = m_fFastDrag;
            }
            else 
            {
                rigidbody.drag = m_fSlowDrag;
            }            
        }
        else
        {
            rigidbody.drag = m_fSuperDrag;
        }

        // Position and scale are written back only when they differ; these writes are how the suck
        // and respawn animations move the kinematic ball.
        if (transform.position != m_vNowPosition)
        {        
            transform.position = m_vNowPosition;                
        }

        if (transform.localScale != m_vNowScale)
        {
            transform.localScale = m_vNowScale;                
        }

        /*设置照明对象*/
        if (m_BallLight != null)
        {
            // Keeps the light 2 units above the ball.
            m_vTempPosition = transform.position;
            m_vTempPosition.y += 2;
            m_BallLight.position = m_vTempPosition;            
        }

        // Saved for the next frame's suck step.
        m_vLastPosition = transform.position;

        // A body sweep 0.5 units downward sets the floor flag used by the next frame and by the
        // trigger handlers.
        if (rigidbody.SweepTest( -Vector3.up, out m_Hit, 0.5f))
        {
            m_bIsFloor = true;
        }
        else 
        {
            m_bIsFloor = false;
        }        
    }

    /*
     碰撞检测方法
     */
    public void OnCollisionEnter(Collision collInfo)
    {
        bool bIsSuck = false;
        if (collInfo.contacts.Length > 0)
        {
            // Volume is impact speed times 0.08, weighted by how head-on the hit is, then mapped
            // into 0.5 to 1. A head-on hit at speed 5 gives 0.4 * 1 = 0.4, which maps to 0.7.
            float fVolume = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08f);
            fVolume *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
            fVolume = fVolume * 0.5f + 0.5f;
            // A sound plays only when the colliding object's name differs from the last one, so
            // repeated hits on the same object are silent; the same test limits when bullets start
            // a suck.
            if (fVolume > 0 && m_szLastCollision != collInfo.gameObject.name)
            {
                GlobalSetting.g_BallSoundController.Crash(fVolume);                
                m_szLastCollision = collInfo.gameObject.name;
                // Objects whose names contain ItemBullet1 or ItemFlameBall start the suck-and-die
                // sequence, centred on the ball's current position.
                if (m_szLastCollision.IndexOf("ItemBullet1") >= 0 || m_szLastCollision.IndexOf("ItemFlameBall") >= 0)
                {
                    bIsSuck = true;
                }
            }

            if (bIsSuck == true)
            {
                Suck(gameObject.transform.position);
            }
        }
    }

    /*
    碰撞检测方法
        */
    public void OnTriggerEnter(Collider other)
    {
        Vector3 vTemp = Vector3.zero;
        int iItemNo = 0;

        // During a power failure every trigger is ignored and the ball is treated as grounded.
        if (GlobalSetting.g_bIsPowerFailure == true)
        {
            m_bIsFloor = true;
            return;
        }

        if (other.gameObject.name.IndexOf("GoalPoint") >= 0)//碰撞传送终点，游戏结束,并显示“玩家成功对话框”
        {
            SleepBall();
            transform.gameObject.active  = false;
            GlobalSetting.g_TheGameWorkflow.Success();
        }//end if
        else if (other.gameObject.name.IndexOf("ItemBlackHoleTrap") >= 0)
        {            
            // Pulls the ball toward the hole's centre; Suck ignores repeat calls while already
            // sucking, but the sound still plays.
            Suck(other.gameObject.transform.position);            
            GlobalSetting.g_SoundManager.SoundPlay("suck");
        }
        else if (other.gameObject.name.IndexOf("ItemSpringTrap") >= 0 && m_bIsFloor == true)
        {
            // A new trap starts its grow animation at status 0, a finished one (status 2) is
            // restarted, and one still animating is left alone. The ball is then launched upward
            // at 32 with up to 0.2 of random sideways jitter.
            vTemp = rigidbody.velocity;
            if (m_SpringTrapArray.ContainsKey(other.gameObject.name) == false)
            {
                ItemUpdateEntry oEntry = new ItemUpdateEntry();
                oEntry.Item = other.gameObject;
                oEntry.iStatus = 0;
                m_SpringTrapArray.Add(other.gameObject.name, oEntry);
            }
            else
            {
                ItemUpdateEntry oEntry = (ItemUpdateEntry)m_SpringTrapArray[other.gameObject.name];
                if (oEntry.iStatus == 2)
                {
                    oEntry.iStatus = 0;
                }
            }

            vTemp = rigidbody.velocity;
            vTemp.x += UnityEngine.Random.Range(-0.2f, 0.2f);
            vTemp.z += UnityEngine.Random.Range(-0.2f, 0.2f);
            vTemp.y = 32;
            SetRigidbodyVelocity(vTemp);                                        
            GlobalSetting.g_SoundManager.SoundPlay("spring");
        }
        else if (other.gameObject.name.IndexOf("ResiliencyBoard") >= 0 && m_bIsFloor == true)//弹簧板
        {
            rigidbody.angularVelocity = Vector3.zero;
            // Sets a bounce straight away from the board's centre in the horizontal plane at speed
            // 25; a ball at (3,1,4) and a board at the origin give (15,0,20). Unlike
            // SetRigidbodyVelocity, this path leaves m_bIsFloor unchanged.
            m_vSetRigidbodyVelocity =  transform.position - other.gameObject.transform.position;
            m_vSetRigidbodyVelocity.y = 0;
            m_vSetRigidbodyVelocity.Normalize();
            m_vSetRigidbodyVelocity *= 25;                
            m_bIsSetRigidbodyVelocity = true;
            
            // Rotates through sndbumper1, sndbumper2 and sndbumper3.
            m_iSndbumperNo += 1;
            if (m_iSndbumperNo > 3)
            {
                m_iSndbumperNo = 1;
            }
            GlobalSetting.g_SoundManager.SoundPlay("sndbumper"+m_iSndbumperNo);
        }
        else if (other.gameObject.name.IndexOf("ItemSwitch") >= 0)
        {
            string szTemp = string.Empty;
            // The text after the first 10 characters, which are the word ItemSwitch, is a 1-based
            // switch number; ItemSwitch3 toggles g_GameSwitch[2].
            szTemp = other.gameObject.name.Substring(10, other.gameObject.name.Length - 10);
            iItemNo = System.Convert.ToInt32(szTemp);
            GlobalSetting.g_GameSwitch[iItemNo-1] = !GlobalSetting.g_GameSwitch[iItemNo-1];
            GlobalSetting.g_SoundManager.SoundPlay("switch");
        }
        else if (other.gameObject.name.IndexOf("Springboard") >= 0)
        {
            GlobalSetting.g_SoundManager.SoundPlay("shoooo");            
            // Only the board's yaw is used: the ball is launched horizontally at 37 along the
            // board's facing, so a yaw of 90 gives (37, 0, 0).
            Quaternion qTemp = Quaternion.AngleAxis(other.gameObject.transform.rotation.eulerAngles.y, Vector3.up);
            Vector3 vTemp2 = new Vector3(0, 0, 37.0f);
            m_vSetRigidbodyVelocity = qTemp * vTemp2;
            m_bIsSetRigidbodyVelocity = true;
        }
        else if (other.gameObject.name.IndexOf("ItemBox") >= 0)
        {
            // The single character after ItemBox is a 1-based item number; ItemBox2 selects case
            // 1. Number 7 picks a random case from 0 to 4, because the integer Range excludes its
            // upper bound, so the random pick never gives power failure.
            string szTemp = other.gameObject.name.Substring(7, 1);
            iItemNo = System.Convert.ToInt32(szTemp)-1;

            if (iItemNo == 6)
            {
                iItemNo = UnityEngine.Random.Range(0, 5);
            }

            switch (iItemNo)
            {
                // Each effect sets a global flag and a countdown value of 10.
                case 0:
                    GlobalSetting.g_bIsPlatformControl = true;
                    GlobalSetting.g_fPlatformControlTime = 10;
                    break;
                case 1:
                    GlobalSetting.g_bIsSurround = true;
                    GlobalSetting.g_fSurroundTime = 10;
                    break;
                case 2:
                    GlobalSetting.g_bIsEarthquake = true;
                    GlobalSetting.g_fEarthquakeTime = 10;
                    break;
                case 3:
                    GlobalSetting.g_bIsNight = true;
                    GlobalSetting.g_fNightTime = 10;
                    break;
                case 4:
                    GlobalSetting.g_bIsMeteoriteShower = true;
                    GlobalSetting.g_fMeteoriteShowerTime = 10;
                    break;
                case 5:
                    GlobalSetting.g_bIsPowerFailure = true;
                    GlobalSetting.g_fPowerFailureTime = 10;
                    break;
            }
            // The box is used up after one pickup.
            Destroy(other.gameObject);
        }
        else if (other.gameObject.name.IndexOf("ItemDiamond") >= 0)
        {
            GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
            // Each diamond adds one to the global progress count.
            GlobalSetting.g_iGameProgress += 1;
            Destroy(other.gameObject);
        }        
    }

    /*
     游戏开始
     */
    public void GameStart()
    {
        // Zero scale plus the death flag make BallUpdate run the regrow-at-spawn sequence, which
        // ends in ResetBall; any spring animations in progress are dropped.
        m_vNowScale = Vector3.zero;        
        m_bIsDeath = true;
        m_SpringTrapArray.Clear();
        SleepBall();        
    }

    /// <summary>
    /// Queues a velocity for the next BallUpdate and marks the ball airborne, which pauses tilt
    /// force and floor-gated triggers until the next sweep test finds ground.
    /// </summary>
    public void SetRigidbodyVelocity(Vector3 vRigidbodyPon)
    {
        m_bIsSetRigidbodyVelocity = true;//设置小球速度
        m_vSetRigidbodyVelocity = vRigidbodyPon;
        m_bIsFloor =false;//设置为小球没有在地面        
    }
    
    /*
     重置小球
     */
    public void ResetBall()
    {        
        // Restores an awake, dynamic body at the spawn point with no motion, clears every game
        // switch, and returns the ball to full size and normal state.
        transform.position = m_SpawnPoint.position;
        rigidbody.isKinematic = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;        
        rigidbody.useConeFriction = true;
        rigidbody.useGravity = true;
        rigidbody.inertiaTensorRotation = Quaternion.identity;
        rigidbody.WakeUp();

        for (int iIndex = 0; iIndex < GlobalSetting.g_GameSwitchSize; iIndex++)
        {
            GlobalSetting.g_GameSwitch[iIndex] = false;
        }

        m_vNowScale.x = 0.4f;
        m_vNowScale.y = 0.4f;
        m_vNowScale.z = 0.4f;
        m_bIsSuck = false;
        m_bIsDeath = false;
        m_bIsSetRigidbodyVelocity = false;
        transform.gameObject.active = true;
    }

    /*
     休假小球
     */
    public void SleepBall()
    {
        // A kinematic body without gravity is not moved by physics; only transform writes move it.
        rigidbody.useConeFriction = false;
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;        
    }

    /*
     小球死亡
     */
    public void Spawn()
    {
        m_bIsDeath = true;
        if (transform.localScale != m_vNowScale)
        {
            transform.localScale = m_vNowScale;
        }
    }

    /*
     设吸入对象
     [input] Obj 设置对象 
     */
    public void Suck(Vector3 Obj)
    {       
        // Repeat calls while already sucking keep the first target.
        if (m_bIsSuck == true)
        {
            return;
        }
        m_bIsSuck = true;
        m_vSuckPosition = Obj;
        SleepBall();        
    }

    /// <summary>
    /// Animates each registered spring trap: status 0 grows the Y scale by 0.25 per frame up to 2,
    /// status 1 shrinks it by 0.05 per frame down to 0.5, and status 2 removes the entry if the
    /// scale is still 0.5 or otherwise drops back to status 1. From 1.0 it takes 4 frames to reach
    /// 2 and about 30 more to reach 0.5.
    /// </summary>
    public void SpringTrapUpdate()
    {
        System.Collections.ICollection ValueCollection = m_SpringTrapArray.Values;
        // Names are collected first because the Hashtable cannot change while its values are
        // enumerated.
        List<string> RemoveArray = new List<string>();
       
        foreach (ItemUpdateEntry oEntry in ValueCollection)
        {
            m_vTempPosition = oEntry.Item.transform.position;
            m_vTempScale = oEntry.Item.transform.localScale;

            if (oEntry.iStatus == 0)
            {
                m_vTempScale.y += 0.25f;
                if (m_vTempScale.y >= 2)
                {
                    m_vTempScale.y = 2;
                    oEntry.iStatus += 1;
                }
            }
            else if (oEntry.iStatus == 1)
            {
                m_vTempScale.y -= 0.05f;
                if (m_vTempScale.y <= 0.5f)
                {
                    m_vTempScale.y = 0.5f;
                    oEntry.iStatus += 1;
                }
            }
            else if (oEntry.iStatus == 2)
            {
                if (m_vTempScale.y != 0.5f)
                {
                    oEntry.iStatus -= 1;
                }
                else 
                {
                    RemoveArray.Add(oEntry.Item.name);                    
                }
            }

            if (oEntry.Item.transform.localScale != m_vTempScale)
            {
                oEntry.Item.transform.localScale = m_vTempScale;
            }            
            
            if (oEntry.Item.transform.position != m_vTempPosition)
            {
                oEntry.Item.transform.position = m_vTempPosition;
            }
        }

        foreach (string szName in RemoveArray)
        {
            m_SpringTrapArray.Remove(szName);
        }
    }
}
