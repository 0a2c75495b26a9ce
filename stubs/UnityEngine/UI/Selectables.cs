// Stands in for Unity UI's controls: Selectable, Button, Toggle and Slider, whose events really call their listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }

        // A clone made by Instantiate copies fields; like Unity, it starts with no runtime listeners of its own and
        // keeps the persistent calls, which point to its own objects.
        int? eventOwner;
        protected T Own<T>(ref T ev) where T : UnityEventBase, new()
        {
            if (ev == null || eventOwner != GetInstanceID()) { var e = new T(); if (ev != null) e.persistent = ev.persistent; ev = e; eventOwner = GetInstanceID(); }
            return ev;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click;
        public ButtonClickedEvent onClick { get { return Own(ref click); } }

        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        ToggleEvent changed;
        public ToggleEvent onValueChanged { get { return Own(ref changed); } }
        bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        SliderEvent changed;
        public SliderEvent onValueChanged { get { return Own(ref changed); } }
        float min, max = 1f, current;
        public bool wholeNumbers;
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }
}
