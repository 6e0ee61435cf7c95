// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the widgets the
// game uses (Text, Image, Button, Toggle, Slider, ScrollRect), their events and pointer data.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        bool isOn_;

        public bool isOn
        {
            get { return isOn_; }
            set
            {
                if (isOn_ == value) return;
                isOn_ = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        float value_;
        /// <summary>
        /// Always clamps to 0..1 in this stub, while Unity's Slider clamps to its minValue and
        /// maxValue, which default to that range.
        /// </summary>
        public float value { get { return value_; } set { value_ = System.Math.Clamp(value, 0f, 1f); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>Set by whoever moves the pointer while it is down.</summary>
        public bool moving;
        /// <summary>
        /// Returns the stored flag, unlike Unity, which checks whether the pointer's delta is
        /// nonzero.
        /// </summary>
        public bool IsPointerMoving() { return moving; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
