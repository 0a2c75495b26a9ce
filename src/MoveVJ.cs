/*
 * Moves a child VirtualJoystick to wherever a press lands on this area and passes drag, press and
 * release events on to it. Its resting anchored position is captured once in Start and restored on
 * each release, so the stick floats to the touch and then snaps back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveVJ : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    VirtualJoystick VJ;
    Vector2 VJ_startPosition;
    RectTransform VJ_RT;
    RectTransform RT;

    // Use this for initialization
    void Start()
    {
        VJ = GetComponentInChildren<VirtualJoystick>();
        VJ_RT = VJ.GetComponent<RectTransform>();
        // This is the place OnPointerUp returns the joystick to, so it must be read before any
        // press moves it.
        VJ_startPosition = VJ_RT.anchoredPosition;

        RT = GetComponent<RectTransform>();
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        VJ.OnDrag(ped);
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        // Only a press that finds the joystick free moves it, so a second press while it is held
        // does not move it.
        if (VJ.touched == false)
        {
            //Reset VJ Start Position
            VJ_RT.anchoredPosition = new Vector3(ped.position.x, ped.position.y);

            //Call VJ.OnPointerDown
            VJ.OnPointerDown(ped);
        }
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        //Reset VJ Start Position
        VJ_RT.anchoredPosition = VJ_startPosition;

        //Call VJ.OnPointerUp
        VJ.OnPointerUp(ped);
    }


}
