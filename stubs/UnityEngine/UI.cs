// Stand-in for the Unity engine (not Unity's code): events, the UI components and the event
// trigger that the game's windows use. The host's click and type commands stand for the player.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Gives the windows events and plain UI components that draw nothing; EventTrigger only holds
    /// its entries and runs none of them, unlike Unity's, which calls them on pointer events.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    /// <summary>Invokes its listeners in the order they were added.</summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        protected virtual void Start() { }
    }

    public class Text : Graphic
    {
        private string content = "";
        public virtual string text { get => content; set => content = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Outline : MonoBehaviour { }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>A ToggleGroup on the parent keeps one of its toggles on.</summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                // The group is taken from a ToggleGroup on the parent rather than Unity's group
                // field, and turning off the last toggle that is on is always refused, as in Unity
                // with allowSwitchOff false.
                var group = transform.parent == null ? null : transform.parent.GetComponent<ToggleGroup>();
                var others = new List<Toggle>();
                if (group != null)
                    foreach (Transform sibling in transform.parent)
                        if (sibling != transform && sibling.GetComponent<Toggle>() is Toggle t && t.on) others.Add(t);
                if (!value && group != null && others.Count == 0) return;
                on = value;
                if (value) foreach (var t in others) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour { }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string content = "";

        /// <summary>A change of text raises onValueChanged.</summary>
        public string text
        {
            get => content;
            set
            {
                value ??= "";
                if (content == value) return;
                content = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
    }
}
