/*
 * Keeps a public panelPress flag that is driven from three sources: run keys, a SensitiveJoystick
 * in stick-run mode, and pointer presses on this panel. Update handles keys and stick state each
 * frame. The pointer handlers act only in ARROWS mode, or in STICK mode with stickRun off.
 * VirtualJoystick also writes this flag, so the last writer in a frame wins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RightPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool panelPress;
    Vector2 oldPos;

    GameManager GM;
    CnControls.SensitiveJoystick SJ;

    public RightPanel()
    {
    }

    void Awake()
    {
        GM = FindObjectOfType<GameManager>();
        SJ = FindObjectOfType<CnControls.SensitiveJoystick>();
    }

    void Update()
    {
        // Keys count only while GM.UseButton is inactive. In STICK mode with stickRun on, the flag
        // follows SJ.run every frame: run true sets it and run false clears it. Because of the
        // else-if, a key-down in the same frame takes precedence over a key-up.
        if (((Input.GetKeyDown(KeyCode.JoystickButton3) == true
            || Input.GetKeyDown(KeyCode.LeftShift) == true) && GM.UseButton.IsActive() == false) || (GM.inputType == GameManager.InputTypes.STICK && SJ.stickRun == true && SJ.run == true))
        {
            panelPress = true;
        }
        else if (((Input.GetKeyUp(KeyCode.JoystickButton3) == true
            || Input.GetKeyUp(KeyCode.LeftShift) == true) && GM.UseButton.IsActive() == false) ||  (GM.inputType == GameManager.InputTypes.STICK && SJ.stickRun == true && SJ.run == false))
        {
            panelPress = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // && binds before ||: panel touches count in ARROWS mode, or in STICK mode without
        // stick running.
        if (GM.inputType == GameManager.InputTypes.STICK && SJ.stickRun == false || GM.inputType == GameManager.InputTypes.ARROWS)
        {
            panelPress = true;
            // Records where this press started.
            oldPos = eventData.pressPosition;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (GM.inputType == GameManager.InputTypes.STICK && SJ.stickRun == false || GM.inputType == GameManager.InputTypes.ARROWS)
        {
            panelPress = false;
        }
    }
}
