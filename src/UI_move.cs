/*
 * Lets a UI element be dragged inside a clamped rectangle while moveUI is set. Its position is
 * stored in PlayerPrefs under the object's name and restored on Awake. Reset returns the element
 * to its default position and stores that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#pragma warning disable 618, 1591

public class UI_move : MonoBehaviour, IDragHandler 
{
	public Vector2 defaultPosition;

	public Vector2 clampPositionMin;
	public Vector2 clampPositionMax;

    public bool moveUI;

	void Awake()
	{
		// The keys are the object's name plus "_x" and "_y", so objects with the same name share a
		// saved position; the default position is used when no value is stored.
		GetComponent<RectTransform>().position = new Vector3(PlayerPrefs.GetFloat(this.gameObject.name + "_x", defaultPosition.x), PlayerPrefs.GetFloat(this.gameObject.name + "_y", defaultPosition.y));
	}

    public void Reset()
    {
        GetComponent<RectTransform>().position = defaultPosition;
        PlayerPrefs.SetFloat(this.gameObject.name + "_x", GetComponent<RectTransform>().position.x);
        PlayerPrefs.SetFloat(this.gameObject.name + "_y", GetComponent<RectTransform>().position.y);
    }

    public virtual void OnDrag (PointerEventData eventData) 
	{
        if (moveUI)
        {
            // Each axis is clamped separately; a pointer x of 900 with a maximum of 800 places the
            // element at 800.
            GetComponent<RectTransform>().position = new Vector3(Mathf.Clamp(eventData.position.x, clampPositionMin.x, clampPositionMax.x), Mathf.Clamp(eventData.position.y, clampPositionMin.y, clampPositionMax.y));

            PlayerPrefs.SetFloat(this.gameObject.name + "_x", GetComponent<RectTransform>().position.x);
            PlayerPrefs.SetFloat(this.gameObject.name + "_y", GetComponent<RectTransform>().position.y);
        }
	}
}

#pragma warning restore 618, 1591
