// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: controls hold their values and
// fire their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the persistent calls a scene or prefab gives an event: a target object, a method name, arguments.</summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        internal void AddPersistent(Object target, string method, object[] args) { persistent.Add((target, method, args)); }

        internal void InvokePersistent(object dynamicArg, bool hasArg)
        {
            foreach (var (target, method, args) in persistent.ToArray())
            {
                if (target == null) continue;
                var m = target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (args.Length > 0 ? args.Length : hasArg ? 1 : 0));
                m?.Invoke(target, args.Length > 0 ? args : hasArg ? new[] { dynamicArg } : null);
            }
        }

        /// <summary>The copy an instantiated object gets: its persistent calls re-pointed, no run-time listeners.</summary>
        internal UnityEventBase CloneFor(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, args) in persistent) copy.persistent.Add((map(target), method, args));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Run-time listeners run before the persistent calls here, unlike Unity, which runs the
        /// persistent calls first.
        /// </summary>
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); InvokePersistent(null, false); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); InvokePersistent(arg, true); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 10;
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
    }

    public class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field with no clamping, unlike Unity, whose fillAmount setter clamps the value
        /// to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// The getter adds an Image when the object has none, and the setter ignores its value,
        /// unlike Unity, where image reads and sets targetGraphic as an Image and adds nothing.
        /// </summary>
        public Image image { get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); } set { } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        private float v;
        public float value
        {
            get { return v; }
            set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(n); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        private int v;
        /// <summary>As in Unity, a new value shows its option's text in the caption, then the event fires.</summary>
        public int value
        {
            get { return v; }
            set
            {
                // Any integer is stored and fires the event, even with no options, unlike Unity,
                // which clamps the value to the option range and ignores a set when there are no
                // options.
                if (v == value) return;
                v = value;
                if (captionText != null && v >= 0 && v < options.Count) captionText.text = options[v].text;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string t = "";
        public string text { get { return t; } set { string n = value ?? ""; if (n == t) return; t = n; onValueChanged.Invoke(n); } }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A blank atlas: every sprite it is asked for is a blank placeholder of that name.</summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects but those kept with DontDestroyOnLoad, then builds scene i.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}

namespace UnityEditor
{
    /// <summary>Nothing of the editor is used; this marker lets `using UnityEditor;` resolve.</summary>
    internal static class NamespaceMarker { }
}
