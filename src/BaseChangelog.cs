/*
 * Shows a changelog panel once per version string, using a PlayerPrefs key named after the version
 * as its seen flag. Awake sets that flag early for players with few sessions and hides the panel
 * once the flag exists. Okay sets the flag, plays a UI sound, moves controller focus to a
 * BaseManager button and hides the panel. ShowChangelog reopens the panel on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseChangelog : MonoBehaviour {

    public Text title;
    public Text versionText;

    public GameObject ChangelogOBJ;

    [SerializeField]
    public string version = "1.0";

    void Awake(){
        // maxRaids is raised by one on each application quit in LoadingManager, so a player with
        // fewer than five recorded sessions has the version marked as seen and never gets the
        // panel automatically.
        if (PlayerPrefs.GetInt("maxRaids") < 5)
        {
            PlayerPrefs.SetInt(version, 1);
        }
        
        if (PlayerPrefs.HasKey(version))
            ChangelogOBJ.SetActive(false);

        // Appends " ULTIMATE" only when the Ultimate pref is 1, so with the default version the
        // label reads "1.0 ULTIMATE".
        versionText.text = version + (PlayerPrefs.GetInt("Ultimate") == 1?" ULTIMATE":string.Empty);
    }

    void Start() {

        title.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ui_update")+" "+version;
    }

    public void Okay(){

        PlayerPrefs.SetInt(version, 1);

        if (FindObjectOfType<SFXController>())
            FindObjectOfType<SFXController>().PlaySFX(FindObjectOfType<BaseManager>().UI_effect, FindObjectOfType<SFXController>().transform.position);

        // Focus goes to the accept-quests button when the quest list is visible, otherwise to the
        // next-screen button, so a gamepad user lands on a live control.
        if (FindObjectOfType<BaseManager>().QuestsListObject.gameObject.activeInHierarchy)
            FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(FindObjectOfType<BaseManager>().Button_AcceptQuests);
        else
            FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(FindObjectOfType<BaseManager>().Button_NextScreen);

        ChangelogOBJ.SetActive(false);
    }

    public void ShowChangelog()
    {
        if (!ChangelogOBJ.activeInHierarchy)
        {
            ChangelogOBJ.SetActive(true);

            title.text = SmartLocalization.LanguageManager.Instance.GetTextValue("ui_update") + " " + version;

            if (FindObjectOfType<SFXController>())
                FindObjectOfType<SFXController>().PlaySFX(FindObjectOfType<BaseManager>().UI_effect, FindObjectOfType<SFXController>().transform.position);
            FindObjectOfType<UnityEngine.EventSystems.EventSystem>().SetSelectedGameObject(FindObjectOfType<BaseManager>().Button_AcceptChangeLog);
        }
    }
}
