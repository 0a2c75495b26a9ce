/*
 * Switches the world map between a location screen and a quests screen. SelectTab stores the tab
 * and plays a click. UpdateScreen, also called on Awake, recolors the tab buttons and activates
 * the matching screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMap_Tabs : MonoBehaviour {

	public tabs _tab;
	public GameObject LocationScreen, QuestsScreen;
	public AudioClip SFX_click;
	public Button[] buttons;
	public Color but_normal, but_pressed, text_normal, text_pressed;

	void Awake ()
	{
		UpdateScreen();
	}

	public void SelectTab(int i)
	{
		_tab = (tabs)i;
		UpdateScreen();

		if (FindObjectOfType<SFXController>())
		{
            FindObjectOfType<SFXController>().PlaySFX(SFX_click);
		}
	}

	void UpdateScreen()
	{
		// Button i is highlighted when i equals the tab's enum value, so buttons must be ordered
		// location then quests.
		for(int i=0; i < buttons.Length; i++){
			buttons[i].GetComponent<Image>().color = (i == (int)_tab) ? but_pressed : but_normal;
			buttons[i].GetComponentInChildren<Text>().color = (i == (int)_tab) ? text_pressed : text_normal;
		}
		LocationScreen.SetActive(_tab == tabs.location);
		QuestsScreen.SetActive(_tab == tabs.quests);
	}


	/// <summary>
	/// These values, 0 and 1, are the ints that SelectTab receives.
	/// </summary>
	public enum tabs {
	location, quests
	}
}
