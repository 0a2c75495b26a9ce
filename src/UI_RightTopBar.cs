using UnityEngine;
using UnityEngine.UI;

public class UI_RightTopBar : MonoBehaviour
{
    /// <summary>
    /// Enum order must match the indices of buttons and bars; disabled has no bar, so every bar is
    /// hidden.
    /// </summary>
    public enum States { minimap, logs, quests, chat, disabled };    //disabled will be ignored
    public States cur_state = States.minimap;    //current state

    public GameObject MinimapPrefab;
    public Button[] buttons;
    public GameObject[] bars;  //groups of elements that are visible with button presses
    public GameObject MapFullscreen;
    public GameObject FOW_go;

    int canShowMapIndex = 0;    //0 when the map is locked
    PlayerInputManager PIM;
    MinimapController minimap;
    GameManager GM;

    private void Awake()    //We need to know everything before the game starts
    {
        minimap = MonoBehaviour.Instantiate(MinimapPrefab).GetComponent<MinimapController>();
        GM = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

        // With no saved tab the bar starts disabled, not on the minimap.
        cur_state = (States)PlayerPrefs.GetInt("RTB_state", (int)States.disabled); //read last state from memory
        canShowMapIndex = PlayerPrefs.GetInt("bld_map", 0);

        if (GM.BossArena) {
            // The arena overrides the unlock flag for this scene only; the saved value is left as
            // is.
            canShowMapIndex = 0;    //we shouldn't be able to access map when we are in the arena
        }

        if (canShowMapIndex == 0) {     //check if the map is unlocked at all, if not, then disable button and tells never to get it to tabs
            buttons[(int)States.minimap].interactable = false;
            FOW_go.SetActive(false);
            cur_state = States.disabled;
        }

        // Quest tab needs maxRaids above 5; a saved quests tab falls back to disabled.
        if (PlayerPrefs.GetInt("maxRaids") <= 5) {    //if the raid was not even available
            buttons[(int)States.quests].interactable = false;
            if (cur_state == States.quests) {
                cur_state = States.disabled;
            }
        }
        
        UpdateTabs();
        ShowMapScreen(false);
    }
    
    public void ChangeTab(int index)    //Left TOP button switches tabs or sets everything to "disabled"
    {
        // A locked map makes the minimap button act as disabled, and with this, pressing it only
        // hides the bars.
        if (index == (int)States.minimap && canShowMapIndex == 0) {
            index = (int)States.disabled;
        }

        // Pressing the active tab again closes it; the result is saved so the next scene restores
        // it.
        if ((int)cur_state == index) {
            cur_state = States.disabled;
        } else {
            cur_state = (States)index;
        }

        PlayerPrefs.SetInt("RTB_state", (int)cur_state);

        UpdateTabs();
        ShowMapScreen(false); //Show minimap only
    }


    private void UpdateTabs()   //Sets active phase and changes color of button
    {
        for (int i = 0; i < bars.Length; i++) {
            bars[i].SetActive(i == (int)cur_state);
        }

        for (int i=0; i< buttons.Length; i++) {
            // Colors the first Image found on the button, which can be the button's own
            // background.
            buttons[i].GetComponentInChildren<Image>().color = i == (int)cur_state ? Color.white : Color.grey;
        }
    }

    public void ShowMapScreen(bool show)    //temporary show Map
    {
        MapFullscreen.SetActive(show);
        // Closing the full map always returns the game to the gameplay state.
        GM.ChangeState(show ? GameManager.ScreenStates.OTHER : GameManager.ScreenStates.GAME);
    }

	public void MinimapZoom(bool zoomIn)    //Handle minimap zoom buttons
	{
        if (zoomIn) {
            minimap.ButtonZoomIn();
        } else {
            minimap.ButtonZoomOut();
        }
	}

    public void ClearMapFog()   //just hides fog
    {
        FOW_go.SetActive(false);
    }
}
