/*
 * Switches the inventory panel between tabs by showing one screen and marking its button active.
 * buttons and inventoryScreens must share one index order, matching the Tabs enum.
 */
using UnityEngine;

public class InventoryTabs : MonoBehaviour {
	
	public enum Tabs
    {
        INVENTORY,
        STATS,
        QUESTS,
        BESTIARY
    }

    public Tabs currentTab;
    public Animator[] buttons;
    public GameObject[] inventoryScreens;
    public GameObject notReadyScreen;

    InventoryManager IM;
    SFXController SFX;

    void Awake()
    {
        IM = GetComponent<InventoryManager>();
        SFX = FindObjectOfType<SFXController>();
    }

    public void ChangeTab(int index)
    {
        currentTab = (Tabs)index;

        for (int i = 0; i < buttons.Length; i++)
        {
            // In sell mode only index 0, the inventory tab, stays visible and active, whatever
            // index was asked for. currentTab still takes the requested index.
            if (IM.sell)
            {
                buttons[i].SetBool("active", i == 0);
                buttons[i].gameObject.SetActive(i == 0);
                inventoryScreens[i].SetActive(i == 0);
            }
            else
            {
                buttons[i].SetBool("active", i == index);
                inventoryScreens[i].SetActive(i == index);
                buttons[i].gameObject.SetActive(true);
            }

        }

        if (SFX)
            SFX.PlaySFX(IM.InvCloseSound, SFX.transform.position);

        // Going back to the inventory tab moves invSizeRect back to its origin.
        if (index == (int)Tabs.INVENTORY)
            IM.invSizeRect.localPosition = Vector2.zero;
    }

}
