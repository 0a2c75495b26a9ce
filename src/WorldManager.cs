/*
 * Runs the world-map scene. Awake may redirect to the catacombs floor. It then clears the Endless
 * flag, translates UI texts, shows or hides location buttons from locationsList and draws the
 * selected location's details and the opened-locations counter. Picking a location only changes
 * locationIndex. Starting a non-endless location charges pricePercents of saved money, with a
 * warning panel first when the charge is 500 or more, and then loads that location's floor scene.
 * Progress, money and the selected location are kept in PlayerPrefs keys read and written here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;


public class WorldManager : MonoBehaviour {

    public bool skipIfCatacombsOnly;
    /// <summary>
    /// Entries pair with worldButtons by index, so worldButtons needs at least as many entries, in
    /// the same order.
    /// </summary>
    public LocationsClass[] locationsList;
    public int locationIndex;

    [Header("UI")]
    public GameObject WarningGo;
    public GameObject TutorialWarning;
    public GameObject TutButton;
    public Text locationsCounter;
    public Image[] worldButtons;
    public Image Icon;
    public Text locationTitle, locationDesc, locationPrice, maxCoins, maxGems;

    [Header("Audio")]
    public AudioClip ClickSFX;

    SFXController SFX;
    /// <summary>
    /// Opened locations other than the last entry of locationsList, counted by UpdateWorld for the
    /// counter text.
    /// </summary>
    int count = 0;

    private void Awake()
    {
        // Players with neither the catacombsBoss nor the cryptEndless pref go straight to the
        // catacombs floor. LoadScene does not stop this method, so the rest of Awake still runs.
        if (skipIfCatacombsOnly && PlayerPrefs.GetInt("catacombsBoss") == 0 && PlayerPrefs.GetInt("cryptEndless") == 0)
        {
            SceneManager.LoadScene("floor_catacombs");
        }
        // Endless is cleared on entry, and only ButContinue sets it to 1, for an endless location.
        PlayerPrefs.SetInt("Endless", 0);
        UpdateTranslation();

        // An unsaved CurLocation reads as 0, which selects the first location.
        locationIndex = PlayerPrefs.GetInt("CurLocation");
        // UpdateWorld must run before the counter text is built, because it fills count.
        UpdateWorld();
        DrawDetails();

        WarningGo.SetActive(false);
        SFX = FindObjectOfType<SFXController>();
        TutButton.SetActive(PlayerPrefs.GetInt("tutorialComplete") == 0);
        TutorialWarning.SetActive(false);

        // The last button is left out of the total, as it is left out of count. With 6 buttons and
        // 3 counted locations this reads 3 out of 5 in the current language.
        locationsCounter.text = LanguageManager.Instance.GetTextValue("ui_locationsAll") + " " + count + " " + LanguageManager.Instance.GetTextValue("_outOf")+ " " + (worldButtons.Length-1);
    }

    void Start () {
        
    }
	
	void Update () {
        // While the warning is open, Escape or pad B cancels and pad A confirms. Otherwise they go
        // back or start. Pad presses are ignored on buttons that are not interactable.
        if (WarningGo.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                ButBackWarning();
            if (Input.GetKeyDown(KeyCode.JoystickButton1) && GameObject.Find("ButtonCancel").GetComponent<Button>().interactable)
                ButBackWarning();
            if (Input.GetKeyDown(KeyCode.JoystickButton0) && GameObject.Find("ButtonContinue").GetComponent<Button>().interactable)
                ButContinue();
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                ButBack();
            if (Input.GetKeyDown(KeyCode.JoystickButton1) && GameObject.Find("ButtonBack").GetComponent<Button>().interactable)
                ButBack();
            if (Input.GetKeyDown(KeyCode.JoystickButton0) && GameObject.Find("ButtonNext").GetComponent<Button>().interactable)
                ButStartGame();
        }
	}


    void DrawDetails()
    {
        // Shows the current saved totals, not per-location values.
        maxCoins.text = PlayerPrefs.GetInt("money").ToString();
        maxGems.text = PlayerPrefs.GetInt("gems").ToString();
        Icon.sprite = locationsList[locationIndex].icon;
        locationTitle.text = locationsList[locationIndex].Name;
        locationDesc.text = locationsList[locationIndex].Description;
        locationPrice.text = locationsList[locationIndex].Price;
    }

    void UpdateWorld()
    {
        for(int i = 0; i < locationsList.Length; i++)
        {
            if (locationsList[i].Opened)
            {
                CreateChildImage(worldButtons[i].transform, locationsList[i].icon);
                // The last location is never added to count, matching the worldButtons.Length-1
                // total.
                if(i < locationsList.Length-1)
                    count++;
            }
            else
            {
                // A closed location hides both its icon and its button.
                locationsList[i].iconImage.gameObject.SetActive(false);
                worldButtons[i].gameObject.SetActive(false);
            }
        }
    }

    void CreateChildImage(Transform parent, Sprite icon)
    {
        // A missing icon is made fully transparent (alpha 0) instead of being assigned.
        if(icon == null)
            parent.GetComponent<LocationsClass>().iconImage.color = new Color(0, 0, 0, 0);
        else if (locationsList[locationIndex].Opened)
        {
            parent.GetComponent<LocationsClass>().iconImage.color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
            parent.GetComponent<LocationsClass>().iconImage.sprite = icon;
        }
    }

    void UpdateTranslation()
    {
        // A lang value of 0 selects English, and any other value selects Russian.
        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetInt("lang") == 0 ? "en-US" : "ru-RU");

        // Only Texts on active objects are found. Of those, only Texts whose GameObject name is a
        // localization key are rewritten.
        Text[] UIobjects = FindObjectsOfType<Text>();
        for (int i = 0; i < UIobjects.Length; i++)
            if (LanguageManager.Instance.HasKey(UIobjects[i].name))
                UIobjects[i].text = LanguageManager.Instance.GetTextValue(UIobjects[i].name);
    }


    public void ButtonLocation(int index)
    {
        // The choice is saved to CurLocation only when ButContinue runs.
        locationIndex = index;
        FindObjectOfType<WorldMap_Tabs>().SelectTab((int)WorldMap_Tabs.tabs.location);

        DrawDetails();

        if (SFX)
        {
            SFX.PlaySFX(ClickSFX, SFX.transform.position);
        }
    }


    public void ButStartGame()
    {
        // The charge is (int)(money * pricePercents / 100f). With money 2000 and 30 percent it is
        // 600, so the warning opens. With money 1000 it is 300, and the game starts directly.
        // Endless locations never warn.
        if ((int)(PlayerPrefs.GetInt("money") * locationsList[locationIndex].pricePercents / 100f) < 500 || locationsList[locationIndex].Endless)
        {
            ButContinue();
        }
        else
        {
            WarningGo.SetActive(true);
            // The warning text is a localized prefix, then the charge, then a localized suffix.
            WarningGo.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_worldWarn1") + " " + (int)(PlayerPrefs.GetInt("money") * locationsList[locationIndex].pricePercents / 100f) + " " + LanguageManager.Instance.GetTextValue("ui_worldWarn2");
        }
    }

    public void ButBackWarning()
    {
        WarningGo.SetActive(false);
    }

    public void ButtonShowTutWarning()
    {
        TutorialWarning.SetActive(true);
    }

    public void ButtonSkipTutorial()
    {
        TutorialWarning.SetActive(false);
    }

    public void ButtonStartTutorial()
    {
        PlayerPrefs.SetInt("Endless", 0);
        // The tutorial always starts as a non-endless run.
        Fading.LoadScene("_tutorial_light", false, true);
    }

    public void ButContinue()
    {
        if (locationsList[locationIndex].Endless)
        {
            PlayerPrefs.SetInt("Endless", 1);
        }
        else
        {
            // Reports the same charge as the event value, cast to uint.
            AdManager.PlayGamesSendEvent("YOUR_PLAY_GAMES_EVENT_ID", (uint)(int)(PlayerPrefs.GetInt("money") * locationsList[locationIndex].pricePercents / 100f));
            // Truncation rounds the charge down. With money 2000 and 30 percent, 1400 is saved
            // back.
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - (int)(PlayerPrefs.GetInt("money") * locationsList[locationIndex].pricePercents / 100f));
        }
        // Saved so that Awake reopens the map on this location next time.
        PlayerPrefs.SetInt("CurLocation", locationIndex);
        // Disabling Next and Continue stops a second press from charging again while the scene
        // fades out.
        GameObject.Find("ButtonNext").GetComponent<Button>().interactable = false;
        if (GameObject.Find("ButtonContinue"))
            GameObject.Find("ButtonContinue").GetComponent<Button>().interactable = false;

        // The scene name is "floor_" followed by the location's string form.
        Fading.LoadScene("floor_"+locationsList[locationIndex].location.ToString(), false, true);
        if (SFX)
        {
            SFX.PlaySFX(ClickSFX, SFX.transform.position);
        }
    }

    public void ButBack()
    {
        // The interactable check plus disabling the button makes repeated presses do nothing after
        // the first.
        if (GameObject.Find("ButtonBack").GetComponent<Button>().interactable)
        {
            GameObject.Find("ButtonBack").GetComponent<Button>().interactable = false;
            Fading.LoadScene("characters", false, false);
            if (SFX)
            {
                SFX.PlaySFX(ClickSFX, SFX.transform.position);
            }
        }
    }

}
