/*
 * Turns pointer drags into a clamped InputDirection vector and places the knob to match. A press
 * shows the graphics and runs OnDrag at once, so the first touch already gives a direction. A
 * release hides the graphics and resets everything. In stickRun mode, how far the stick is pushed
 * also sets RightPanel.panelPress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image joystickImage;
    public float joystickRange;
    RectTransform axisObject, joystickObject;

    /// <summary>
    /// Effective range shrinks as rangeMod grows. With joystickRange 100, ChangeRange(0.5) gives
    /// 200, so the same drag yields half the input.
    /// </summary>
    float _range { get { return joystickRange / rangeMod; } }
    float rangeMod = 1.0f;
    public Vector2 InputDirection = Vector2.zero;
    public bool touched;
    RightPanel RP;

    public bool stickRun;

    void Start()
    {
        joystickObject = joystickImage.transform.parent.GetComponent<RectTransform>();
        axisObject = joystickObject.transform.parent.GetComponent<RectTransform>();
        joystickObject.anchoredPosition = Vector3.zero;
        joystickImage.color = Color.clear;
        axisObject.GetComponent<Image>().enabled = false;
        // Looked up here because OnDrag and OnPointerUp both write its panelPress.
        RP = FindObjectOfType<RightPanel>();
    }

    public void ChangeRange(float value)
    {
        rangeMod = Mathf.Clamp01(value);
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        // The local point is relative to axisObject. If the screen point cannot be mapped, the
        // drag is ignored.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(axisObject, ped.position, ped.pressEventCamera, out pos))
        {
            pos.x = (pos.x / _range);
            pos.y = (pos.y / _range);

            // Offsets are doubled after dividing by the range. With _range 100, a local x of 50
            // becomes 0.5 and then 1.0.
            float posX = axisObject.pivot.x == 1f ? pos.x * 2 : pos.x * 2;
            float posY = axisObject.pivot.y == 1f ? pos.y * 2 : pos.y * 2;

            InputDirection = new Vector2(posX, posY);
            
            // Tested before clamping. With stickRun on, a magnitude above 1.7 sets run, and 1.0 or
            // less clears it. Values in between leave it unchanged.
            if (stickRun == true && InputDirection.magnitude > 1.7f)
            {
                RP.panelPress = true;
            }

            if (InputDirection.magnitude > 1.0f)
            {
                InputDirection = InputDirection.normalized;
            }
            else if (stickRun == true)
            {
                RP.panelPress = false;
            }

            // The knob travels range/2 while running and range/3 otherwise. With _range 90 and a
            // full push, that is 45 versus 30.
            joystickObject.anchoredPosition = new Vector3(InputDirection.x * (_range / ((stickRun == true && RP.panelPress == true) ? 2 : 3)), InputDirection.y * (_range / ((stickRun == true && RP.panelPress == true) ? 2 : 3)));
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        joystickImage.color = Color.grey;
        axisObject.GetComponent<Image>().enabled = true;

        touched = true;
        OnDrag(ped);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        joystickObject.anchoredPosition = Vector3.zero;
        joystickImage.color = Color.clear;
        axisObject.GetComponent<Image>().enabled = false;

        InputDirection = Vector3.zero;
        touched = false;
        // Cleared on every release, even when stickRun is off.
        RP.panelPress = false;
    }
}
