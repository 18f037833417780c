/*
 * Builds a level on a Unity platform from an XML text resource and then animates its switch-driven
 * items every frame. LoadMapData clears the previous level and reads the game settings, the map
 * size and the object records. It spawns items through AddObj and wall pieces through SetWall,
 * picks the platform, then moves the ball to the spawn point. Every spawned object is kept in a
 * static list so ClsMap can destroy it, and items tied to game switches also get a
 * GameSwitchEntry. While the global workflow index is 5, Update derives the siren request from
 * global event flags, runs UpdateGameSwitch for switches, doors, turnstiles and cannons, and then
 * applies any siren change.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Selrilix;

public class MapManager : BaseClass
{
	public uint m_iMapHandle;
	/// <summary>
	/// Number of map cells along the world z axis; LoadMapData resets it to 0 and takes it from the
	/// first Map element whose Wide attribute is nonzero.
	/// </summary>
	public uint m_iMapWide;
	/// <summary>
	/// Number of map cells along the world x axis, read from the High attribute under the same rule
	/// as m_iMapWide.
	/// </summary>
	public uint m_iMapHigh;
	/// <summary>
	/// Background music number: the Arg04 value of GameSet modulo 10, plus 1. For Arg04 = 23 it is
	/// 4, so LoadMapData plays "BBBG4".
	/// </summary>
	public uint m_iBGMid;
	/// <summary>
	/// Floor material index: Arg04 divided by 10, plus 1. For Arg04 = 23 it is 3, so SetPlatform
	/// loads "mate_floor03".
	/// </summary>
	public uint m_iBakTexIdx;
	
	public Transform m_TheGameObj;
	public Transform m_PlatformBaseObj;
	public Transform m_WallBaseObj;
	/// <summary>
	/// Platform shown for 20 by 20 maps; m_PlatformObj2 is shown for every other size, and
	/// SetPlatform keeps at most one of the two active.
	/// </summary>
	public Transform m_PlatformObj1;
	public Transform m_PlatformObj2;
	/// <summary>
	/// The four siren light fields are looked up again under the active platform each time
	/// SetPlatform switches platforms, so values assigned in the editor are replaced.
	/// </summary>
	public Transform m_SirenLight1;
	public Transform m_SirenLight2;
	public Transform m_SirenLight3;
	public Transform m_SirenLight4;
	/// <summary>
	/// Its local position is set from the start-point record (type 1), and LoadMapData later moves
	/// the ball to its world position.
	/// </summary>
	public Transform m_GameSoawnPoint;
	
	public GameObject m_WallSource01 ;
	public GameObject m_WallSource02 ;
	public GameObject m_WallSource03 ;
	public GameObject m_WallSource04 ;
	public GameObject m_WallSource05 ;
	public GameObject m_WallSource06 ;
	public GameObject m_WallSource07 ;
	public GameObject m_WallSource08 ;
	public GameObject m_WallSource09 ;
	public GameObject m_WallSource10 ;
	public GameObject m_WallSource11 ;
	public GameObject m_WallSource12 ;
	public GameObject m_WallSource13 ;
	public GameObject m_WallSource14 ;
	public GameObject m_WallSource15 ;
	public GameObject m_StartingPoint ;
	public GameObject m_GoalPoint ;
	public GameObject m_ItemSpringSource;
	public GameObject m_ItemBlackHoleSource;
	public GameObject m_ItemResiliencyBoardSource;
	public GameObject m_ItemSwitchSource;
	public GameObject m_ItemPinballSource;
	public GameObject m_ItemDoorSource;
	public GameObject m_ItemTurnstile;
	public GameObject m_ItemSpringboard;
	public GameObject m_ItemCannon;
	public GameObject m_ItemCannon1;
	public GameObject m_ItemDiamond;
	public GameObject m_ItemBox1;
	public GameObject m_ItemBox2;
	public GameObject m_ItemBox3;
	public GameObject m_ItemBox4;
	public GameObject m_ItemBox5;
	public GameObject m_ItemBox6;
	public GameObject m_ItemBox7;

	/// <summary>
	/// Every object instantiated by AddObj and SetWall that got a parent goes here; ClsMap destroys
	/// them all. The list is static, so it is shared by every MapManager instance.
	/// </summary>
	static List<GameObject> m_GameObjArray = new List<GameObject>() ;
	/// <summary>
	/// One entry per spawned switch (type 6), door (7), turnstile (8) and cannon (10, 11);
	/// UpdateGameSwitch walks this list every frame.
	/// </summary>
	static List<GameSwitchEntry> m_GameSwitchArray = new List<GameSwitchEntry>();
	
	/// <summary>
	/// Copy of GlobalSetting.g_GameSwitch from the previous UpdateGameSwitch pass, used to detect
	/// any change. Loops index it up to g_GameSwitchSize, so that size must not exceed the 20 slots
	/// here.
	/// </summary>
	static bool[] m_NowGameSwitch = new bool[20]; 
	
	/// <summary>
	/// Per-level spawn counters, reset by LoadMapData. AddObj increments the counters for types 3
	/// to 8, and the type 3 counter also numbers the spring trap names, so they run
	/// "ItemSpringTrap1", "ItemSpringTrap2" and so on.
	/// </summary>
	public static int m_iItem3No = 0;
	public static int m_iItem4No = 0;
	public static int m_iItem5No = 0;
	public static int m_iItem6No = 0;
	public static int m_iItem7No = 0;
	public static int m_iItem8No = 0;
	public static int m_iItem9No = 0;
	public static int m_iItem10No = 0;
	public static int m_iItem11No = 0;

	/// <summary>
	/// Siren state last applied to the light objects. SirenLightEnabled compares it with the
	/// requested state in m_bSirenLightEnabled.
	/// </summary>
	static bool m_bIsSirenLightEnabled = false;
	
	/// <summary>
	/// Requested siren state, recomputed by Update every frame from the global event flags.
	/// </summary>
	public static bool m_bSirenLightEnabled = true;

	/// <summary>
	/// Scratch vectors reused by UpdateGameSwitch for door, turnstile and cannon maths, so no new
	/// vectors are made each frame.
	/// </summary>
	static Vector3 m_vTempPosition = new Vector3(0,0,0);
	static Vector3 m_vTempScale = new Vector3(1,1,1);
	
	public void Start()
	{
		// Publishes this instance so other components can reach it through GlobalSetting.
		GlobalSetting.g_MapManager = this;
	}
	
	public void Update()
	{
		// Level logic runs only while the global workflow index is 5; in every other state the
		// sirens and switch-driven items stay frozen.
		if(GlobalSetting.g_iWorkflowIndex != 5)
		{
			return;
		}
		
		// The siren is requested only while at least one of the five global event flags is set,
		// and the request is cleared on the first frame none of them is.
		m_bSirenLightEnabled = false;
		if(GlobalSetting.g_bIsPlatformControl || GlobalSetting.g_bIsEarthquake || GlobalSetting.g_bIsSurround
			|| GlobalSetting.g_bIsMeteoriteShower || GlobalSetting.g_bIsPowerFailure)
		{
			m_bSirenLightEnabled = true;
			
		}
		
		// UpdateGameSwitch runs before SirenLightEnabled because it calls SetPlatform, which can
		// swap in new siren light transforms that the siren update must then act on.
		UpdateGameSwitch();
		SirenLightEnabled();
	}
	
	/// <summary>
	/// Acts only when the requested siren state differs from the applied one, so calling it every
	/// frame restarts no animation. When they differ, it plays and shows or stops and hides each
	/// non-null siren light, then records the new state.
	/// </summary>
	public void SirenLightEnabled()
	{
		if(m_bIsSirenLightEnabled != m_bSirenLightEnabled)
		{
			
			m_bIsSirenLightEnabled = m_bSirenLightEnabled;
			if(!m_bIsSirenLightEnabled)
			{
				if(m_SirenLight1 != null)
				{
					m_SirenLight1.animation.Stop();
					NodeActive(m_SirenLight1,false);
				}
				
				if(m_SirenLight2 != null)
				{
					m_SirenLight2.animation.Stop();
					NodeActive(m_SirenLight2,false);
				}
				
				if(m_SirenLight3 != null)
				{
					m_SirenLight3.animation.Stop();
					NodeActive(m_SirenLight3,false);
				}
				
				if(m_SirenLight4 != null)
				{
					m_SirenLight4.animation.Stop();
					NodeActive(m_SirenLight4,false);
				}
					
			}
			else
			{
				if(m_SirenLight1 != null)
				{
					m_SirenLight1.animation.Play();
					NodeActive(m_SirenLight1,true);
				}
				
				if(m_SirenLight2 != null)
				{
					m_SirenLight2.animation.Play();
					NodeActive(m_SirenLight2,true);
				}
				
				if(m_SirenLight3 != null)
				{
					m_SirenLight3.animation.Play();
					NodeActive(m_SirenLight3,true);
				}
				
				if(m_SirenLight4 != null)
				{
					m_SirenLight4.animation.Play();
					NodeActive(m_SirenLight4,true);
				}
				
			}
			
		}
	}
	
	public void ClsMap()
	{
		// Resets the level: it drops the switch entries, destroys every tracked object, clears the
		// global switches and hides both platforms.
		m_GameSwitchArray.Clear();
		
		int iTemp;
		
		// Destroys the objects from an array copy and clears the list only afterwards, so the list
		// is never changed while it is being walked.
		GameObject[] GObj = m_GameObjArray.ToArray(); 
		
		for(iTemp = 0; iTemp < GObj.Length; iTemp++)
		{
			UnityEngine.Object.Destroy(GObj[iTemp]);
		}
		
		m_GameObjArray.Clear();
		
		for(iTemp = 0; iTemp < GlobalSetting.g_GameSwitchSize; iTemp++)
		{
			GlobalSetting.g_GameSwitch[iTemp] = false;
			// The remembered copy is set to true while the global switches are set to false. The
			// first UpdateGameSwitch pass of the new level therefore sees a difference, as long as
			// g_GameSwitchSize is above 0, and recolors every switch.
			m_NowGameSwitch[iTemp] = true;
		}
		
		// Hiding both platforms makes the next SetPlatform call pass its early-return test, so it
		// activates a platform, rebinds the sirens and reloads the floor material.
		NodeActive(m_PlatformObj1,false);
		NodeActive(m_PlatformObj2,false);
	}
	
	/// <summary>
	/// Pulls a bit field out of a packed cell value: type 0 gives bits 8 to 11, type 1 gives bits
	/// 16 to 19, type 2 gives bits 20 to 27, and any other type gives 0. For 0x003E0000, type 1
	/// gives 14 and type 2 gives 3.
	/// </summary>
	public uint ConvertIndex(uint iTemp,uint iType)
	{
		uint iRet = 0;
		switch(iType)
		{
		case 0:
			iRet = ( iTemp >> 8 ) & 0x0F;
			break;
		case 1:
			iRet = ( iTemp >> 16 ) & 0x0F;
			break;
		case 2:
			iRet = ( iTemp >> 20 ) & 0xFF;
			break;
		}
		
		return iRet;
	}
	
	/// <summary>
	/// Called after each load and on every UpdateGameSwitch pass. It returns early when the right
	/// platform is already the only active one, so the per-frame cost is usually just two active
	/// checks.
	/// </summary>
	public void SetPlatform()
	{
		Transform ObjTemp = null;
		
		if(m_iMapWide == 20 && m_iMapHigh == 20)
		{
			// A 20 by 20 map uses m_PlatformObj1, and any other size uses m_PlatformObj2. Both
			// fields are dereferenced without a null check, so both must be assigned.
			if(m_PlatformObj1.transform.gameObject.active && !m_PlatformObj2.transform.gameObject.active)
			{
				return;
			}
			
			NodeActive(m_PlatformObj2,false);
			ObjTemp = m_PlatformObj1;
		}
		else
		{
			if(m_PlatformObj2.transform.gameObject.active && !m_PlatformObj1.transform.gameObject.active)
			{
				return;
			}
			
			NodeActive(m_PlatformObj1,false);
			ObjTemp = m_PlatformObj2;
		}
		
		if(ObjTemp != null)
		{
			NodeActive(ObjTemp,true);
			m_SirenLight1 = ObjTemp.Find("ItemSiren1/Siren_light");
			m_SirenLight2 = ObjTemp.Find("ItemSiren2/Siren_light");
			m_SirenLight3 = ObjTemp.Find("ItemSiren3/Siren_light");
			m_SirenLight4 = ObjTemp.Find("ItemSiren4/Siren_light");
			// Setting the applied state to true and the request to false forces SirenLightEnabled
			// to see a change, so the newly found lights start stopped and hidden. Update then
			// turns them on again if an event flag is set.
			m_bIsSirenLightEnabled = true;
			m_bSirenLightEnabled = false;
			SirenLightEnabled();
			
			Material mat = null;
			// The material name is built from m_iBakTexIdx, so for index 3 it loads "mate_floor03"
			// from Model/Platform/Mesh/Materials.
			string szTemp = "mate_floor0"+m_iBakTexIdx;
			mat = LoadResource(szTemp,@"Model/Platform/Mesh/Materials") as Material;
			ObjTemp.renderer.material = mat;
		}
	}
	
	/// <summary>
	/// Spawns one map object from a comma-separated record. Field 0 is the type, fields 1 and 2 are
	/// cell offsets on z and x, field 3 is an angle in degrees, and the types that use a switch
	/// read fields 4 to 7. A record with fewer fields than its type reads makes the array index
	/// throw, and a non-numeric field makes Convert.ToInt32 throw.
	/// </summary>
	public void AddObj(uint ID,string szArg,Vector3 vStartPosition)
	{
		// Records with empty text or an ID of 0 are skipped. ID is used only for this test.
		if(szArg.Length <= 0 || ID == 0)
		{
			return;
		}
		
		Vector3 vTempPosition;
		Quaternion TheQ;
		
		GameObject ObjTemp = null;
		string []PlamArray = szArg.Split(',');
		int iType = Convert.ToInt32(PlamArray[0]);
		
		// Cell offsets map to world space with a spacing of 2. With a 20-wide map the start z is
		// -19, so offset 10 gives -19 + 20 - 1 = 0.
		vTempPosition.z = vStartPosition.z + 2 * Convert.ToInt32(PlamArray[1]) - 1;
		vTempPosition.x = vStartPosition.x + 2 * Convert.ToInt32(PlamArray[2]) - 1;
		// The height is set to 5 first so the spawn point gets it; every other case replaces it
		// with a fixed value or the prefab's own height.
		vTempPosition.y = 5;
		float fRet = 1 * Convert.ToInt32(PlamArray[3]);

		switch(iType)
		{
		case 1:
			if(m_GameSoawnPoint != null)
			{
				// The spawn point is moved to the start cell at height 5, while the start marker
				// itself is placed at 0.55.
				m_GameSoawnPoint.localPosition = vTempPosition;
			}
			vTempPosition.y = 0.55f;
			if(m_StartingPoint != null)
			{
				ObjTemp = UnityEngine.Object.Instantiate(m_StartingPoint, vTempPosition, m_StartingPoint.transform.localRotation) as GameObject;
			}
			
			break;
		case 2:
			vTempPosition.y = 0.6f;
			if(m_GoalPoint != null)
			{
				ObjTemp = UnityEngine.Object.Instantiate(m_GoalPoint, vTempPosition, m_GoalPoint.transform.localRotation) as GameObject;
			}
		
			break;
		case 3:
			if(m_ItemSpringSource != null)
			{
				m_iItem3No ++;
				vTempPosition.y = m_ItemSpringSource.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemSpringSource, vTempPosition, m_ItemSpringSource.transform.localRotation) as GameObject;
				ObjTemp.name = "ItemSpringTrap" + m_iItem3No;
			}
		
			break;
		case 4:
			if(m_ItemBlackHoleSource != null)
			{	
				m_iItem4No++;
				vTempPosition.y = m_ItemBlackHoleSource.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBlackHoleSource, vTempPosition, m_ItemBlackHoleSource.transform.localRotation) as GameObject;
				// Unlike spring traps, each black hole gets the same name whatever the counter
				// holds.
				ObjTemp.name = "ItemBlackHoleTrap";
			}
			
			break;
		case 5:
			vTempPosition.y = 0;
			if(m_ItemResiliencyBoardSource != null)
			{
				m_iItem5No++;
				TheQ = m_ItemResiliencyBoardSource.transform.localRotation;
				// Only the record angle sets the board's rotation, as a turn about the world up
				// axis.
				TheQ = Quaternion.AngleAxis(fRet,Vector3.up);
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemResiliencyBoardSource, vTempPosition, TheQ) as GameObject;
				ObjTemp.name = "ItemResiliencyBoard";
			}
		
			break;
		case 6:
			if(m_ItemSwitchSource != null)
			{
				m_iItem6No++;
				vTempPosition.y = m_ItemSwitchSource.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemSwitchSource, vTempPosition, m_ItemSwitchSource.transform.localRotation) as GameObject;
				
				// Field 4 is the switch ID, and it is also put into the object name. Field 5 is
				// stored in iArg1, and only switch IDs from 1 to g_GameSwitchSize get recolored
				// later.
				int iSID = Convert.ToInt32(PlamArray[4]);
				ObjTemp.name = "ItemSwitch" + iSID;
				GameSwitchEntry NewGSE = new GameSwitchEntry();
				NewGSE.Item = ObjTemp;
				NewGSE.iType = iType;
				NewGSE.iSwitchID = iSID;
				NewGSE.iArg1 = Convert.ToInt32(PlamArray[5]);
				m_GameSwitchArray.Add(NewGSE);
			}
			break;
		case 7:
			if(m_ItemDoorSource != null)
			{
				m_iItem7No++;
				vTempPosition.y = m_ItemDoorSource.transform.localPosition.y;
				// The angle is snapped to one of four quarter turns, and the door is pushed 1.2
				// units toward one cell edge. For example, -45 becomes 315 and snaps to 0 with x
				// reduced by 1.2; 200 snaps to 270 with z reduced by 1.2; 0, 45 and any value of
				// 360 or more fall to the last branch, giving 90 with z increased by 1.2.
				if(fRet < 0)
				{
					fRet += 360;
				}
				
				if(fRet >= 270 && fRet < 360)
				{
					fRet = 0;
					vTempPosition.x -= 1.2f;
				}
				else if(fRet >= 180 && fRet < 270)
				{
					fRet = 270;
					vTempPosition.z -= 1.2f;
				}
				else if(fRet >= 90 && fRet < 180)
				{
					fRet = 180;
					vTempPosition.x += 1.2f;
				}
				else
				{
					fRet = 90;
					vTempPosition.z += 1.2f;
				}
				
				TheQ = Quaternion.AngleAxis(fRet,Vector3.up);
				
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemDoorSource, vTempPosition, TheQ) as GameObject;
				
				int iSID = Convert.ToInt32(PlamArray[4]);
				ObjTemp.name = "ItemDoor" + iSID;
				
				
				GameSwitchEntry NewGSE = new GameSwitchEntry();
				NewGSE.Item = ObjTemp;
				NewGSE.iType = iType;
				NewGSE.iSwitchID = iSID;
				// iArg1 is the switch value that puts the door into the state where iStatus2 is 1,
				// where the gate slides to x 0.65 and flattens. The other value sends it back to x
				// 0 and full width.
				NewGSE.iArg1 = Convert.ToInt32(PlamArray[5]);
				
				m_GameSwitchArray.Add(NewGSE);
			}
		
			break;
		
		case 8:
			if(m_ItemTurnstile != null)
			{
				m_iItem8No++;
				vTempPosition.y = m_ItemTurnstile.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemTurnstile, vTempPosition, m_ItemTurnstile.transform.localRotation) as GameObject;
				
				int iSID = Convert.ToInt32(PlamArray[4]);
				GameSwitchEntry NewGSE = new GameSwitchEntry();
				NewGSE.Item = ObjTemp;
				NewGSE.iType = iType;
				NewGSE.iSwitchID = iSID;
				NewGSE.iArg1 = Convert.ToInt32(PlamArray[5]);
				// iArg2 is the turn speed in degrees per second that UpdateGameSwitch adds to
				// fTime while the turnstile runs.
				NewGSE.iArg2 = Convert.ToInt32(PlamArray[6]);
				m_GameSwitchArray.Add(NewGSE);
			}
		
			break;
		
		
		case 9:
			if(m_ItemPinballSource != null)
			{	
				vTempPosition.y = m_ItemPinballSource.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemPinballSource, vTempPosition, m_ItemPinballSource.transform.localRotation) as GameObject;
			}
			
			break;
		
		case 10:
			if(m_ItemCannon != null)
			{
				TheQ = m_ItemCannon.transform.localRotation;
				// Cannons and springboards face the record angle minus 90 degrees about the up
				// axis, so an angle of 90 leaves them unrotated.
				TheQ = Quaternion.AngleAxis(fRet - 90,Vector3.up);
				
				vTempPosition.y = m_ItemCannon.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemCannon, vTempPosition, TheQ) as GameObject;
				
				int iSID = Convert.ToInt32(PlamArray[4]);
				
				GameSwitchEntry NewGSE = new GameSwitchEntry();
				NewGSE.Item = ObjTemp;
				NewGSE.iType = iType;
				NewGSE.iSwitchID = iSID;
				NewGSE.iArg1 = Convert.ToInt32(PlamArray[5]);
				NewGSE.iArg2 = Convert.ToInt32(PlamArray[6]);
				NewGSE.iArg3 = Convert.ToInt32(PlamArray[7]);
				// The first shot comes after 0.5 s plus iArg2 hundredths of a second, so iArg2 =
				// 50 waits 1.0 s. The same delay is used between shots.
				NewGSE.fTime = 0.5f + 0.01f * NewGSE.iArg2;
				m_GameSwitchArray.Add(NewGSE);
			}
			break;
			
		case 11:
			if(m_ItemCannon1 != null)
			{
				TheQ = m_ItemCannon1.transform.localRotation;
				TheQ = Quaternion.AngleAxis(fRet - 90,Vector3.up);
				
				vTempPosition.y = m_ItemCannon1.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemCannon1, vTempPosition, TheQ) as GameObject;
				
				int iSID = Convert.ToInt32(PlamArray[4]);
				
				GameSwitchEntry NewGSE = new GameSwitchEntry();
				NewGSE.Item = ObjTemp;
				NewGSE.iType = iType;
				NewGSE.iSwitchID = iSID;
				NewGSE.iArg1 = Convert.ToInt32(PlamArray[5]);
				NewGSE.iArg2 = Convert.ToInt32(PlamArray[6]);
				NewGSE.iArg3 = Convert.ToInt32(PlamArray[7]);
				NewGSE.fTime = 0.5f + 0.01f * NewGSE.iArg2;
				m_GameSwitchArray.Add(NewGSE);
			}
			break;
			
		case 12:
			if(m_ItemSpringboard != null)
			{
				TheQ = m_ItemSpringboard.transform.localRotation;
				TheQ = Quaternion.AngleAxis(fRet - 90,Vector3.up);
				
				vTempPosition.y = m_ItemSpringboard.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemSpringboard, vTempPosition, TheQ) as GameObject;
			}
			
			break;
		case 13:
			if(m_ItemDiamond != null)
			{
				// Each diamond raises the progress maximum that LoadMapData reset to 0, so the
				// total equals the number of diamonds placed.
				GlobalSetting.g_iGameProgressMax++;
				vTempPosition.y = m_ItemDiamond.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemDiamond, vTempPosition, m_ItemDiamond.transform.localRotation) as GameObject;
			}
			break;
		case 14:
			if(m_ItemBox1 != null)
			{
				vTempPosition.y = m_ItemBox1.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBox1, vTempPosition, m_ItemBox1.transform.localRotation) as GameObject;
			}
			break;
		case 15:
			if(m_ItemBox2 != null)
			{
				vTempPosition.y = m_ItemBox2.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBox2, vTempPosition, m_ItemBox2.transform.localRotation) as GameObject;
			}
			break;
		case 16:
			if(m_ItemBox3 != null)
			{
				vTempPosition.y = m_ItemBox3.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBox3, vTempPosition, m_ItemBox3.transform.localRotation) as GameObject;
			}
			break;
		case 17:
			if(m_ItemBox4 != null)
			{
				vTempPosition.y = m_ItemBox4.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBox4, vTempPosition, m_ItemBox4.transform.localRotation) as GameObject;
			}
			break;
		case 18:
			if(m_ItemBox5 != null)
			{
				vTempPosition.y = m_ItemBox5.transform.localPosition.y;
				ObjTemp = UnityEngine.Object.Instantiate(m_ItemBox5, vTempPosition, m_ItemBox5.transform.localRotation) as GameObject;
			}
			break;
		
		}
		
		// Only when the platform base is set is the object parented under it and recorded for
		// ClsMap. Type values with no case, and missing prefabs, leave ObjTemp null and add
		// nothing.
		if(ObjTemp != null && m_PlatformBaseObj != null)
		{
			ObjTemp.transform.parent = m_PlatformBaseObj.transform ;
			m_GameObjArray.Add(ObjTemp);
		}
	}
	
	/// <summary>
	/// Places at most one wall piece for a cell. When bits 20 to 27 of iIdx are nonzero, bits 16 to
	/// 19 choose one of 14 prefabs; values 0 and 15 place nothing. Otherwise a piece is placed only
	/// when bits 8 to 11 of iWIdx equal 1.
	/// </summary>
	public void SetWall(uint iIdx,uint iWIdx,Vector3 vPosition)
	{
		GameObject ObjTemp = null;
		uint iTemp = 0;
		uint iTemp1 = 0;
		
		// Example: iIdx = 0x003E0000 gives 3 here, so the next step reads bits 16 to 19 as 14 and
		// places m_WallSource07.
		iTemp = ConvertIndex(iIdx,2);
		
		if(iTemp != 0)
		{
			iTemp1 = ConvertIndex(iIdx,1);
			switch(iTemp1)
			{
			case 14:
				if(m_WallSource07 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource07, vPosition, m_WallSource07.transform.localRotation) as GameObject ;
				}
				break;
			case 13:
				if(m_WallSource13 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource13, vPosition, m_WallSource13.transform.localRotation) as GameObject ;
				}
				break;
			case 11:
				if(m_WallSource11 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource11, vPosition, m_WallSource11.transform.localRotation) as GameObject ;
				}
				break;	
			case 7:
				if(m_WallSource14 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource14, vPosition, m_WallSource14.transform.localRotation) as GameObject ;
				}
				break;
			case 3:
				if(m_WallSource10 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource10, vPosition, m_WallSource10.transform.localRotation) as GameObject ;
				}
				break;
			case 5:
				if(m_WallSource12 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource12, vPosition, m_WallSource12.transform.localRotation) as GameObject ;
				}
				break;
			case 10:
				if(m_WallSource03 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource03, vPosition, m_WallSource03.transform.localRotation) as GameObject ;
				}
				break;
			case 12:
				if(m_WallSource05 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource05, vPosition, m_WallSource05.transform.localRotation) as GameObject ;
				}
				break;
			case 1:
				if(m_WallSource08 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource08, vPosition, m_WallSource08.transform.localRotation) as GameObject ;
				}
				break;
			case 2:
				if(m_WallSource02 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource02, vPosition, m_WallSource02.transform.localRotation) as GameObject ;
				}
				break;
			case 4:
				if(m_WallSource04 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource04, vPosition, m_WallSource04.transform.localRotation) as GameObject ;
				}
				break;
			case 8:
				if(m_WallSource01 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource01, vPosition, m_WallSource01.transform.localRotation) as GameObject ;
				}
				break;
			case 9:
				if(m_WallSource09 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource09, vPosition, m_WallSource09.transform.localRotation) as GameObject ;
				}
				break;
			case 6:
				if(m_WallSource06 != null)
				{
					ObjTemp = UnityEngine.Object.Instantiate(m_WallSource06, vPosition, m_WallSource06.transform.localRotation) as GameObject ;
				}
				break;
			}
			
			if(ObjTemp != null && m_WallBaseObj != null)
			{
				ObjTemp.transform.parent = m_WallBaseObj.transform ;
				m_GameObjArray.Add(ObjTemp);
			}
		}
		else
		{
			iTemp = ConvertIndex(iWIdx,0);
			
			if(iTemp == 1 && m_WallSource15 != null)
			{
				// This piece ignores the prefab's rotation and uses the identity rotation.
				ObjTemp = UnityEngine.Object.Instantiate(m_WallSource15, vPosition, Quaternion.identity) as GameObject ;
			}
			
			if(ObjTemp != null && m_WallBaseObj != null)
			{
				ObjTemp.transform.parent = m_WallBaseObj.transform ;
				m_GameObjArray.Add(ObjTemp);
			}
		}
	}
	
	/// <summary>
	/// Runs the whole load in order: it clears the old level, parses the XML, sets the timer,
	/// starts the music and shows the platform. It then lays the walls from the two cell arrays and
	/// finally places the ball. A missing resource returns right after the old level has been
	/// cleared and the counters reset.
	/// </summary>
	public void LoadMapData(string szFileName,string szPath)
	{
		if(szFileName.Length <= 0)
		{
			return ;
		}
		
		ClsMap();
		
		GlobalSetting.g_iGameProgress = 0;
		GlobalSetting.g_iGameProgressMax = 0;
		
		uint iTemp;
		
		m_iMapWide = 0;
		m_iMapHigh = 0;
		
		string szItem;
		string szItem1;
		Vector3 vStartPosition = new Vector3();
		Vector3 vTempPosition = new Vector3();
		
		m_iItem3No = 0;
		m_iItem4No = 0;
		m_iItem5No = 0;
		m_iItem6No = 0;
		m_iItem7No = 0;
		m_iItem8No = 0;
		m_iItem9No = 0;
		m_iItem10No = 0;
		m_iItem11No = 0;
		
		string szTemp1;
		
		string[] MapData1 = null;
		string[] MapData = null;
        TextAsset StrEsourceMemory = LoadResource(szFileName,szPath) as TextAsset;
		if(StrEsourceMemory == null)
		{
			return;
		}
		
        XmlTextReader reader = new XmlTextReader(new StringReader(StrEsourceMemory.text));
        // A null resolver stops the reader from resolving external resources, so the XML text is
        // the only input.
        reader.XmlResolver = null;
     	
        // The switch matches on Name, which end tags also carry. For a Map end tag the Wide and
        // High reads would yield 0, but the "still 0" checks keep the values already read.
        while (reader.Read())
     	{
	            switch (reader.Name)
				{
				case "GameSet":
					// PlayTime is read as a whole number. Arg01 to Arg03 go straight into the
					// global time settings, and Arg04 is split into the floor and music indices.
					GlobalSetting.g_fSetTimeLimit = Convert.ToInt32(reader.GetAttribute("PlayTime"));
					GlobalSetting.g_iGamePlayBakIdx = Convert.ToInt32(reader.GetAttribute("BakIdx"));

					GlobalSetting.g_fTimeAccording1 = Convert.ToInt32(reader.GetAttribute("Arg01"));
					GlobalSetting.g_fTimeAccording2 = Convert.ToInt32(reader.GetAttribute("Arg02"));
					GlobalSetting.g_fTimeAccording3 = Convert.ToInt32(reader.GetAttribute("Arg03"));

					iTemp = Convert.ToUInt32(reader.GetAttribute("Arg04"));
					m_iBakTexIdx = iTemp / 10 + 1;
					m_iBGMid = iTemp % 10 + 1;
					
					break;
				case "MapDataX":
					// MapDataX holds the iIdx values and MapData the iWIdx values that SetWall
					// receives for each cell. Both are read as comma lists in row-major order.
					szTemp1 = reader.ReadString();
					MapData1 = szTemp1.Split(',');
					break;
				case "MapData":
					szTemp1 = reader.ReadString();
					MapData = szTemp1.Split(',');
					break;
				case "Map":
					if(m_iMapWide == 0)
					{
						m_iMapWide = Convert.ToUInt32(reader.GetAttribute("Wide"));
						// This centres the grid on the origin with a spacing of 2: Wide = 20 gives
						// -19, so cells run from -19 to 19.
						vStartPosition.z = -0.5f * m_iMapWide * 2 + 1;
					}
					if(m_iMapHigh == 0)
					{
						m_iMapHigh = Convert.ToUInt32(reader.GetAttribute("High"));
						vStartPosition.x = -0.5f * m_iMapHigh * 2 + 1;
					}
					
					vStartPosition.y = 0;
					break;
				
				case "ObjDB":
					break;
				
				case "Obj":
					if(reader.GetAttribute("ID") != null)
					{
						// Obj elements must come after Map. Otherwise Wide and High are still 0,
						// the start becomes 1 on both axes, and every object is offset.
						vStartPosition.z = -0.5f * m_iMapWide * 2 + 1;
						vStartPosition.x = -0.5f * m_iMapHigh * 2 + 1;
					
						iTemp = Convert.ToUInt32(reader.GetAttribute("ID"));
						// ReadString takes the element's text, which is the comma record that
						// AddObj parses.
						szItem = reader.ReadString();
						AddObj(iTemp,szItem,vStartPosition);							
					}
					break;
				}
        }
		
		// Play mode 1 gets timer type 0 starting at 0. Every other mode gets timer type 1 starting
		// at the time limit read from GameSet.
		if(GlobalSetting.g_iGamePlayMode == 1)
		{
			GlobalSetting.g_iGamePlayTimeType = 0;
			GlobalSetting.g_fGamePlayTime = 0;
		}
		else if(GlobalSetting.g_iGamePlayMode == 2)
		{
			GlobalSetting.g_iGamePlayTimeType = 1;
			GlobalSetting.g_fGamePlayTime = GlobalSetting.g_fSetTimeLimit;
		}
		else
		{
			GlobalSetting.g_iGamePlayTimeType = 1;
			GlobalSetting.g_fGamePlayTime = GlobalSetting.g_fSetTimeLimit;
		}
		
		string szBGMName = "BBBG" + m_iBGMid;
		GlobalSetting.g_SoundManager.MusicPlay(szBGMName);
		
		// The platform is chosen here, after parsing, because it depends on the map size just
		// read.
		SetPlatform();
		
		// Without both wall arrays no walls are placed, and the ball is not moved or started
		// either.
		if(MapData1 == null || MapData == null)
		{
			return;
		}
		
		uint X,Y;
		uint Idx = 0;
		
		for(Y = 0; Y < m_iMapHigh; Y++)
		{
			for(X = 0; X < m_iMapWide ; X++)
			{
				// Row-major index: with Wide = 20, X = 3 and Y = 2 give 43. That cell lies at x =
				// -19 + 4 = -15 and z = -19 + 6 = -13. Both arrays need at least Wide times High
				// items, or the indexing throws.
				Idx = X + Y * m_iMapWide;
				
				vTempPosition.y = vStartPosition.y ;
				vTempPosition.x = vStartPosition.x + 2 * Y ;
				vTempPosition.z = vStartPosition.z + 2 * X ;
				
				szItem = MapData1[Idx];
				szItem1 = MapData[Idx];
				
				// A cell is skipped when either array holds an empty string for it, such as two
				// commas in a row.
				if(szItem.Length > 0 && szItem1.Length > 0)
				{
					SetWall(Convert.ToUInt32(szItem),Convert.ToUInt32(szItem1),vTempPosition);
				}
			}
		}
		
		// The ball starts only after every object and wall exists, at the spawn point that the
		// type 1 record set.
		if(m_GameSoawnPoint != null && GlobalSetting.g_BallControl != null)
		{
			GlobalSetting.g_BallControl.transform.position = m_GameSoawnPoint.position ;
			GlobalSetting.g_BallControl.GameStart();
		}
	}
	
	
	public void UpdateGameSwitch()
	{
		int iTemp;
		bool bIsUpdate = false;
		
		// SetPlatform runs every frame but returns early unless ClsMap or a size change has left
		// the wrong platform active.
		SetPlatform();
		
		// bIsUpdate becomes true if any global switch differs from last frame's copy, and the copy
		// is then refreshed. Only switch recoloring waits on this flag; doors poll the global
		// switches every frame.
		for(iTemp = 0; iTemp < GlobalSetting.g_GameSwitchSize; iTemp++)
		{
			if(m_NowGameSwitch[iTemp] != GlobalSetting.g_GameSwitch[iTemp] )
			{
				bIsUpdate = true;
			}
			m_NowGameSwitch[iTemp] = GlobalSetting.g_GameSwitch[iTemp];
		}
		
		GameSwitchEntry [] GSeArray = m_GameSwitchArray.ToArray();
		
		for(iTemp = 0; iTemp < GSeArray.Length; iTemp++)
		{
			switch(GSeArray[iTemp].iType)
			{
			case 6:///SwitchControl
				if(GSeArray[iTemp].iSwitchID > 0 && GSeArray[iTemp].iSwitchID <= GlobalSetting.g_GameSwitchSize)
				{
					if(bIsUpdate)
					{
						// Switch IDs are 1-based, so ID 1 reads slot 0. A switch whose slot is
						// true turns its "Switch1" child red, and a false slot turns it white.
						bool bTempPage = m_NowGameSwitch[GSeArray[iTemp].iSwitchID - 1];
						if(GSeArray[iTemp].TempTransform == null)
						{
							GSeArray[iTemp].TempTransform = GSeArray[iTemp].Item.transform.Find("Switch1") ;
						}
						
						if(bTempPage)
						{
							if(GSeArray[iTemp].TempTransform != null)
							{
								GSeArray[iTemp].TempTransform.renderer.material.color = Color.red ;
							}
						}
						else
						{
							if(GSeArray[iTemp].TempTransform != null )
							{
								GSeArray[iTemp].TempTransform.renderer.material.color = Color.white ;
							}
						}
					}
				}
				break;
			case 7:///DoorControl
				// Doors use only switch IDs 1 to g_GameSwitchSize, so a door with ID 0 never
				// moves.
				if(GSeArray[iTemp].iSwitchID > 0 && GSeArray[iTemp].iSwitchID <= GlobalSetting.g_GameSwitchSize)
				{
					float fOpenValue = 0;
					float fCloseValue = 0.65f;
					int iTemp1 = 0;
					// The target state is 1 when the switch slot equals the door's iArg1 treated
					// as a bool. A change of target plays the door sound and starts a new
					// transition by setting iStatus1 to 1.
					if(GlobalSetting.g_GameSwitch[GSeArray[iTemp].iSwitchID - 1] == (GSeArray[iTemp].iArg1 != 0))
					{
						iTemp1 = 1;
					}
					if(iTemp1 != GSeArray[iTemp].iStatus2)
					{
						GlobalSetting.g_SoundManager.SoundPlay("IronDoor");
						GSeArray[iTemp].iStatus2 = iTemp1;
						GSeArray[iTemp].iStatus1 = 1;
						GSeArray[iTemp].fTime = 0;
					}
					
					if(GSeArray[iTemp].TempTransform == null)
					{
						GSeArray[iTemp].TempTransform = GSeArray[iTemp].Item.transform.Find("IronGate0") ;
					}
					
					// During a transition the gate moves and scales at 1 unit per second toward
					// its target, and each value is clamped at its limit. Going from x 0 to 0.65
					// takes 0.65 s, and width 1 to 0.0001 takes about 1 s. iStatus1 returns to 0
					// only when both have arrived.
					if(GSeArray[iTemp].iStatus1 == 1)
					{
						m_vTempPosition = GSeArray[iTemp].TempTransform.localPosition;
						m_vTempScale = GSeArray[iTemp].TempTransform.localScale;

						if(GSeArray[iTemp].iStatus2 == 1)
						{							
							if(m_vTempPosition.x < fCloseValue)
							{
								m_vTempPosition.x += Time.deltaTime * 1;
							}
							
							if(m_vTempPosition.x > fCloseValue)
							{
								m_vTempPosition.x = fCloseValue;
							}
							
							if(m_vTempScale.x > 0.0001f)
							{
								m_vTempScale.x -= Time.deltaTime * 1;
							}
							
							if(m_vTempScale.x < 0.0001f)
							{
								m_vTempScale.x = 0.0001f;
							}
							
							// The exact float compares can succeed because the lines above assign
							// the limit values directly once they are passed.
							if(m_vTempScale.x == 0.0001f && m_vTempPosition.x == fCloseValue)
							{
								GSeArray[iTemp].iStatus1 = 0;
							}
						}
						else
						{
							if(m_vTempPosition.x > fOpenValue)
							{
								m_vTempPosition.x -= Time.deltaTime * 1;
							}
							
							if(m_vTempPosition.x < fOpenValue)
							{
								m_vTempPosition.x = fOpenValue;
							}
							
							if(m_vTempScale.x < 1.0f)
							{
								m_vTempScale.x += Time.deltaTime * 1;
							}
							
							if(m_vTempScale.x > 1.0f)
							{
								m_vTempScale.x = 1.0f ;
							}
							
							if(m_vTempScale.x == 1.0f && m_vTempPosition.x == fOpenValue)
							{
								GSeArray[iTemp].iStatus1 = 0;
							}
						}
						
						// The transform is written only when a value changed, so a gate that has
						// stopped costs no writes.
						if(GSeArray[iTemp].TempTransform.localPosition != m_vTempPosition)
						{
							GSeArray[iTemp].TempTransform.localPosition = m_vTempPosition;
						}
						
						if(GSeArray[iTemp].TempTransform.localScale != m_vTempScale)
						{
							GSeArray[iTemp].TempTransform.localScale = m_vTempScale;
						}
					}
				}
				break;
			case 8:///TurnstileControl
				// Turnstiles and cannons accept switch ID 0 and stop completely while the global
				// power failure flag is set.
				if(GSeArray[iTemp].iSwitchID >= 0 && GSeArray[iTemp].iSwitchID <= GlobalSetting.g_GameSwitchSize && !GlobalSetting.g_bIsPowerFailure)
				{	
					int iTemp1 = 0;
					
					if(GSeArray[iTemp].iSwitchID == 0 && GSeArray[iTemp].iArg1 == 0)
					{
						iTemp1 = 1;
					}
					else if(GSeArray[iTemp].iSwitchID > 0 && GlobalSetting.g_GameSwitch[GSeArray[iTemp].iSwitchID - 1] == (GSeArray[iTemp].iArg1 != 0))
					{
						iTemp1 = 1;
					}
					
					m_vTempPosition = GSeArray[iTemp].Item.transform.localEulerAngles;
					// With switch ID 0 a turnstile turns whatever iArg1 holds, because this test
					// admits ID 0 on its own. fTime becomes the absolute y angle, so at iArg2 = 90
					// it gains 90 degrees per second.
					if(iTemp1 == 1 || GSeArray[iTemp].iSwitchID == 0)
					{
						GSeArray[iTemp].fTime += Time.deltaTime * GSeArray[iTemp].iArg2;
						m_vTempPosition.y = GSeArray[iTemp].fTime;
						GSeArray[iTemp].Item.transform.localEulerAngles = m_vTempPosition;
					}
				}
				break;
				
			case 10:///CannonControl/CannonControl1
			case 11:
				if(GSeArray[iTemp].iSwitchID >= 0 && GSeArray[iTemp].iSwitchID <= GlobalSetting.g_GameSwitchSize && !GlobalSetting.g_bIsPowerFailure)
				{	
					int iTemp1 = 0;
					
					// A cannon with switch ID 0 fires only when its first argument is 0.
					if(GSeArray[iTemp].iSwitchID == 0 && GSeArray[iTemp].iArg1 == 0)
					{
						iTemp1 = 1;
					}
					else if(GSeArray[iTemp].iSwitchID > 0 && GlobalSetting.g_GameSwitch[GSeArray[iTemp].iSwitchID - 1] == (GSeArray[iTemp].iArg1 != 0))
					{
						iTemp1 = 1;
					}
					
					if(iTemp1 == 1)
					{
						// The countdown runs only while the cannon is enabled, so a disabled
						// cannon keeps its remaining delay.
						GSeArray[iTemp].fTime -= Time.deltaTime;
						if(GSeArray[iTemp].fTime <= 0)
						{
							if(GSeArray[iTemp].TempTransform == null)
							{
								GSeArray[iTemp].TempTransform = GSeArray[iTemp].Item.transform.Find("FirePoint") ;
							}
							
							// The shot direction is the unit vector from the cannon to its
							// "FirePoint" child with its height part zeroed. The rotation is the
							// cannon's world rotation tipped by -90 degrees about x.
							m_vTempPosition = GSeArray[iTemp].TempTransform.position - GSeArray[iTemp].Item.transform.position;
							m_vTempPosition.Normalize();
							m_vTempPosition.y = 0;
							
							Quaternion Q2 = GSeArray[iTemp].Item.transform.localRotation;
							Vector3 V2 = GSeArray[iTemp].Item.transform.eulerAngles;
							V2.x += -90;
							Q2.eulerAngles = V2;
							
							// iType - 10 sends 0 for type 10 cannons and 1 for type 11 cannons,
							// and iArg3 is passed through unchanged.
							GlobalSetting.g_BulletManager.Fire(GSeArray[iTemp].TempTransform.position, 
								Q2, m_vTempPosition , GSeArray[iTemp].iType - 10, 1 * GSeArray[iTemp].iArg3,10);

							// After each shot the delay is reset to the same value AddObj set, so
							// a cannon with iArg2 = 50 fires every 1.0 s while enabled.
							GSeArray[iTemp].fTime = 0.5f + 0.01f * GSeArray[iTemp].iArg2;
						}
					}
				}
				break;
			}
		}
	}
}
