using UnityEngine;

/// <summary>
/// Builds what the game's scene would hold: the object tree, blank placeholder prefabs, then the
/// scripts, PlatformManager first.
/// </summary>
public static class GameScene
{
    static GameObject Node(string szName, Transform parent, Vector3 vPosition)
    {
        GameObject go = new GameObject(szName);
        go.transform.parent = parent;
        go.transform.localPosition = vPosition;
        go.active = parent == null || parent.gameObject.active;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 vCenter, Vector3 vSize, bool bTrigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = vCenter;
        box.size = vSize;
        box.isTrigger = bTrigger;
        return box;
    }

    /// <summary>
    /// An inactive object with a renderer, as a prefab the scripts copy.
    /// </summary>
    static GameObject Prefab(string szName, float fHeight)
    {
        GameObject go = Node(szName, null, new Vector3(0, fHeight, 0));
        go.AddComponent<Renderer>();
        go.active = false;
        return go;
    }

    static GameObject Trigger(string szName, float fHeight)
    {
        GameObject go = Prefab(szName, fHeight);
        Box(go, Vector3.zero, new Vector3(2, 2, 2), true);
        return go;
    }

    static GameObject Cannon(string szName)
    {
        GameObject go = Prefab(szName, 0.75f);
        Box(Node("Cannon_bondingibox", go.transform, Vector3.zero), Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), false);
        Node("FirePoint", go.transform, new Vector3(0, 0, 1.5f));
        return go;
    }

    static void Bullet(string szName, float fRadius, bool bGravity)
    {
        GameObject go = Prefab(szName, 0);
        go.AddComponent<Rigidbody>().useGravity = bGravity;
        go.AddComponent<SphereCollider>().radius = fRadius;
        Resources.Register("Model/Item/" + szName, go);
    }

    static GameObject Platform(string szName, Transform parent)
    {
        GameObject go = Node(szName, parent, Vector3.zero);
        go.AddComponent<Renderer>();
        Box(go, new Vector3(0, -1, 0), new Vector3(40, 2, 40), false);
        for (int i = 1; i <= 4; i++)
        {
            GameObject siren = Node("ItemSiren" + i, go.transform, new Vector3(i <= 2 ? -19 : 19, 0, i % 2 == 1 ? -19 : 19));
            Node("Siren_light", siren.transform, Vector3.up).AddComponent<Animation>();
        }
        return go;
    }

    public static void Build()
    {
        GameObject root = new GameObject("GameRoot");
        Transform r = root.transform;

        GameObject cameras = Node("Camera", r, Vector3.zero);
        GameObject mainCamera = Node("Main Camera", cameras.transform, new Vector3(0, 0, -20));
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        GameObject localCamera = Node("GPLocalCamera", cameras.transform, new Vector3(0, 20, -20));
        localCamera.tag = "MainCamera";
        localCamera.AddComponent<Camera>();
        GameObject sound = Node("SoundManager", r, Vector3.zero);

        Transform global = Node("Global", r, Vector3.zero).transform;
        Node("GameLogo", global, Vector3.zero);
        Transform celestial = Node("CelestialBody", global, Vector3.zero).transform;
        Node("SkySphere1", celestial, Vector3.zero);
        Node("SkySphere2", celestial, Vector3.zero);

        GameObject mainMenu = Node("Scene-MainMenu", r, Vector3.zero);
        GameObject gameType = Node("Scene-SelectionGameType", r, Vector3.zero);
        GameObject gameMode = Node("Scene-SelectionGameMode", r, Vector3.zero);
        GameObject loading = Node("Scene-Loading", r, Vector3.zero);
        GameObject option = Node("Scene-Option", r, Vector3.zero);
        GameObject level = Node("Scene-SelectionLevel", r, Vector3.zero);
        for (int i = 0; i < 10; i++)
        {
            GameObject button = Node("LevelButton" + (i + 1), level.transform, new Vector3(-8 + 4 * (i % 5), i < 5 ? 3 : -3, 0));
            Box(button, Vector3.zero, new Vector3(3, 3, 1), false);
            Node("SGLU_LevelButton", button.transform, Vector3.zero).AddComponent<Renderer>();
            for (int j = 1; j <= 3; j++)
            {
                Node("StateIcon" + j, button.transform, new Vector3(-1.5f + j * 0.75f, -1.2f, -0.5f)).AddComponent<Renderer>();
            }
        }

        GameObject theGame = Node("Scene-TheGame", r, Vector3.zero);
        GameObject ball = Node("BallObj", theGame.transform, new Vector3(0, 5, 0));
        ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>().radius = 2;
        ball.AddComponent<Renderer>();
        Node("BallLight", theGame.transform, Vector3.zero).AddComponent<Light>();
        Transform lights = Node("Light", Node("CelestialBody", theGame.transform, Vector3.zero).transform, Vector3.zero).transform;
        Node("light_main", lights, Vector3.zero).AddComponent<Light>();
        Node("light_supportA", lights, Vector3.zero).AddComponent<Light>();
        Node("light_supportB", lights, Vector3.zero).AddComponent<Light>();
        Transform platformBase = Node("PlatformBase", theGame.transform, Vector3.zero).transform;
        Node("Bullet", platformBase, Vector3.zero);
        GameObject spawn = Node("GameSoawnPoint", platformBase, new Vector3(0, 5, 0));
        GameObject wall = Node("Wall", platformBase, Vector3.zero);
        GameObject platform1 = Platform("Platform1", platformBase);
        GameObject platform2 = Platform("Platform2", platformBase);

        Bullet("ItemBullet", 0.25f, false);
        Bullet("ItemBullet1", 0.25f, false);
        Bullet("ItemFlameBall", 0.5f, true);

        root.AddComponent<PlatformManager>();
        root.AddComponent<GlobalSetting>();
        sound.AddComponent<SoundManager>();
        MapManager map = root.AddComponent<MapManager>();
        map.m_TheGameObj = theGame.transform;
        map.m_PlatformBaseObj = platformBase;
        map.m_WallBaseObj = wall.transform;
        map.m_PlatformObj1 = platform1.transform;
        map.m_PlatformObj2 = platform2.transform;
        map.m_GameSoawnPoint = spawn.transform;
        GameObject[] aWalls = new GameObject[15];
        for (int i = 0; i < 15; i++)
        {
            aWalls[i] = Prefab("Wall" + (i + 1).ToString("00"), 0);
            aWalls[i].tag = "Wall";
            Box(aWalls[i], new Vector3(0, 1, 0), new Vector3(2, 2, 2), false);
        }
        map.m_WallSource01 = aWalls[0];
        map.m_WallSource02 = aWalls[1];
        map.m_WallSource03 = aWalls[2];
        map.m_WallSource04 = aWalls[3];
        map.m_WallSource05 = aWalls[4];
        map.m_WallSource06 = aWalls[5];
        map.m_WallSource07 = aWalls[6];
        map.m_WallSource08 = aWalls[7];
        map.m_WallSource09 = aWalls[8];
        map.m_WallSource10 = aWalls[9];
        map.m_WallSource11 = aWalls[10];
        map.m_WallSource12 = aWalls[11];
        map.m_WallSource13 = aWalls[12];
        map.m_WallSource14 = aWalls[13];
        map.m_WallSource15 = aWalls[14];
        map.m_StartingPoint = Prefab("StartingPoint", 0);
        map.m_GoalPoint = Trigger("GoalPoint", 0.6f);
        map.m_ItemSpringSource = Trigger("ItemSpring", 0.5f);
        map.m_ItemBlackHoleSource = Trigger("ItemBlackHole", 0.5f);
        map.m_ItemResiliencyBoardSource = Trigger("ItemResiliencyBoard", 0);
        map.m_ItemSwitchSource = Trigger("ItemSwitch", 0.5f);
        Node("Switch1", map.m_ItemSwitchSource.transform, Vector3.zero).AddComponent<Renderer>();
        map.m_ItemDoorSource = Prefab("ItemDoor", 0);
        Box(Node("IronGate0", map.m_ItemDoorSource.transform, Vector3.zero), new Vector3(0, 1, 0), new Vector3(6, 2, 0.4f), false);
        map.m_ItemTurnstile = Prefab("ItemTurnstile", 0);
        Box(map.m_ItemTurnstile, new Vector3(0, 1, 0), new Vector3(3, 2, 0.4f), false);
        map.m_ItemPinballSource = Prefab("ItemPinball", 0);
        Box(map.m_ItemPinballSource, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 1.5f), false);
        map.m_ItemCannon = Cannon("Cannon");
        map.m_ItemCannon1 = Cannon("Cannon1");
        map.m_ItemSpringboard = Trigger("Springboard", 0.5f);
        map.m_ItemDiamond = Trigger("ItemDiamond", 0.8f);
        map.m_ItemBox1 = Trigger("ItemBox1", 0.8f);
        map.m_ItemBox2 = Trigger("ItemBox2", 0.8f);
        map.m_ItemBox3 = Trigger("ItemBox3", 0.8f);
        map.m_ItemBox4 = Trigger("ItemBox4", 0.8f);
        map.m_ItemBox5 = Trigger("ItemBox5", 0.8f);
        root.AddComponent<BulletManager>();
        root.AddComponent<MainProcess>();

        localCamera.AddComponent<GameCameraProcess>();
        mainMenu.AddComponent<MainMenuWorkflow>();
        gameType.AddComponent<SelectionGameTypeWorkflow>();
        gameMode.AddComponent<SelectionGameModeWorkflow>();
        loading.AddComponent<LoadingWorkflow>();
        option.AddComponent<OptionWorkflow>();
        level.AddComponent<SelectionLevelWorkflow>();
        theGame.AddComponent<TheGameWorkflow>();
        ball.AddComponent<BallControl>();
        ball.AddComponent<BallSoundController>();
        wall.AddComponent<CombineChildren>();
    }
}
