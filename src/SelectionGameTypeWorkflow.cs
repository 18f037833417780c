/*
 * Runs a Unity immediate-mode GUI menu where the player picks play type 1 or 2, or picks 3 to go
 * back, with the choice kept in GlobalSetting.g_iGamePlayType. Start resets the choice to 1 and
 * loads the two marker textures. Each OnGUI call scales the GUI to the native resolution and
 * reloads the language-specific button images when the language has changed. It then draws three
 * stacked buttons, with two markers that wobble either side of the current row. Up and down keys
 * move the choice, LateUpdate clamps it to 1..3 and plays a sound when it changes, and OnKeySelect
 * turns it into the next workflow index.
 */
using UnityEngine;

public class SelectionGameTypeWorkflow : WorkflowBase 
{
	static Texture2D m_SGTU_Balance_Texture;
	static Texture2D m_SGTU_Gem_Texture;
	static Texture2D m_CU_Back_Texture;
	static Texture2D m_TargetP1Texture;
	static Texture2D m_TargetP2Texture;
	float m_fLastTime;
	float m_fTargetTime;
	int m_iLastMenuIndex;
	public static bool m_bIsSelection;

	public GUIStyle m_mystyle = new GUIStyle();

	/// <summary>
	/// Holds the language whose textures are loaded, so ChangeLanguage can return early and reload
	/// only when GlobalSetting.g_szLanguage differs.
	/// </summary>
	static string m_szShowLanguage = null;
	public override void ChangeLanguage()
	{
		if(m_szShowLanguage==GlobalSetting.g_szLanguage)
		{
			return ;
		}
		m_szShowLanguage = GlobalSetting.g_szLanguage;
		string strFinalImage = null;
		string strFinalPath = "UI/SelectionGameType";

		strFinalImage = "SGTU_Balance" + GlobalSetting.g_szLanguage;
		m_SGTU_Balance_Texture = LoadResource(strFinalImage, strFinalPath) as Texture2D;
		strFinalImage = "SGTU_GEM" + GlobalSetting.g_szLanguage;
		m_SGTU_Gem_Texture = LoadResource(strFinalImage, strFinalPath) as Texture2D;
		strFinalImage = "CU_Back" + GlobalSetting.g_szLanguage;
		strFinalPath = "UI/Commons";
		m_CU_Back_Texture = LoadResource(strFinalImage, strFinalPath) as Texture2D;
	}

	public override void StartWorkflow()
	{
		m_PlatformControl.SendCommand("Scene:Menu");
	}

	public  void Start()
	{
		m_PlatformControl = PlatformManager.m_PlatformControl;

		// Makes the next ChangeLanguage call reload the textures unless the language string is
		// itself "~".
		m_szShowLanguage = "~";
		
		if(m_TargetP1Texture==null)
		{
			m_TargetP1Texture = LoadResource("CU_P1", "UI/Commons") as Texture2D;
		}

		if(m_TargetP2Texture==null)
		{
			m_TargetP2Texture = LoadResource("CU_P2", "UI/Commons") as Texture2D;
		}

		m_fTargetTime = 0;
		m_fLastTime = Time.realtimeSinceStartup;

		// Setting the choice and m_iLastMenuIndex to the same value means the first LateUpdate
		// sees no change and plays no sound.
		GlobalSetting.g_iGamePlayType = 1;
		m_iLastMenuIndex = GlobalSetting.g_iGamePlayType;
		
		GlobalSetting.g_SelectionGameTypeWorkflow = this;
	}

