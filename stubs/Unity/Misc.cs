// A plain stand-in for the Unity engine: rendering, camera, 2D physics queries, screen,
// application, debug log. Not Unity's code; written from what the game's scripts rely on.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A component the screen dump shows.</summary>
    internal interface IShown { string Describe(); }

    /// <summary>A picture; here a blank placeholder known by its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public int sortingOrder;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer, IShown
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Vector2 size = new Vector2(1, 1);
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }

        public string Describe() => !enabled || m_Sprite == null ? null
            : "sprite " + m_Sprite.name + (m_Color == Color.white ? "" : " " + m_Color);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            Vector3 centre = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            float w = Math.Abs(size.x * scale.x) / 2, h = Math.Abs(size.y * scale.y) / 2;
            return Math.Abs(point.x - centre.x) <= w && Math.Abs(point.y - centre.y) <= h;
        }
    }

    public static class Physics2D
    {
        /// <summary>The enabled box colliders of active objects on the mask's layers that hold the point.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = -1) =>
            Engine.Roots.SelectMany(r => r.GetComponentsInChildren<BoxCollider2D>())
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Holds(point))
                .Cast<Collider2D>().ToArray();
    }

    /// <summary>An orthographic camera over a 1920x1080 screen; the screen dump tells where it looks.</summary>
    public class Camera : Behaviour, IShown
    {
        public string Describe() => "camera at " + (Vector2)transform.position;

        public float orthographicSize = 5;

        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class Application
    {
        /// <summary>The folder named by the environment variable GAME_DATA_PATH (else ./save), created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate = -1;

        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the loaded scene by the registered one at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
