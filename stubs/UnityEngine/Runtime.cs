// Stand-in for the Unity engine: input, logging, the application and its saved preferences, the
// camera and a plain ray test against box colliders, audio, particles and the asset types. Each keeps
// the state that it is given; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape
    }

    /// <summary>The host sets a click or a key for one frame (Simulate...); the game reads it.</summary>
    public static class Input
    {
        internal static bool s_MouseDown;
        internal static KeyCode s_KeyDown;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 can read as pressed here; Unity also reports the right and middle buttons
        /// (1 and 2).
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && s_KeyDown == key; }

        public static void SimulateMouseDown(Vector3 position)
        {
            mousePosition = position;
            s_MouseDown = true;
        }

        public static void SimulateKeyDown(KeyCode key)
        {
            s_KeyDown = key;
        }
    }

    /// <summary>The game's log goes to standard error, so that the screen on standard output stays readable.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogWarningFormat(string format, params object[] args) { Console.Error.WriteLine("Warning: " + string.Format(format, args)); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder in the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Reachable unless UNITY_INTERNET_REACHABILITY is "none".</summary>
        public static NetworkReachability internetReachability
        {
            get { return Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY") == "none" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            // Prints the address to standard output instead of opening it, whereas Unity opens it
            // in the default browser.
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static string s_Path;
        static Dictionary<string, int> s_Values;

        static Dictionary<string, int> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Path != path)
            {
                s_Path = path;
                s_Values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
            }
            return s_Values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
        }
    }

    /// <summary>Looks along +z; a screen point is the offset from the camera in hundredths of a unit.</summary>
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 100f;

        public static Camera main
        {
            get { return GameObject.s_All.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x, position.y) / PixelsPerUnit, Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x * PixelsPerUnit, offset.y * PixelsPerUnit, offset.z);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider that the ray passes through (a slab test, no rotation).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (BoxCollider box in GameObject.s_All.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components.OfType<BoxCollider>()).Where(b => b.enabled))
            {
                Vector3 c = box.transform.position + box.center;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { c.x - box.size.x / 2, c.y - box.size.y / 2, c.z - box.size.z / 2 }, hi = { c.x + box.size.x / 2, c.y + box.size.y / 2, c.z + box.size.z / 2 };
                // tMin starts at 0, so a ray whose origin lies inside a box hits that box at
                // distance 0; Unity's Physics.Raycast does not report a collider that contains the
                // ray's origin.
                float tMin = 0, tMax = float.MaxValue;
                for (int i = 0; i < 3 && tMin <= tMax; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) tMin = float.MaxValue;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                }
                if (tMin <= tMax && tMin < nearest)
                {
                    nearest = tMin;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool ignoreListenerPause;
        public void Play() { }

        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Only the texture's name is copied and rect and pivot are ignored, whereas Unity
            // builds the sprite from that part of the texture around that pivot.
            return new Sprite { name = texture.name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }
}