	public  void OnGUI()
	{
		float fNow = Time.realtimeSinceStartup;
		// Advances 10 units per real second, so the marker wobble does not depend on frame rate.
		// Mathf.Cos takes radians, so one swing lasts about 0.63 s.
		m_fTargetTime += (fNow - m_fLastTime) * 10.0f;
		if(m_fTargetTime < -360.0f)
		{
			m_fTargetTime += 360.0f;
		}
		if(m_fTargetTime > 360.0f)
		{
			m_fTargetTime -= 360.0f;
		}
				
		Rect rect = new Rect();

		rect.width = 512.0f;
		rect.height = 64.0f;
		int x = (int)((GlobalSetting.g_fNativeHorizontalResolution - rect.width)/2.0f);
		rect.x = x;
		rect.y = 410;

		// Maps native-resolution coordinates to the screen. For example, a native width of 1280 on
		// a 1920-pixel screen gives an x scale of 1.5.
		GlobalSetting.g_GUIMatrix = Matrix4x4.TRS(new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity, 
		new Vector3(Screen.width / GlobalSetting.g_fNativeHorizontalResolution, Screen.height / GlobalSetting.g_fNativeVerticalResolution, 1.0f));
		if (GUI.matrix != GlobalSetting.g_GUIMatrix) 
		{
			GUI.matrix = GlobalSetting.g_GUIMatrix;
		}
		ChangeLanguage();
		if(m_SGTU_Balance_Texture!=null)
		{
			// Each button is 512 wide and centred. Because rect.y accumulates, the rows fall at
			// 460, 550 and 640, but if the Balance texture is missing the Gem button lands at
			// 410+90=500.
			rect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f;
			rect.y =  460;

			if(GUI.Button(rect, m_SGTU_Balance_Texture, m_mystyle))
			{
				GlobalSetting.g_iGamePlayType = 1;
				OnKeySelect();
			}
		}

		if(m_SGTU_Gem_Texture!=null)
		{
			rect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f;
			rect.y +=  90;

			if(GUI.Button(rect, m_SGTU_Gem_Texture, m_mystyle))
			{
				GlobalSetting.g_iGamePlayType = 2;
				Debug.Log("GlobalSetting.g_iGamePlayType:"+ GlobalSetting.g_iGamePlayType);
				OnKeySelect();
			}
		}
		
		if(m_CU_Back_Texture!=null)
		{
			rect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f;
			rect.y += 90;

			if(GUI.Button(rect, m_CU_Back_Texture, m_mystyle)){
				GlobalSetting.g_iGamePlayType = 3;
				OnKeySelect();
			}
		}

		int x_one_two = (int)((GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f);
		int y_one_two = 0;
		// Sets each marker's horizontal distance from centre and its y for the chosen row. The
		// default case keeps y at 0.
		switch (GlobalSetting.g_iGamePlayType){  
		    case 1:  
				x_one_two = 250;
				y_one_two = 460;
		        break;
		    case 2:
				x_one_two = 250;
				y_one_two = 550;
		        break;	
			case 3:  
				x_one_two = 180;
				y_one_two = 640;
		        break;
		    default:  
		        break;  
		} 

		// Adds a swing of up to ±10 pixels, truncated to an int.
		x_one_two += (int)(Mathf.Cos(m_fTargetTime) * 10.0);

		if(m_TargetP1Texture!=null)
		{
			// P1 is shifted left by x_one_two and P2 right by the same amount, which keeps the
			// pair symmetric about the centre.
			rect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f - x_one_two;
			rect.y = y_one_two;
			rect.width = 512;
			rect.height = 64;
			
			GUI.DrawTexture(rect, m_TargetP1Texture, ScaleMode.ScaleToFit);
		}

		if(m_TargetP2Texture!=null)
		{
			rect.x = (GlobalSetting.g_fNativeHorizontalResolution - 512.0f)/2.0f + x_one_two;
			rect.y = y_one_two;
			rect.width = 512;
			rect.height = 64;
			
			GUI.DrawTexture(rect, m_TargetP2Texture, ScaleMode.ScaleToFit);
		}

		// Saves this frame's time so the next call measures only the time since now.
		m_fLastTime = fNow;
	}

	public  void LateUpdate()
	{
		// Clamping here also covers changes made through button clicks or other code. It runs
		// before the change check, so an out-of-range value never triggers the sound by itself.
		if(GlobalSetting.g_iGamePlayType < 1)
		{
			GlobalSetting.g_iGamePlayType = 1;
		}
		if(GlobalSetting.g_iGamePlayType > 3)
		{
			GlobalSetting.g_iGamePlayType = 3;
		}

		if(m_iLastMenuIndex != GlobalSetting.g_iGamePlayType)
		{
			if(m_iLastMenuIndex >= 0)
			{
				GlobalSetting.g_SoundManager.SoundPlay("bumper");
			}
			m_iLastMenuIndex = GlobalSetting.g_iGamePlayType;
		}

		// While this static flag stays true, OnKeySelect runs again on every LateUpdate.
		if(m_bIsSelection){
			OnKeySelect();
		}
	}
			
	public override void OnKeyAUp()
	{
		// Moving up from 1 stays at 1, because of the clamp below.
		GlobalSetting.g_iGamePlayType--;

		if(GlobalSetting.g_iGamePlayType < 1)
		{
			GlobalSetting.g_iGamePlayType = 1;
		}
		
		if(GlobalSetting.g_iGamePlayType > 3)
		{
			GlobalSetting.g_iGamePlayType = 3;
		}
	}

	public override void OnKeyADown()
	{
		// Moving down from 3 stays at 3.
		GlobalSetting.g_iGamePlayType++;
		if(GlobalSetting.g_iGamePlayType < 1)
		{
			GlobalSetting.g_iGamePlayType = 1;
		}

		if(GlobalSetting.g_iGamePlayType > 3)
		{
			GlobalSetting.g_iGamePlayType = 3;
		}
	}

	public override void OnKeyALeft()
	{ 
	}

	public override void OnKeyARight()
	{
	}

	public override void OnKeyEsc()
	{
	}

	public override void OnKeySelect()
	{
		GlobalSetting.g_SoundManager.SoundPlay("checkpoint");
		// Choices 1 and 2 lead to workflow index 2. Anything else, such as 3 for Back, returns to
		// index 0.
		if(GlobalSetting.g_iGamePlayType <= 2 && GlobalSetting.g_iGamePlayType >= 1){
			GlobalSetting.g_iWorkflowIndex = 2;//next
		}else {
			GlobalSetting.g_iWorkflowIndex = 0;//back
		}
	}
	
}
