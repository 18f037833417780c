/*
 * Spawns projectiles from three prefabs and moves them every frame from a coroutine loop that runs
 * Init once and then MyUpdate. Fire stores each projectile in a static table keyed by an
 * increasing fire number. MyUpdate sets each one's velocity, counts down its lifetime, and queues
 * it for removal when it expires or a short sweep hits something, then destroys the queued ones
 * after the loop. ClearAllBullet destroys every tracked projectile at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 发射子弹-管理类
 */
public class BulletManager : Selrilix.BaseClass
{
    enum BulletState
    {
        BulletState_Init = 0,
        BulletState_Process
    }

    public static Transform m_BulletBaseObj = null;
    public static GameObject m_ItemBullet = null;
    public static GameObject m_ItemBullet1 = null;
    public static GameObject m_FlameBall = null;
    private static uint m_FireNo = 0;
    /// <summary>
    /// Live projectiles keyed by fire number; m_DellArray holds the numbers to remove after
    /// enumeration.
    /// </summary>
    private static Hashtable m_BulletArray = new Hashtable();
    private static List<uint> m_DellArray = new List<uint>();
    public static RaycastHit m_Hit;    
    private Vector3 m_vTemp = new Vector3(0, 0, 0);
    private BulletState state1 = BulletState.BulletState_Init;    
    
    #region 状态机消息处理
    private void OnEnable()
    {
        state1 = BulletState.BulletState_Init;
        StartCoroutine(MyEnable1());
    }

    IEnumerator MyEnable1()
    {
        while (true)
        {
            switch (state1)
            {
                case BulletState.BulletState_Init://初始化
                    Init();
                    break;
                case BulletState.BulletState_Process:
                    MyUpdate();
                    break;
            }

            yield return 0;
        }
    }
    #endregion


    /*
     初始化
     */
    public void Init()
    {
        GlobalSetting.g_BulletManager = this;
        // Prefabs load from Resources under Model/Item; a missing prefab leaves its field null,
        // and Fire then creates no object for that type.
        m_ItemBullet = LoadResource("ItemBullet", "Model/Item") as GameObject;
        m_ItemBullet1 = LoadResource("ItemBullet1", "Model/Item") as GameObject;
        m_FlameBall = LoadResource("ItemFlameBall", "Model/Item") as GameObject;

        
        m_BulletBaseObj = transform.root.Find("Scene-TheGame/PlatformBase/Bullet");

        state1 = BulletState.BulletState_Process;
    }

    /*
     状态处理
     */
    private void MyUpdate()
    {
        System.Collections.ICollection ValueCollection = m_BulletArray.Values;
        int iLoop = 0;
        bool bIsDell = false;
        foreach (BulletEntry oEntry in ValueCollection)
        {
            bIsDell = false;
            // For types 0 and 1 this velocity is set again every frame; direction (0,0,1) at power
            // 10 gives (0,0,10). Type 2 flame balls are left to physics.
            m_vTemp = oEntry.vFlyingDirection * oEntry.fPower;

            oEntry.fLifeTime -= Time.deltaTime;

            // Anything within 0.5 units ahead ends the bullet, except objects named
            // Cannon_bondingibox, which it passes, and the ball. Hitting the ball sets the
            // remaining life to one frame's time, so the bullet lasts about one more frame.
            if (oEntry.BulletObj.rigidbody.SweepTest(oEntry.vFlyingDirection, out m_Hit, 0.5f))
            {
                bIsDell = true;
                if (m_Hit.transform.gameObject.name.IndexOf("Cannon_bondingibox") >= 0)
                {
                    bIsDell = false;
                }
                else if (m_Hit.transform.gameObject.name.IndexOf("BallObj") >= 0)
                {
                    oEntry.fLifeTime = Time.deltaTime;
                    bIsDell = false;
                }
            }

            if (oEntry.fLifeTime <= 0)
            {
                bIsDell = true;
            }

            if (oEntry.iType != 2)
            {
                oEntry.BulletObj.transform.rigidbody.velocity = m_vTemp;
            }

            if (bIsDell == true)
            {
                m_DellArray.Add(oEntry.uiFireNo);
            }
        }

        BulletEntry oBulletEntry = null;
        // Removal happens after the loop because a Hashtable cannot change while it is enumerated.
        uint[] uiKeyArry = m_DellArray.ToArray();
        
        for (iLoop = 0; iLoop < uiKeyArry.Length; iLoop++)
        {
            oBulletEntry = (BulletEntry)m_BulletArray[uiKeyArry[iLoop]];
            Destroy(oBulletEntry.BulletObj);
            m_BulletArray.Remove(oBulletEntry.uiFireNo);
        }
        
        m_DellArray.Clear();
    }

    /*
     清楚全部子弹
     */ 
    public void ClearAllBullet()
    {
        System.Collections.ICollection ValueCollection = m_BulletArray.Values;

        foreach (BulletEntry oEntry in ValueCollection)
        {
            Destroy(oEntry.BulletObj);
        }
        
        m_BulletArray.Clear();
    }

    /*
     发射子弹
     [input] vFirePoint 子弹发射点
     [input] qRotation  子弹旋转方向
     [input] vFlyingDirection 子弹行走方向
     [input] iType 子弹类型
     [input] fPower 子弹威力
     [input] fLifeTime 子弹生命曾起
     */
    public void Fire(Vector3 vFirePoint, Quaternion qRotation, Vector3 vFlyingDirection, int iType,float fPower = 10.0f,float fLifeTime = 10.0f)
    {
        // Each bullet takes the next fire number as its table key.
        m_FireNo += 1;
        BulletEntry oEntry = new BulletEntry();
        oEntry.uiFireNo = m_FireNo;
        oEntry.iType = iType;
        oEntry.fPower = fPower;
        oEntry.vFlyingDirection = vFlyingDirection;
        
        // Lifetime is set by type: 1 for bullets and shells and 20 for flame balls; any other type
        // gets no object and a lifetime of 0.
        if (iType == 0)//子弹
        {           
            if (m_ItemBullet != null)
            {
                oEntry.BulletObj = Instantiate(m_ItemBullet, vFirePoint, qRotation) as GameObject;
            }
            oEntry.fLifeTime = 1;
        }        
        else if (iType == 1)//炮弹
        {
            if (m_ItemBullet1 != null)
            {
                oEntry.BulletObj = Instantiate(m_ItemBullet1, vFirePoint, qRotation) as GameObject;
            }
            oEntry.fLifeTime = 1;
        }
        else if (iType == 2)//火球
        {
            if (m_FlameBall != null)
            {
                oEntry.BulletObj = Instantiate(m_FlameBall, vFirePoint, qRotation) as GameObject;
            }
            oEntry.fLifeTime = 20;
        }

        // Flame balls stay unparented; the other types go under the Bullet node when it exists.
        if (m_BulletBaseObj != null && oEntry.BulletObj != null && iType != 2)
        {
            oEntry.BulletObj.transform.parent = m_BulletBaseObj.transform;            
        }        
        
        m_BulletArray.Add(oEntry.uiFireNo,oEntry);        
    }
}

/*
 子弹管理--数据区
 */
public class BulletEntry
{
    public GameObject BulletObj;       //子弹对象
    public uint uiFireNo;              //子弹发射号    
    public int iType;                  //发射类型    
    public float fPower;               //发射威力
    public float fLifeTime;            //生命时间    
    public Vector3 vFlyingDirection;   //飞行方向
}
