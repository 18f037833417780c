// Stand-in for the Unity engine (Unity 3 API): time, input, screen, the immediate-mode GUI (kept
// as a record of what each frame drew), resources, prefs, audio without a sound device, cameras,
// lights and the Android bridge of a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A simulated clock: every frame is 1/60 s, so runs repeat.
    /// </summary>
    public static class Time
    {
        const float FRAME_TIME = 1f / 60f;
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
        public static float realtimeSinceStartup;

        internal static void Advance()
        {
            // Adds one simulated frame rather than wall-clock time, unlike Unity's
            // realtimeSinceStartup, so it moves 1/60 s per frame however fast the loop runs.
            realtimeSinceStartup += FRAME_TIME;
            deltaTime = FRAME_TIME * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = 0;
            time = 0;
            realtimeSinceStartup = 0;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Alpha5 = 53,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
    }

    /// <summary>
    /// A key pressed or a click given before a frame is seen in that frame; the mouse button comes
    /// up in the frame after its click.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> g_aKeysDown = new HashSet<KeyCode>();
        static bool g_bMouseDown;
        static bool g_bMouseUp;
        public static Vector3 acceleration = new Vector3(0, 0, -1);
        public static Vector3 mousePosition;

        public static void PressKey(KeyCode key)
        {
            g_aKeysDown.Add(key);
        }

        /// <summary>
        /// A click at screen pixel (x, y), origin bottom-left as mousePosition.
        /// </summary>
        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            g_bMouseDown = true;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return g_aKeysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is simulated, so other buttons always give false here, unlike Unity,
            // which reports them as well.
            return button == 0 && g_bMouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && g_bMouseUp;
        }

        internal static void EndFrame()
        {
            g_aKeysDown.Clear();
            g_bMouseUp = g_bMouseDown;
            g_bMouseDown = false;
        }

        internal static void Reset()
        {
            g_aKeysDown.Clear();
            g_bMouseDown = false;
            g_bMouseUp = false;
            acceleration = new Vector3(0, 0, -1);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width;
        public static int height;
        public static Resolution currentResolution;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1366;
            height = 768;
            currentResolution.width = width;
            currentResolution.height = height;
        }

        static Screen()
        {
            Reset();
        }
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleToFit = 2,
    }

    public class GUIStyle
    {
    }

    /// <summary>
    /// One texture or button that a frame drew, its rect in screen pixels.
    /// </summary>
    public class GUIRecord
    {
        public string m_szKind;
        public string m_szTexture;
        public Rect m_Rect;
    }

    /// <summary>
    /// Draws nothing: it records what the frame drew, and a button is pressed when the frame's
    /// mouse-up point falls in it.
    /// </summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Identity();
        public static List<GUIRecord> g_aDrawn = new List<GUIRecord>();

        static Matrix4x4 Identity()
        {
            return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        }

        static Rect Record(string szKind, Rect r, Texture t)
        {
            GUIRecord rec = new GUIRecord();
            rec.m_szKind = szKind;
            rec.m_szTexture = t.name;
            // Only the translation and scale of GUI.matrix are applied and any rotation in it is
            // ignored, unlike Unity, which draws through the full matrix.
            rec.m_Rect = new Rect(r.x * matrix.m_vScale.x + matrix.m_vPosition.x, r.y * matrix.m_vScale.y + matrix.m_vPosition.y,
                r.width * matrix.m_vScale.x, r.height * matrix.m_vScale.y);
            g_aDrawn.Add(rec);
            return rec.m_Rect;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("texture", position, image);
        }

        /// <summary>
        /// The scale mode and the other extra arguments are ignored and the whole rect is recorded,
        /// unlike Unity, where ScaleToFit draws the image inside the rect at its own aspect ratio.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Record("texture", position, image);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Record("texture", position, image);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            Record("texture", position, image);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Rect r = Record("button", position, image);
            float fX = Input.mousePosition.x;
            float fY = Screen.height - Input.mousePosition.y;
            return Input.GetMouseButtonUp(0) && fX >= r.x && fX < r.x + r.width && fY >= r.y && fY < r.y + r.height;
        }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            // Always returns the value it is given, so the bar never moves, unlike Unity, where
            // dragging it changes the value.
            return value;
        }

        internal static void Reset()
        {
            color = Color.white;
            matrix = Identity();
            g_aDrawn.Clear();
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Color[] m_aPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_aPixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            m_aPixels[x + y * width] = color;
        }

        public void Apply()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Reads what the scripts load from Resources/ beside the program, or what the start
    /// registered under that path (its prefabs).
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> g_aRegistered = new Dictionary<string, Object>();
        static Dictionary<string, Object> g_aLoaded = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            g_aRegistered[path] = asset;
        }

        public static Object Load(string path)
        {
            Object asset;
            if (g_aRegistered.TryGetValue(path, out asset) || g_aLoaded.TryGetValue(path, out asset))
            {
                return asset;
            }
            string szBase = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string szName = Path.GetFileName(path);
            if (File.Exists(szBase + ".png"))
            {
                byte[] aData = File.ReadAllBytes(szBase + ".png");
                // Only the image's width and height are read, from the PNG header, and its pixels
                // are not decoded, unlike Unity, which loads the picture itself.
                Texture2D tex = new Texture2D(BigEndian(aData, 16), BigEndian(aData, 20));
                asset = tex;
            }
            else if (File.Exists(szBase + ".wav"))
            {
                AudioClip clip = new AudioClip();
                clip.length = WavLength(File.ReadAllBytes(szBase + ".wav"));
                asset = clip;
            }
            else if (File.Exists(szBase + ".xml") || File.Exists(szBase + ".txt"))
            {
                TextAsset text = new TextAsset();
                text.text = File.ReadAllText(File.Exists(szBase + ".xml") ? szBase + ".xml" : szBase + ".txt");
                asset = text;
            }
            else if (File.Exists(szBase + ".mat"))
            {
                // The file is not read, so the material keeps its default white color, unlike
                // Unity, which loads the material's settings.
                asset = new Material();
            }
            else
            {
                return null;
            }
            asset.name = szName;
            g_aLoaded[path] = asset;
            return asset;
        }

        static int BigEndian(byte[] aData, int i)
        {
            return (aData[i] << 24) | (aData[i + 1] << 16) | (aData[i + 2] << 8) | aData[i + 3];
        }

        static float WavLength(byte[] aData)
        {
            int iByteRate = 0;
            for (int i = 12; i + 8 <= aData.Length; )
            {
                string szChunk = Encoding.ASCII.GetString(aData, i, 4);
                int iSize = BitConverter.ToInt32(aData, i + 4);
                if (szChunk == "fmt ")
                {
                    iByteRate = BitConverter.ToInt32(aData, i + 16);
                }
                else if (szChunk == "data" && iByteRate > 0)
                {
                    return (float)iSize / iByteRate;
                }
                i += 8 + iSize + (iSize & 1);
            }
            return 0;
        }
    }

    /// <summary>
    /// Kept in memory and in PlayerPrefs.txt in the working directory, written on each Set.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FILE_NAME = "PlayerPrefs.txt";
        static Dictionary<string, object> g_aPrefs;

        static Dictionary<string, object> Prefs()
        {
            if (g_aPrefs == null)
            {
                g_aPrefs = new Dictionary<string, object>();
                if (File.Exists(FILE_NAME))
                {
                    foreach (string szLine in File.ReadAllLines(FILE_NAME))
                    {
                        string[] aPart = szLine.Split('\t');
                        if (aPart.Length == 3)
                        {
                            g_aPrefs[aPart[0]] = aPart[1] == "i" ? (object)int.Parse(aPart[2], CultureInfo.InvariantCulture)
                                : float.Parse(aPart[2], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            return g_aPrefs;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object o;
            return Prefs().TryGetValue(key, out o) && o is int ? (int)o : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object o;
            return Prefs().TryGetValue(key, out o) && o is float ? (float)o : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs()[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Prefs()[key] = value;
            Save();
        }

        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in g_aPrefs)
            {
                sb.Append(kv.Key).Append('\t').Append(kv.Value is int ? "i" : "f").Append('\t')
                    .Append(string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value)).Append('\n');
            }
            File.WriteAllText(FILE_NAME, sb.ToString());
        }

        internal static void Reset()
        {
            g_aPrefs = null;
            File.Delete(FILE_NAME);
        }
    }

    /// <summary>
    /// No sound device: a source is playing until its clip's length has passed in game time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float panLevel = 1;
        bool m_bPlaying;
        float m_fEndTime;
        float m_fOneShotEndTime;

        public bool isPlaying
        {
            // The end follows Time.time, so it depends on timeScale and a clip never ends while
            // timeScale is 0, unlike Unity, where sound plays on in real time whatever timeScale
            // is.
            get { return (m_bPlaying && clip != null && (loop || Time.time < m_fEndTime)) || Time.time < m_fOneShotEndTime; }
        }

        public void Play()
        {
            m_bPlaying = true;
            m_fEndTime = clip != null ? Time.time + clip.length : 0;
        }

        public void Stop()
        {
            m_bPlaying = false;
            m_fOneShotEndTime = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_fOneShotEndTime = Math.Max(m_fOneShotEndTime, Time.time + clip.length);
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// The first active camera on an object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Player.g_aObjects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (go.active && go.tag == "MainCamera" && cam != null && cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// Perspective from the camera's position and rotation, 60 degrees of vertical view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The view angle is fixed at 60 degrees, position.z is ignored and the ray starts at
            // the camera's position, unlike Unity, which uses the camera's fieldOfView and starts
            // the ray on the near clip plane.
            float fTan = (float)Math.Tan(30 * Mathf.Deg2Rad);
            float fX = (position.x / Screen.width * 2 - 1) * fTan * Screen.width / Screen.height;
            float fY = (position.y / Screen.height * 2 - 1) * fTan;
            return new Ray(transform.position, transform.rotation * new Vector3(fX, fY, 1).normalized);
        }
    }

    public class Light : Behaviour
    {
    }

    /// <summary>
    /// Nothing is drawn, so there is no animation to run.
    /// </summary>
    public class Animation : Behaviour
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Renderer : Component
    {
        Material m_Material;

        /// <summary>
        /// Made on first get, as Unity does.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class iPhoneSettings
    {
        public static bool screenCanDarken;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Tells the scripts once, then leaves the start's loop.
        /// </summary>
        public static void Quit()
        {
            if (Player.g_bQuit)
            {
                return;
            }
            Player.g_bQuit = true;
            Player.SendToAll("OnApplicationQuit");
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            // Always gives 0 without attaching anything, unlike Unity, which attaches the thread
            // to the Java VM.
            return 0;
        }
    }

    /// <summary>
    /// The device's Java side: each class name holds static values, which the start and tests set
    /// as the device would; a static method answers the value stored under its name.
    /// </summary>
    public class AndroidJavaObject
    {
        internal static Dictionary<string, Dictionary<string, object>> g_aStatics = new Dictionary<string, Dictionary<string, object>>();
        string m_szClassName;

        internal AndroidJavaObject(string szClassName)
        {
            m_szClassName = szClassName;
        }

        Dictionary<string, object> Statics()
        {
            Dictionary<string, object> aStatics;
            if (!g_aStatics.TryGetValue(m_szClassName, out aStatics))
            {
                aStatics = new Dictionary<string, object>();
                g_aStatics[m_szClassName] = aStatics;
            }
            return aStatics;
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
            Statics()[fieldName] = val;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object o;
            return Statics().TryGetValue(fieldName, out o) ? (FieldType)o : default(FieldType);
        }

        /// <summary>
        /// Does nothing because there is no Java side, unlike Unity, which invokes the named Java
        /// method.
        /// </summary>
        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object o;
            if (Statics().TryGetValue(methodName, out o))
            {
                return (ReturnType)o;
            }
            return typeof(ReturnType) == typeof(string) ? (ReturnType)(object)string.Empty : default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
