/*
 * Base MonoBehaviour for the game's components. It holds a platform-control reference and offers
 * two helpers: loading an asset from Resources by folder and name, and setting the active flag
 * across a whole object hierarchy.
 */
using System;
using UnityEngine;

namespace Selrilix
{
    /*
     平台类-场景类
     */
    public class BaseClass : MonoBehaviour
    {
        public PlatformControlBase m_PlatformControl = null;


        /*
         加载资源
         [input] szResourceName 资源名称
         [input] szPara         相对Resource路径
         return 资源对象
         */
        public UnityEngine.Object LoadResource(string szResourceName,string szPara)
        {
            UnityEngine.Object oResource = null;

            // The name is added after a slash only when it is non-empty: Model/Item with
            // ItemBullet gives Model/Item/ItemBullet, and an empty name loads the folder path
            // itself.
            string szResourcePath = szPara;
            
            if (szResourceName.Length > 0)
            {
                szResourcePath += "/";
                szResourcePath += szResourceName;
            }                
            // Resources.Load returns null when nothing exists at that path.
            oResource = Resources.Load(szResourcePath);        
            return oResource;
        }
        /*
         设置节点显示状态
         [imput] ObjTransform 对象
         [imput] bActive      对象显示状态
         */
        public void NodeActive(Transform ObjTransform, bool bActive)
        {
            if (ObjTransform == null)
            {
                return;
            }

            // With true, inactive children are included as well as the root itself, so every node
            // gets the same active flag.
            Transform[] m_Transform = ObjTransform.gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform item in m_Transform)
            {
                ((Transform)item).gameObject.active = bActive;
            }
        }
    }
}
