// Stand-in for UnityEngine's small services: Time, Input, Screen, Camera, Application, Debug, attributes,
// yield instructions, renderers, audio, animation and particles (they hold their values; nothing is drawn or played).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        private static float scaledTime, realTime;
        internal static bool inFixed;
        public static float timeScale = 1f;
        public static float time { get { return scaledTime; } }
        /// <summary>
        /// The setter drops the value and the step stays 0.02 s, unlike Unity, where fixedDeltaTime
        /// can be changed.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } set { } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : 0.02f * timeScale; } }
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float unscaledTime { get { return realTime; } }
        public static float realtimeSinceStartup { get { return realTime; } }

        /// <summary>
        /// Each frame adds a fixed 0.02 s instead of measured wall time. So 50 frames make one
        /// second of realTime whatever the host's speed, and with timeScale 0.5 they make 0.5 s of
        /// time.
        /// </summary>
        internal static void BeginFrame()
        {
            scaledTime += 0.02f * timeScale;
            realTime += 0.02f;
        }
        internal static void Reset() { scaledTime = 0; realTime = 0; timeScale = 1; }
    }



    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled;
        private static bool held, down, up, sentDown, sentUp;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static GameObject pressed;

        /// <summary>
        /// Only button 0 is tracked; every other button reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Host: the pointer goes down at screen pixel (x, y), origin bottom left.</summary>
        public static void PointerDown(float x, float y) { mousePosition = new Vector3(x, y, 0); held = true; down = true; sentDown = false; }
        public static void PointerMove(float x, float y) { mousePosition = new Vector3(x, y, 0); }
        public static void PointerUp(float x, float y) { mousePosition = new Vector3(x, y, 0); held = false; up = true; sentUp = false; }
        /// <summary>Host: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void SendMouseMessages()
        {
            if (down && !sentDown)
            {
                sentDown = true;
                var cam = Camera.main;
                pressed = null;
                if (cam != null)
                {
                    Vector2 p = cam.ScreenToWorldPoint(mousePosition);
                    var hit = Physics2D.Colliders().Where(c => c.OverlapPoint(p)).OrderBy(c => c.transform.position.z).FirstOrDefault();
                    pressed = hit?.gameObject;
                }
                if (pressed != null) pressed.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            if (up && !sentUp)
            {
                sentUp = true;
                if (pressed != null) pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                pressed = null;
            }
        }

        internal static void EndFrame() { if (sentDown) down = false; if (sentUp) up = false; keysDown.Clear(); }
        internal static void Reset() { held = down = up = false; keysDown.Clear(); pressed = null; mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 720 by 1280 pixels, where Unity reports the real screen, and the
        /// camera conversions below depend on these numbers.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 0; } }
        public static int sleepTimeout;
    }

    public class Camera : Behaviour
    {
        internal static Camera mainCamera;
        /// <summary>
        /// The default half-height is 6.4 world units, where Unity's default is 5. With the fixed
        /// 1280-pixel height, that makes 0.01 units per pixel.
        /// </summary>
        public float orthographicSize = 6.4f;

        /// <summary>
        /// The main camera is the first one constructed, or the next one built after it is
        /// destroyed, not the camera tagged MainCamera as in Unity.
        /// </summary>
        public Camera() { if (mainCamera is null || mainCamera.destroyed) mainCamera = this; }
        public static Camera main { get { return mainCamera != null && mainCamera.gameObject.activeInHierarchy ? mainCamera : null; } }

        private float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }
        /// <summary>
        /// The camera is treated as orthographic and unrotated, with the screen center mapped to
        /// its position. For example, pixel (460, 640) with the camera at the origin gives x = (460
        /// − 360) × 0.01 = 1.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z + c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 s = WorldToScreenPoint(w);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
    }

    public enum SystemLanguage { Korean, English }

    public static class Application
    {
        public static int targetFrameRate;
        public static string version { get { return "1.0"; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                // The language comes from the SYSTEM_LANGUAGE environment variable, not from the
                // device as in Unity. It is Korean on a case-insensitive match and English
                // otherwise.
                string s = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
                return string.Equals(s, "Korean", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Korean : SystemLanguage.English;
            }
        }
        /// <summary>At the end of the frame: sends OnApplicationQuit, writes PlayerPrefs and tells the host to end.</summary>
        public static void Quit() { Engine.Quit(); }
    }

    public static class Debug
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) { Output("log: " + message); }
        /// <summary>
        /// Warnings and errors print exactly like Log, with the same prefix, so the output can't
        /// tell the levels apart, unlike Unity.
        /// </summary>
        public static void LogWarning(object message) { Output("log: " + message); }
        public static void LogError(object message) { Output("log: " + message); }
        public static void LogException(Exception e) { Output("log: " + e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] Types;
        public RequireComponent(Type t) { Types = new[] { t }; }
        public RequireComponent(Type t, Type t2) { Types = new[] { t, t2 }; }
        public RequireComponent(Type t, Type t2, Type t3) { Types = new[] { t, t2, t3 }; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
    }

    public enum KeyCode { None, Escape }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        private Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public void SetPosition(int index, Vector3 position) { }
    }

    public class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public float time = 1;
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Keeps its parameters. A change of parameter plays the state's clip, whose animation events
    /// (the method names in events, from the prefab file) go to the object at once.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string[] events = new string[0];
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        private void Set(string name, object value)
        {
            parameters = new Dictionary<string, object>(parameters) { [name] = value };
            foreach (var e in events) gameObject.SendMessage(e, null, SendMessageOptions.DontRequireReceiver);
        }
        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true); }
        public void ResetTrigger(string name) { parameters.Remove(name); }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true after Play until Stop or Pause, since no clip ever ends here,
        /// unlike Unity; PlayOneShot does nothing.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { }
    }
}
