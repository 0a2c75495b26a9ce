// Stands in for CnControls: on-screen joysticks (pointer/drag handlers) that set the virtual axes CnInputManager reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) { return axes.GetValueOrDefault(axisName); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal", VerticalAxisName = "Vertical";
        public bool SnapsToFinger = true;
        // Layout editing: a drag moves the stick instead of steering; its place is kept in PlayerPrefs under the object's name.
        public bool settingsMod;
        Vector2 home, centre;

        void Start()
        {
            home = transform.position;
            if (PlayerPrefs.HasKey(name + "_x")) transform.position = new Vector3(PlayerPrefs.GetFloat(name + "_x"), PlayerPrefs.GetFloat(name + "_y"));
        }

        public void Reset()
        {
            transform.position = home;
            PlayerPrefs.DeleteKey(name + "_x");
            PlayerPrefs.DeleteKey(name + "_y");
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (settingsMod) return;
            centre = SnapsToFinger ? eventData.position : (Vector2)transform.position;
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!settingsMod) { Move((eventData.position - centre) / MovementRange); return; }
            transform.position = eventData.position;
            PlayerPrefs.SetFloat(name + "_x", eventData.position.x);
            PlayerPrefs.SetFloat(name + "_y", eventData.position.y);
        }

        public void OnPointerUp(PointerEventData eventData) { Move(Vector2.zero); }

        // raw: the finger's offset from the centre in MovementRange units; the axes are capped at length 1.
        protected virtual void Move(Vector2 raw)
        {
            Vector2 v = raw.magnitude > 1f ? raw.normalized : raw;
            CnInputManager.SetAxis(HorizontalAxisName, v.x);
            CnInputManager.SetAxis(VerticalAxisName, v.y);
        }
    }

    public class SensitiveJoystick : SimpleJoystick
    {
        public bool stickRun;
        // Set past 1.7 ranges, cleared under 1; in between it holds.
        public bool run;

        protected override void Move(Vector2 raw)
        {
            base.Move(raw);
            if (raw.magnitude > 1.7f) run = true;
            else if (raw.magnitude < 1f) run = false;
        }
    }
}
