/*
 * Slot UI with icon, cooldown and count elements that searches for a Character each frame until
 * one is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsableSlot : MonoBehaviour
{
    public Image icon;
    public Image cd;

    public Text countText;

    public Button SlotBtn;

    private float curCD;
    private ItemUsable curItem;

    private Character character;

    private void Update()
    {
        if (!character)
            character = FindObjectOfType<Character>();
    }
}
