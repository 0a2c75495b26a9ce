/*
 * Runs the main menu startup and the save-selection flow. Start sets fullscreen, records the
 * ULTIMATE flag, creates the persistent camera and ad objects on first entry, then either warns
 * about a dungeon in progress or calls LoadNormal. LoadNormal clears per-run prefs and sends an
 * existing save to the tutorial prompt or the base scene, and a new player to the language picker.
 * Picking a language opens the cloud prompt. TryLoadFromCloud authenticates with Google Play
 * Games, waits for cloud data, weighs it against the local save and shows a warning with the
 * save's date. LoadComplete then loads the chosen source and enters the base.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

public class MainMenuManager : MonoBehaviour {

    public bool ULTIMATE;
    public GameObject CAMERA;
    public Animator LangChange;

    public GameObject AD_MANAGER;

    public Text gems;

    public GameObject LoadWarning, LoadAsk, LoadAskFail, LoadDungWarn, LoadTutorial;

    int mainCloudCounter = 0;

    private bool loadFromCloud = true;

    // Use this for initialization
    void Start() {
        Screen.SetResolution(1280, 800, true);

        ShowLoadWarning(false);
        LoadAsk.SetActive(false);
        LoadAskFail.SetActive(false);
        LoadDungWarn.SetActive(false);

        // The inspector flag is copied to the "Ultimate" pref on every start, and other classes
        // read that pref.
        PlayerPrefs.SetInt("Ultimate", ULTIMATE ? 1 : 0);

        if (FindObjectOfType<PlayerController>())
        {
            Destroy(FindObjectOfType<PlayerController>().gameObject);
        }

        // A missing MusicController marks the first menu entry, so the CAMERA and AD_MANAGER
        // prefabs are created and lastRecipeTime is reset only then. The call below needs a
        // MusicController to exist after this step.
        if (!FindObjectOfType<MusicController>()){
            Instantiate(CAMERA);
            Instantiate(AD_MANAGER);
            PlayerPrefs.SetFloat("lastRecipeTime", 0);
        }
        else
            FindObjectOfType<MusicController>().Init();

        FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.MAIN_MENU);

        FindObjectOfType<CameraController>().enabled = false;

        if (FindObjectOfType<PlayerController>())
            Destroy(FindObjectOfType<PlayerController>());

        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetInt("lang") == 0 ? "en-US" : "ru-RU");

        // The dungeon-resume warning appears only when a save exists, a SeedJSON is stored and the
        // game is Ultimate. Otherwise the normal flow runs at once.
        if (PlayerPrefs.HasKey("bld_war")
            && PlayerPrefs.HasKey("SeedJSON")
            && PlayerPrefs.GetInt("Ultimate") == 1)
        {
            LoadDungWarn.SetActive(true);
        }
        else LoadNormal();
    }

    /// <summary>
    /// Resets the per-run counters before routing, so every path out of the menu starts from depth
    /// 1 with no gems carried.
    /// </summary>
    void LoadNormal()
    {
        PlayerPrefs.SetInt("curGems", 0);

        PlayerPrefs.SetInt("NewItem", 0);
        PlayerPrefs.SetInt("clearsList", 0);

        PlayerPrefs.SetInt("curDeep", 1);
        PlayerPrefs.SetInt("clearFloors", 0);
        PlayerPrefs.SetInt("newDungeon", 0);
        PlayerPrefs.SetInt("realDeep", 0);

        // The bld_war key marks an existing save, because NewGameStart is what writes it.
        if (PlayerPrefs.HasKey("bld_war"))
        {
            if (PlayerPrefs.GetInt("tutorialComplete") == 0 && PlayerPrefs.GetInt("tutorialCheck") == 0)
            {
                // A player who has beaten the catacombs boss or has a nonzero cryptEndless gets
                // the choice dialog. Anyone else is sent straight into the tutorial.
                if (PlayerPrefs.GetInt("catacombsBoss") == 1 || PlayerPrefs.GetInt("cryptEndless") != 0)
                {
                    LoadTutorial.SetActive(true);
                }
                else ButtonStartTutorial();
            }
            else
            {
                Fading.LoadScene("base", false, true);
            }
        }
        else
            LangChange.SetBool("Show", true);
    }

    public void LoadDungConfirm()
    {
        // Resumes the dungeon by loading the scene whose name is stored under "loc".
        Fading.LoadScene(PlayerPrefs.GetString("loc"), false, true);
    }

    public void LoadDungCancel()
    {
        LoadDungWarn.SetActive(false);
        LoadNormal();
    }

    public void ButtonSkipTutorial()
    {
        PlayerPrefs.SetInt("tutorialCheck", 1);
        Fading.LoadScene("base", false, true);
    }

    public void ButtonStartTutorial()
    {
        PlayerPrefs.SetInt("Endless", 0);
        PlayerPrefs.SetInt("tutorialCheck", 1);
        Fading.LoadScene("_tutorial_light", false, true);
    }

    public void ShowLoadWarning(bool show) {
        LoadWarning.SetActive(show);
    }

    /// <summary>
    /// Buttons are disabled first so the prompt can't be submitted twice while the coroutine loads.
    /// </summary>
    public void LoadComplete() {

        foreach (Button b in LoadAsk.GetComponentsInChildren<Button>())
            b.interactable = false;
        LoadAsk.GetComponentInChildren<Text>(true).text = LanguageManager.Instance.GetTextValue("cloudSave_SaveProcess");

        StartCoroutine(LoadCompleteCoroutine());
    }

    /// <summary>
    /// loadFromCloud is decided in TryLoadCoroutine. The cloud path polls every 50 ms until
    /// isCloudDataLoaded, with no timeout.
    /// </summary>
    IEnumerator LoadCompleteCoroutine() {

        SavingData SD = ((SavingData)Resources.Load("Save"));
        if (loadFromCloud){
            SD.LoadDataCloud(true);
            while (!SD.isCloudDataLoaded){
                yield return new WaitForSecondsRealtime(0.05f);
            }
        }
        else{
            SD.LoadData();
        }

        PlayerPrefs.SetInt("loadAds", 1);
        PlayerPrefs.SetInt("dirArrow", 1);

        Debug.Log("CheckUltimateBonus: "+PlayerPrefs.GetInt("CheckUltimateBonus"));
        // A one-time Ultimate bonus: 150 gems when bld_bers is above 0. CheckUltimateBonus is set
        // either way, so this branch runs once.
        if (PlayerPrefs.GetInt("Ultimate") == 1 && PlayerPrefs.GetInt("CheckUltimateBonus") == 0)
        {
            Debug.Log("BERS: " + PlayerPrefs.GetInt("bld_bers"));
            if (PlayerPrefs.GetInt("bld_bers") > 0)
            {
                PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems")+150);
            }
            PlayerPrefs.SetInt("CheckUltimateBonus", 1);
        }

        Fading.LoadScene("base", false, true);
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Saves the language index, 0 for English and anything else for Russian, turns on Autosave and
    /// opens the cloud-load prompt.
    /// </summary>
    public void LangButton(int index) {
        PlayerPrefs.SetInt("lang", index);

        LanguageManager.Instance.ChangeLanguage(index == 0 ? "en-US" : "ru-RU");

        LangChange.SetBool("Show", false);

        PlayerPrefs.SetInt("Autosave", 1);

        LoadAsk.SetActive(true);
        LoadAsk.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_AskOnLoad");
    }

    public void TryLoadFromCloud()
    {
        foreach (Button b in LoadAsk.GetComponentsInChildren<Button>())
            b.interactable = false;

        // Counts attempts: the coroutine retries once on timeout and reports failure once this
        // reaches 2.
        mainCloudCounter++;

        LoadAsk.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_SaveProcess");

        // Stopping by name works because the coroutine is started by the same string, so a retry
        // replaces a running attempt.
        StopCoroutine("TryLoadCoroutine");
        StartCoroutine("TryLoadCoroutine");
    }

    IEnumerator TryLoadCoroutine()
    {
        bool haveInternet = true;

        int counter = 0;

        // A failed authentication callback clears haveInternet, which ends the wait loop below
        // early.
        if (!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            GooglePlayGames.PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool authenticated) => {
                if (authenticated)
                {
                }
                else
                {
                    haveInternet = false;
                }
            });
        }

        // Polls up to 80 times at 40 ms, about 3.2 seconds, before giving up on authentication.
        while (!Social.localUser.authenticated && haveInternet)
        {
            Debug.Log("Try to auth... (counter = "+counter+")");
            yield return new WaitForSecondsRealtime(0.04f);
            counter++;
            if (counter > 80)
            {
                haveInternet = false;
                break;
            }
        }

        SavingDataClass data = null;
        if (haveInternet)
        {

            SavingData SD = ((SavingData)Resources.Load("Save"));
            data = SD.GetDATA_Cloud();


            counter = 0;
            // Waits up to 140 polls, about 5.6 seconds. On the first timeout it retries through
            // TryLoadFromCloud. On a later one it shows the failure dialog.
            while (!SD.isCloudDataLoaded || data == null)
            {
                Debug.Log("Try to load data... (counter = " + counter + ")");
                yield return new WaitForSecondsRealtime(0.04f);
                counter++;
                if (counter > 140)
                {
                    if (mainCloudCounter >= 2)
                    {
                        LoadAskFail.SetActive(true);
                        LoadAsk.SetActive(false);
                    }
                    else
                    {
                        haveInternet = false;
                        TryLoadFromCloud();
                    }

                    yield break;
                }
            }
        }

        SavingDataClass dataLocal = SavingData.GetDATA;

        Debug.Log("data: " + (data == null));
        Debug.Log("dataLocal: " + (dataLocal == null));

        // A local save wins when there is no cloud data or its guildLvl is higher. For example,
        // local 5 against cloud 3 loads locally, and a tie keeps the cloud copy. haveInternet is
        // forced true so a local save is still offered offline.
        if (dataLocal != null)
        {
            if (data == null)
            {
                data = dataLocal;

                loadFromCloud = false;
            }
            else if (dataLocal.guildLvl > data.guildLvl)
            {
                data = dataLocal;
                loadFromCloud = false;
            }

            haveInternet = true;
        }

        if (haveInternet && data != null)
        {
            ShowLoadWarning(true);
            Debug.Log("Load complete; Try to show warning... (counter = " + counter + ")");
            // Only the minute is zero-padded, so 9:05 shows as "9:05" and the day and month appear
            // unpadded.
            LoadWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning1-1") + " " + data.date_day + "/" + data.date_month + "/" + data.date_year +
                " " + data.date_hour + ":" + (data.date_minute < 10 ? "0" + data.date_minute.ToString() : data.date_minute.ToString()) + "\n" +
                " (" + LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning2") + ": " + data.guildLvl + ") \n" + LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning3-1");
        }
        else
        {
            Debug.Log("Load fail; (counter = " + counter + ")");
            LoadAskFail.SetActive(true);
        }
        LoadAsk.SetActive(false);
    }

    public void NewGameButton()
    {
        // Autosave is turned off here, while LangButton turns it on.
        PlayerPrefs.SetInt("Autosave", 0);

        NewGameStart();
    }

    public void NewGameStart()
    {
        LoadAsk.SetActive(false);
        LoadAskFail.SetActive(false);
        PlayerPrefs.SetInt("bld_war", 1);
        PlayerPrefs.SetInt("bld_base", 1);
        PlayerPrefs.SetInt("catacombs", 1);
        PlayerPrefs.SetInt("loadAds", 1);
        PlayerPrefs.SetInt("dirArrow", 1);
        PlayerPrefs.SetInt("gems", 50);

        // The stored year is one less than the current year, so the saved timestamp lies a year in
        // the past.
        PlayerPrefs.SetInt("year", System.DateTime.Now.Year-1);
        PlayerPrefs.SetInt("month", System.DateTime.Now.Month);
        PlayerPrefs.SetInt("day", System.DateTime.Now.Day);
        PlayerPrefs.SetInt("hour", System.DateTime.Now.Hour);

        PlayerPrefs.SetInt("tutorialCheck", 1);

        Fading.LoadScene("_tutorial_light", false, true);
    }
}
