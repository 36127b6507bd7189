// Stand-in for the Unity engine: the parts that only hold state. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        public Vector2 mainTextureOffset;
        internal Material Copy() { return (Material)MemberwiseClone(); }
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        /// <summary>The scene's camera on the object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                return null;
            }
        }
    }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        /// <summary>The state last played and the trigger last set.</summary>
        public string state = "", trigger = "";
        [System.NonSerialized] public Dictionary<string, float> floats = new Dictionary<string, float>();
        public void Play(string name) { state = name; }
        public void SetTrigger(string name) { trigger = name; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Animation : Behaviour
    {
        /// <summary>The clip last played.</summary>
        public string clip = "";
        public void Play(string name) { clip = name; }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [System.NonSerialized] float started = -1;

        /// <summary>From Play until the clip's length has passed, or until Stop when looping.</summary>
        public bool isPlaying { get { return started >= 0 && clip != null && (loop || Time.time < started + clip.length); } }
        public void Play() { started = Time.time; }
        public void Stop() { started = -1; }
    }

    public static class Shader
    {
        static Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static Vector4 GetGlobalVector(string name) { Vector4 v; globals.TryGetValue(name, out v); return v; }
        public static IDictionary<string, Vector4> Globals { get { return globals; } }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// The body is empty, so the texture's pixels stay as they were, while Unity copies that
        /// screen area into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public static class Screen
    {
        /// <summary>
        /// This is fixed at 800 by 600, while Unity reports the actual window or display size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public static class Application
    {
        /// <summary>The address last opened.</summary>
        public static string openedURL;
        public static void OpenURL(string url) { openedURL = url; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }
}
