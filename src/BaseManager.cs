/*
 * Runs the base screen shown between raids. It shows and sells building upgrades, pays out gold
 * that builds up hourly, manages daily quests and the daily XP streak, and owns the settings
 * panels, the invite popups and the local and cloud save/load flows. Nearly all state lives in
 * PlayerPrefs keys that these methods read and write directly, so methods often coordinate only
 * through shared keys such as "money", "gems", "invite", "rate" and "radiantQuest_DAY". Awake sets
 * the language, window visibility, building states, gold and settings toggles. Start then decides
 * which popups and quest lists appear, and Update maps gamepad buttons and Cancel onto the same
 * handlers the UI buttons call. Cloud work runs in coroutines that poll flags on the SavingData
 * asset every 0.05 s of real time and give up after a fixed number of ticks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using UnityEngine.EventSystems;

/// <summary>
/// Every serialized UI reference below is dereferenced directly by the methods that use it; Awake
/// guards only the block of settings toggles, through toggleShowFPS.
/// </summary>
public class BaseManager : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the building whose level sets the hourly gold rate in UpdateGold; selectedIndex
    /// also indexes into this list.
    /// </summary>
    public List<Building> buildingsDB;
    [Header("UI")]
    public Text nextButText;
    public Text nameText;
    public Text descText;
    public Text updText;
    public Image iconImage;
    public Text butBuyText;
    public Text butPriceText;
    public Text butTimeText;
    public Toggle togVibr;
    public Toggle togStick;
    public Toggle togStickRun;
    public Toggle togAutosave;
    public GameObject Warning;
    public GameObject ExitWindow;
    public GameObject InviteWindow;
    public GameObject InviteInd;
    public GameObject LoadGameWarning;
    public GameObject LoadGameNotFoundWarning;
    public GameObject SaveGameCompleteWarning;
    public GameObject SetComunityScreen;
    public GameObject LockScreen;
    public GameObject InviteRateWindow;
    public GameObject InviteRateInd;
    [Header("DailyXP")]
    public GameObject DailyXP_go;
    public Text[] days;
    public Text[] bonuses;
    public Color dayNormal;
    public Color dayToday;
    public Color xpNormal;
    public Color xpToday;
    [Header("GoldTime")]
    public Button btnGold;
    public Image imgGold;
    public Text txtGold;
    public GameObject goldGo;
    /// <summary>
    /// Hours of gold granted when needCount cannot count the stored timestamp, and the denominator
    /// of the gold fill bar.
    /// </summary>
    int maxGoldTime = 8;
    [Header("Sounds")]
    public AudioClip UI_effect;
    [Header("EventSystem")]
    public GameObject Button_AcceptQuests;
    public GameObject Button_AcceptChangeLog;
    public GameObject Button_NextScreen;
    public GameObject Button_Upgrade;
    public GameObject Button_DefaultBuilding;
    GameObject Button_CurrentBuilding;
    private EventSystem ES;
    [Header("Other")]
    public GameObject InviteUltimate;
    public GameObject UltimateButton;
    public GameObject canvasGO;
    public Sprite butImageClosed;
    public Sprite butImageOpened;
    public TutorialManager Tutor;
    ShopManager SM;
    string googlePlayFREE = "play.google.com/store/apps/details?id=com.PrisaTo.PocketRogues";

    const string siteFB = "www.facebook.com/PocketRogues";
    const string siteVK = "vk.com/pocketrogues";
    const string site4PDA = "4pda.ru/forum/index.php?showtopic=802454";
    const string googlePlayULTIMATE = "play.google.com/store/apps/details?id=com.PrisaTo.PocketRoguesUltimate";


    /// <summary>
    /// Stored as ints in the "input" key (STICK 0, ARROWS 1, GAMEPAD 2), matching the indexes of
    /// inputTypesButtons and inputTypesScreens.
    /// </summary>
    public enum InputTypes { STICK, ARROWS, GAMEPAD }

    public bool skipBase;
    /// <summary>
    /// Building last drawn by ButtBuilding; several other methods declare locals named temp that
    /// hide this field.
    /// </summary>
    Building temp;
    int selectedIndex;
    SFXController SFX;
    /// <summary>
    /// Gold per counted hour, set from building 0's level in UpdateGold; it stays 0 for levels
    /// outside 1 to 10, which makes curGold 0 and keeps the collect button off.
    /// </summary>
    int perHGold;
    /// <summary>
    /// Gold waiting to be collected; GetCurGold turns it into coin pickups and sets it back to 0.
    /// </summary>
    int curGold;
    [Header("DailyQuests")]
    public GameObject QuestGO_Prefab;
    public Transform QuestsContainer;
    public Transform QuestsListObject;
    public Text EverydayQuestsText;
    public GameObject NewQuestGo;
    public GameObject CompleteGo;
    /// <summary>
    /// Last value passed to GenerateNewQuests; the quest flow itself tracks days through
    /// PlayerPrefs, not through this field.
    /// </summary>
    public int today;
    private void Awake()
    {
        // SceneManager.LoadScene takes effect after the current frame, so the rest of Awake still
        // runs before the characters scene replaces this one.
        if (skipBase)
        {
            SceneManager.LoadScene("characters");
        }
        // The language has to be set before UpdateTranslation so texts come out in the saved
        // language; ChangeLang also draws building selectedIndex, which is 0 at this point.
        ChangeLang(PlayerPrefs.GetInt("lang", 0));
        UpdateTranslation();
        ButResetWarning(false);
        // Opening and then closing settings leaves the panel hidden but runs UpdateSettingsScreen,
        // so the tab chosen by setState is already applied when the player opens it.
        ShowSettings(true);
        ExitWindow.SetActive(false);
        InviteUltimate.SetActive(false);
        canvasGO.SetActive(false);
        canvasGO.SetActive(true);
        ShowSettings(false);
        LockScreen.SetActive(false);
        // SM is used later by GetCurGold, ButBuy and the invite and rating rewards to refresh the
        // money display.
        SM = FindObjectOfType<ShopManager>();
        SM.UpdateMoneyText();
        // Loads every building's saved state before ButtBuilding(0) draws the first one and before
        // UpdateGold reads buildingsDB[0].lvl.
        UpdateBuildStates();
        ButtBuilding(0);
        if (PlayerPrefs.GetInt("Ultimate") == 1)
            googlePlayFREE = "www.community.example/archives/3662";
        UpdateGold();
        // Entering the base always resets the dungeon depth to 1 and clears the new-dungeon flag.
        PlayerPrefs.SetInt("curDeep", 1);
        PlayerPrefs.SetInt("newDungeon", 0);
        // When a "SeedJSON" key exists, the music switches to the main menu state and the key is
        // deleted, so this runs once per stored seed.
        if (PlayerPrefs.HasKey("SeedJSON"))
        {
            if (FindObjectOfType<MusicController>())
            {
                FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.MAIN_MENU);
            }
            PlayerPrefs.DeleteKey("SeedJSON");
        }
        // All settings and input sub-screens are switched on so their controls can be set from
        // preferences; ChangeInputType then leaves only the chosen input screen active. The
        // defaults here (sensitivity 70, camera smoothing 0.085, a 30 FPS cap) are what a fresh
        // install shows.
        if (toggleShowFPS != null)
        {
            foreach (GameObject go in settinsScreens)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in inputTypesScreens)
            {
                go.SetActive(true);
            }
            togVibr.isOn = PlayerPrefs.GetInt("vibration", 1) == 1;
            togStick.isOn = PlayerPrefs.GetInt("stick", 1) == 1;
            toggleShowFPS.isOn = PlayerPrefs.GetInt("fps") == 1;
            toggleImEffects.isOn = PlayerPrefs.GetInt("imEffects", 1) == 1;
            togglePopups.isOn = PlayerPrefs.GetInt("popup", 1) == 1;
            sliderSensivity.value = PlayerPrefs.GetFloat("sens", 70);
            sliderArrowsSize.value = PlayerPrefs.GetFloat("arrows", 1);
            toggleHideUI.isOn = PlayerPrefs.GetInt("uiHide", 0) == 1;
            toggleMinUI.isOn = PlayerPrefs.GetInt("uiMin", 0) == 1;
            ChangeInputType(PlayerPrefs.GetInt("input"));
            toggleCamOffset.isOn = PlayerPrefs.GetInt("camSmart", 1) == 1;
            toggleMobsCounter.isOn = PlayerPrefs.GetInt("uiMobsC", 0) == 1;
            sliderCamSmooth.value = PlayerPrefs.GetFloat("CamSmooth", 0.085f);
            // The toggle is on only for a stored cap of 30; a stored 60 turns it off.
            toggleFPS_limit.isOn = PlayerPrefs.GetInt("targetFPS", 30) == 30;
            togStickRun.isOn = PlayerPrefs.GetInt("run", 0) == 1;
            togglePushes.isOn = PlayerPrefs.GetInt("push", 1) == 1;
            toggleDirArrow.isOn = PlayerPrefs.GetInt("dirArrow", 1) == 1;
            toggleLoadAds.isOn = PlayerPrefs.GetInt("loadAds", 1) == 1;
            togAutosave.isOn = PlayerPrefs.GetInt("Autosave", 1) == 1;
        }
    }

    private void Start()
    {
        // The community invite pops up only while "invite" is 0 and the player has at least 12
        // raids; the rating invite needs "rate" 0 and at least 8 raids. Both Check methods also
        // update the indicator dots as a side effect.
        ShowInvite(CheckInvite()&&(!(PlayerPrefs.GetInt("maxRaids") < 12)));
        ShowRateInvite(CheckRateInvite()&&(!(PlayerPrefs.GetInt("maxRaids") < 8)));
        loadAdsWarning.SetActive(false);
        CloseLoadWarning();
        UltimateButton.SetActive(PlayerPrefs.GetInt("Ultimate")==0);
        // The Ultimate invite needs 15 or more raids, no invite, rating or changelog window on
        // screen, and a non-Ultimate player. It appears once, because ShowUltimateInvite sets
        // "CheckUltimate" to 1.
        if (!InviteWindow.activeInHierarchy&&
            !InviteRateWindow.activeInHierarchy&&
            !FindObjectOfType<BaseChangelog>().ChangelogOBJ.activeInHierarchy&&
            PlayerPrefs.GetInt("Ultimate") == 0 &&
            PlayerPrefs.GetInt("CheckUltimate") == 0&&PlayerPrefs.GetInt("maxRaids")>=15)
            ShowUltimateInvite();
        // Starts a silent cloud save each time the base opens while "Autosave" is 1.
        if (PlayerPrefs.GetInt("Autosave") == 1)
            Autosave();
        SaveGameCompleteWarning.SetActive(false);
        // Daily quests unlock after more than 5 raids; below that the quest list and the parent of
        // the quest badge are hidden.
        if (PlayerPrefs.GetInt("maxRaids") > 5)
        {
            // A stored quest day that differs from today's day of year makes ShowDailyQuests(true)
            // generate a fresh set.
            if (DateTime.Now.DayOfYear != PlayerPrefs.GetInt("radiantQuest_DAY"))
            {
                ShowDailyQuests(true);
            }
            else
            {
                // On the same day the current quests are listed, and the list opens by itself only
                // if one is ready to claim. In that case ShowDailyQuests(true) rebuilds the
                // container, replacing the buttons made here.
                bool showNew = false;
                List<Quest> tempQuests = FindObjectOfType<QuestManager>().GetRadiantQuestsList();
                if (tempQuests.Count > 0)
                {
                    foreach (Quest q in tempQuests)
                    {
                        if (q.IsReady)
                            showNew = true;
                        Instantiate(QuestGO_Prefab, QuestsContainer).GetComponent<QuestBaseMenuButton>().Initialize(q);

                    }
                    NewQuestGo.GetComponentInChildren<Text>().text = tempQuests.Count.ToString();
                }
                else
                    NewQuestGo.SetActive(false);
                ShowDailyQuests(showNew);
            }
        }
        else
        {
            ShowDailyQuests(false);
            NewQuestGo.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gamepad button 0 confirms, 1 cancels and 3 collects gold. The exit window takes priority
    /// over everything else, then the daily XP window.
    /// </summary>
    private void Update()
    {
        if (!ExitWindow.activeInHierarchy)
        {
            if (DailyXP_go.activeInHierarchy)
            {
                if (Input.GetKeyDown(KeyCode.Joystick1Button0))
                {
                    DailyClose();
                }
            }
            else
            {
                // ButNext disables this button, so repeated presses cannot start a second scene
                // load. The quest list, settings and changelog all block it.
                if (Input.GetKeyDown(KeyCode.Joystick1Button0) && GameObject.Find("ButtonNext").GetComponent<Button>().interactable)
                {
                    if (!QuestsListObject.gameObject.activeInHierarchy && !SettingsGO.activeInHierarchy && !FindObjectOfType<BaseChangelog>().ChangelogOBJ.activeInHierarchy)
                        ButNext();
                }
                if (Input.GetKeyDown(KeyCode.Joystick1Button3) && btnGold.interactable)
                {
                    GetCurGold();
                }
                // Cancel closes settings first; if a cloud operation has the lock screen up, its
                // coroutines are stopped and its warnings closed. With settings closed, Cancel
                // opens the exit prompt.
                if (Input.GetButtonDown("Cancel"))
                {
                    if (SettingsGO.activeInHierarchy)
                    {
                        if (LockScreen.activeInHierarchy)
                        {
                            LockScreen.SetActive(false);
                            CloseLoadWarning();
                            StopAllCoroutines();
                        }
                        SettingsGO.SetActive(false);
                    }
                    else
                    {
                        ExitWindow.SetActive(true);
                    }
                }
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                ExitButton();
            }
            else if (Input.GetKeyDown(KeyCode.Joystick1Button1))
            {
                ExitCancel();
            }
        }
    }
    private void FixedUpdate()
    {
        // Looks up the SFX controller on each fixed step until one exists; until then every sound
        // call in this class is skipped.
        if (!SFX)
            SFX = FindObjectOfType<SFXController>();
        // The first-build tutorial shows once, after the first-money tutorial flag is 1 and the
        // player holds at least 500 coins; "FirstBuild" is then set to 1 so it never repeats.
        if ((PlayerPrefs.GetInt("FirstBuild") == 0)&&(PlayerPrefs.GetInt("money")>=500)&&(PlayerPrefs.GetInt("FirstMoneyTime")==1))
        {
            Tutor.ShowTutorial("FirstBuild");
            PlayerPrefs.SetInt("FirstBuild", 1);
        }
    }

    public void ShowUltimateInvite()
    {
        InviteUltimate.SetActive(true);
        PlayerPrefs.SetInt("CheckUltimate", 1);
    }
    public void CloseUltimateInvite()
    {
        InviteUltimate.SetActive(false);
	}
    public void GoToGooglePlayUltimate()
    {
        // Opens the Ultimate page and also writes a local save through the SavingData asset.
        Application.OpenURL("http://www.community.example/archives/3662");
        Resources.Load<SavingData>("Save").CreateSave();
    }
    #region Quest part
    /// <summary>
    /// Completes quests by setting each unfinished quest's value to its condition value; with all
    /// false, only the first unfinished quest is completed.
    /// </summary>
    public void CompleteQuests(bool all)
    {
        List<Quest> tempQuests = FindObjectOfType<QuestManager>().GetRadiantQuestsList();
        foreach (Quest q in tempQuests)
        {
            if (!q.IsReady)
            {
                q.SetValue(q.conditionValue);
                if (!all) return;
            }
        }
    }
    /// <summary>
    /// Makes the stored quest day differ from today so the next CheckTodayQuestsToList regenerates
    /// quests: -1 sets it to 0, any other value subtracts one day (120 becomes 119). The parameter
    /// hides the field, hence this.today.
    /// </summary>
    public void GenerateNewQuests(int today)
    {
        this.today = today;
        if (today == -1)
            PlayerPrefs.SetInt("radiantQuest_DAY", 0);
        else
            PlayerPrefs.SetInt("radiantQuest_DAY", PlayerPrefs.GetInt("radiantQuest_DAY") - 1);
    }
    /// <summary>
    /// Rebuilds the daily quest list and its header. The "consecutive" streak grows when the last
    /// completed day is yesterday and stays when it is today; otherwise both keys are reset to 0
    /// and the header shows day 1. Days are compared as DayOfYear numbers.
    /// </summary>
    void CheckTodayQuestsToList()
    {
        List<Quest> tempQuests = new List<Quest>();
        int currentConsecutive = 1;
        print("consecutive: " + PlayerPrefs.GetInt("consecutive"));
        print("Today: " + DateTime.Now.DayOfYear);
        print("radiantQuest_DAY_COMPLETED: " + PlayerPrefs.GetInt("radiantQuest_DAY_COMPLETED"));
        // Example: completed day 45, today 46 and a stored streak of 3 give currentConsecutive 4.
        if (PlayerPrefs.GetInt("radiantQuest_DAY_COMPLETED") + 1 == DateTime.Now.DayOfYear)
        {
            currentConsecutive = PlayerPrefs.GetInt("consecutive") + 1;
        }
        else if (PlayerPrefs.GetInt("radiantQuest_DAY_COMPLETED") == DateTime.Now.DayOfYear)
        {
            currentConsecutive = PlayerPrefs.GetInt("consecutive");
        }
        else
        {
            PlayerPrefs.SetInt("consecutive", 0);
            PlayerPrefs.SetInt("radiantQuest_DAY_COMPLETED", 0);
        }
        EverydayQuestsText.text = LanguageManager.Instance.GetTextValue("questEverydayQuests") + " (" + LanguageManager.Instance.GetTextValue("daily_dayCAPS") + " " + (currentConsecutive) + ")";
        // On a new day, quests that were ready are paid out as floating gems, and then every old
        // quest is deleted.
        if (DateTime.Now.DayOfYear != PlayerPrefs.GetInt("radiantQuest_DAY"))
        {
            #region

            string saveString = string.Empty;
            if (FindObjectOfType<QuestManager>().GetRadiantQuestsList().Count > 0)
            {
                foreach (Quest q in FindObjectOfType<QuestManager>().GetRadiantQuestsList())
                {
                    if (q.IsReady)
                    {
                        // Switched off before GemsSpawn so it does not call back into this method
                        // while old quests are being cleared, and switched on again after each
                        // quest.
                        CheckQuestsOnGemsSpawn = false;
                        GemsSpawn(QuestGO_Prefab.GetComponent<QuestBaseMenuButton>().FloatGemPREFAB, QuestsContainer.position, q.rewardValue);

                    }
                    q.DeleteQuest();
                    CheckQuestsOnGemsSpawn = true;
                }
            }
            #region

            // Three quests are generated at difficulty clamp(currentConsecutive - 1, 0, 9), so a
            // streak of 4 gives 3 and a streak of 12 gives 9. Their IDs are saved per slot as
            // "questInList0" to "questInList2" and joined with "*", so IDs a, b and c give
            // "a*b*c".
            for (int i = 0; i < 3; i++)
            {
                Quest temp = FindObjectOfType<QuestManager>().GenerateQuest(Mathf.Clamp(currentConsecutive-1,0,9));
                tempQuests.Add(temp);
                PlayerPrefs.SetString("questInList" + i, temp.questID);
                saveString += temp.questID + (i != 2 ? "*" : string.Empty);
            }
            #endregion
            // Stamping today's day of year stops later calls on the same day from regenerating
            // quests.
            PlayerPrefs.SetInt("radiantQuest_DAY", (DateTime.Now.DayOfYear));
            PlayerPrefs.SetString("radiantToday", saveString);

            PlayerPrefs.SetInt("todayCompleted", 0);
            #endregion
        }
        else
        {
            // "**" is what three empty IDs join to, so both it and an empty string mean no quests
            // are stored for today.
            if (PlayerPrefs.GetString("radiantToday") != string.Empty && PlayerPrefs.GetString("radiantToday") != "**")
            {
                tempQuests = FindObjectOfType<QuestManager>().GetRadiantQuestsList();
            }
        }
        // Children are destroyed from the last index down; Destroy takes effect at the end of the
        // frame, so new buttons are added while the old ones still exist for this frame.
        if (QuestsContainer.childCount > 0)
        {
            for (int i = QuestsContainer.childCount - 1; i >= 0; i--)
                Destroy(QuestsContainer.GetChild(i).gameObject);
        }
        // With no quests, the counter badge is hidden and the completed marker is shown.
        if (tempQuests.Count > 0)
        {
            foreach (Quest q in tempQuests)
            {
                Instantiate(QuestGO_Prefab, QuestsContainer).GetComponent<QuestBaseMenuButton>().Initialize(q);

            }
            NewQuestGo.GetComponentInChildren<Text>().text = tempQuests.Count.ToString();
            CompleteGo.SetActive(false);
        }
        else
        {
            NewQuestGo.SetActive(false);
            CompleteGo.SetActive(true);
        }

    }

    /// <summary>
    /// Showing always rebuilds the list first through CheckTodayQuestsToList, which may generate a
    /// new day's quests; hiding just closes it.
    /// </summary>
    public void ShowDailyQuests(bool show)
    {
        if (show)
        {
            CheckTodayQuestsToList();
        }
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        QuestsListObject.gameObject.SetActive(show);
    }

    /// <summary>
    /// Starts a staggered animation of times gem pieces; while CheckQuestsOnGemsSpawn is true, the
    /// quest list is rebuilt at once as well.
    /// </summary>
    public void GemsSpawn(GameObject go,Vector2 position,int times)
    {
        StartCoroutine(GemsSpawnCoroutine(go, position, times));
        if (CheckQuestsOnGemsSpawn)
            CheckTodayQuestsToList();
    }

    /// <summary>
    /// Places one gem every 0.05 s of real time on the first Canvas found. The offset adds the same
    /// random integer from -60 to 59 to both x and y, so gems spread along a diagonal.
    /// </summary>
    IEnumerator GemsSpawnCoroutine(GameObject go, Vector2 position, int times)
    {
        Transform tempCanvas = FindObjectOfType<Canvas>().transform;
        while (times > 0)
        {
            GameObject temp = Instantiate(go, tempCanvas);
            temp.transform.position = position + (Vector2.one * UnityEngine.Random.Range(-60, 60));
            temp.GetComponent<BaseCoinsUpper>().active = true;
            temp.GetComponent<BaseCoinsUpper>().Initialize();
            times--;
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }
    #endregion

    /// <summary>
    /// "invite" has three states: 0 is unanswered and is the only value that returns true; 1, set
    /// by InviteCancel, keeps the indicator visible; -1, set when the reward is given, hides it.
    /// </summary>
    bool CheckInvite()
    {
        InviteInd.SetActive(!(PlayerPrefs.GetInt("invite") == -1));
        return PlayerPrefs.GetInt("invite") == 0;
    }
    /// <summary>
    /// The rating invite uses the same three states under the "rate" key.
    /// </summary>
    bool CheckRateInvite()
    {
        InviteRateInd.SetActive(!(PlayerPrefs.GetInt("rate") == -1));
        return PlayerPrefs.GetInt("rate") == 0;
    }
    void ShowInvite(bool value)
    {
        InviteWindow.SetActive(value);
    }
    void ShowRateInvite(bool value)
    {
        InviteRateWindow.SetActive(value);
    }
    public void InviteCancel()
    {
        PlayerPrefs.SetInt("invite", 1);
        InviteWindow.SetActive(false);
    }
    public void InviteRateCancel()
    {
        PlayerPrefs.SetInt("rate", 1);
        InviteRateWindow.SetActive(false);
    }
    /// <summary>
    /// Accepting the invite goes through ComunityConfirm with index -1, the link picked by the
    /// saved language.
    /// </summary>
    public void InviteContinue() { ComunityConfirm(-1); }
    public void InviteRateContinue()
    {
        SupportConfirm();
    }

    /// <summary>
    /// Flushes PlayerPrefs before writing so the save sees current values. On an exception the
    /// completion window still opens and shows the exception text. The button is re-enabled because
    /// CloudSaveCoroutine disables it while it runs.
    /// </summary>
    public void LocalSave()
    {
        PlayerPrefs.Save();
        try
        {
            Resources.Load<SavingData>("Save").CreateSave();
            SaveGameCompleteWarning.SetActive(true);
        }
        catch (Exception e)
        {
            SaveGameCompleteWarning.SetActive(true);
            SaveGameCompleteWarning.gameObject.GetComponentInChildren<Text>().text = e.ToString();
            Debug.LogException(e);
        }
        SaveGameCompleteWarning.GetComponentInChildren<Button>().interactable = true;
    }
    /// <summary>
    /// Marks the load as local so LoadComplete takes the local branch. If GetDATA yields null,
    /// reading its fields throws and the catch shows the not-found window.
    /// </summary>
    public void LocalLoad()
    {
        cloud = false;
        try
        {
            SavingDataClass data = SavingData.GetDATA;
            LoadGameWarning.SetActive(true);
            // Minutes are zero-padded, so hour 14 and minute 7 show as 14:07; the guild level is
            // added in parentheses.
            LoadGameWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning1") + " "
                + data.date_day + "/" + data.date_month + "/" + data.date_year + " " + data.date_hour + ":" +
                (data.date_minute < 10 ? "0" + data.date_minute.ToString() : data.date_minute.ToString()) + "\n" +
                " (" + LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning2") + ": " + data.guildLvl + ")?\n" +
                LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning3");
            foreach (Button b in LoadGameWarning.GetComponentsInChildren<Button>())
                b.interactable = true;
        }
        catch (Exception e)
        {
            LoadGameNotFoundWarning.SetActive(true);
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Silent cloud save: flushes preferences and starts the cloud write without any window and
    /// without waiting for it.
    /// </summary>
    public void Autosave()
    {
        PlayerPrefs.Save();
        Resources.Load<SavingData>("Save").SaveDataCloud();
    }

    /// <summary>
    /// Raises mainCloudCounter, which the cloud load retry also reads; CloseLoadWarning resets it.
    /// The try covers only starting the coroutine, and timeouts are handled inside it.
    /// </summary>
    public void CloudSave()
    {
        mainCloudCounter++;
        PlayerPrefs.Save();
        try
        {
            SaveGameCompleteWarning.SetActive(true);
            StartCoroutine(CloudSaveCoroutine(Resources.Load<SavingData>("Save")));

        }
        catch (Exception e)
        {
            SaveGameCompleteWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_SaveFail");
            SaveGameCompleteWarning.GetComponentInChildren<Button>().interactable = true;
            LockScreen.SetActive(false);
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Disables the close button and shows the lock screen until SaveDataCloud sets saveComplete
    /// and the user is signed in. It polls every 0.05 s of real time for at most 120 ticks, about 6
    /// s, and then shows the failure text.
    /// </summary>
    IEnumerator CloudSaveCoroutine(SavingData SD)
    {
        SD.saveComplete = false;
        SaveGameCompleteWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_SaveProcess");
        SaveGameCompleteWarning.GetComponentInChildren<Button>().interactable = false;
        SD.SaveDataCloud();
        LockScreen.SetActive(true);
        int counter = 0;
        while (!SD.saveComplete || !Social.localUser.authenticated)
        {
            counter++;
            if (counter > 120)
            {
                SaveGameCompleteWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_SaveFail");
                SaveGameCompleteWarning.GetComponentInChildren<Button>().interactable = true;
                LockScreen.SetActive(false);
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.05f);
        }
        SaveGameCompleteWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_SaveComplete");
        SaveGameCompleteWarning.GetComponentInChildren<Button>().interactable = true;
        LockScreen.SetActive(false);
    }

    /// <summary>
    /// Picks the branch in LoadComplete: set to true by CloudLoad and to false by LocalLoad.
    /// </summary>
    bool cloud = false;
    public void CloudLoad()
    {
        cloud = true;
        try
        {
            mainCloudCounter++;
            LoadGameWarning.SetActive(true);
            // Stops every coroutine on this component, including an earlier load check, so only
            // one check runs; this also halts any coin or gem animation in progress.
            StopAllCoroutines();
            StartCoroutine(CloudLoadCheckCoroutine(Resources.Load<SavingData>("Save")));
        }
        catch (Exception e)
        {
            LockScreen.SetActive(false);
            LoadGameWarning.SetActive(false);
            LoadGameNotFoundWarning.SetActive(true);
            LoadGameNotFoundWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadFail");
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Waits for sign-in, then for the cloud copy, and finally fills the confirmation dialog and
    /// unlocks its buttons.
    /// </summary>
    IEnumerator CloudLoadCheckCoroutine(SavingData SD)
    {
        LoadGameWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadProcess");
        LockScreen.SetActive(true);
        foreach (Button b in LoadGameWarning.GetComponentsInChildren<Button>())
            b.interactable = false;
        int counter = 0;
        bool haveInternet = true;
        // When not signed in, Play Games is configured with saved games enabled and sign-in
        // starts; a failed sign-in hides the dialog, shows the failure window and clears
        // haveInternet.
        if (!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config =
                new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool authenticated) =>
            {
                if (!authenticated)
                {
                    LockScreen.SetActive(false);
                    LoadGameWarning.SetActive(false);
                    LoadGameNotFoundWarning.SetActive(true);
                    LoadGameNotFoundWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadFail");
                    haveInternet = false;
                }
            });
        }
        // This sees a cleared haveInternet only if the sign-in callback has already run; a slower
        // result is handled by the wait loop below.
        if (!haveInternet)
            yield break;
        // Sign-in gets up to 80 ticks of 0.05 s, about 4 s.
        while (!Social.localUser.authenticated)
        {
            yield return new WaitForSecondsRealtime(0.05f);
            counter++;
            if (counter > 80)
            {
                LockScreen.SetActive(false);
                LoadGameWarning.SetActive(false);
                LoadGameNotFoundWarning.SetActive(true);
                LoadGameNotFoundWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadFail");
                yield break;
            }
        }
        counter = 0;
        
        // The data is fetched once, and the loop waits up to 25 ticks, about 1.25 s, for
        // isCloudDataLoaded with a non-null result.
        SavingDataClass data = SD.GetDATA_Cloud();
        while (!SD.isCloudDataLoaded||data==null)
        {
            counter++;
            if (counter > 25)
            {
                // One automatic retry: the first CloudLoad sets the counter to 1, so the timeout
                // calls CloudLoad again, which raises it to 2 and restarts this coroutine; the
                // next timeout shows "not found". A CloudSave in the same session also raises the
                // counter.
                if (mainCloudCounter >= 2)
                {
                    LockScreen.SetActive(false);
                    LoadGameWarning.SetActive(false);
                    LoadGameNotFoundWarning.SetActive(true);
                    LoadGameNotFoundWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadNotFound");
                }
                else
                {
                    CloudLoad();
                }
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.05f);
        }
        Debug.Log("Load complete; Try to update text...");
        LoadGameWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning1") + " " + data.date_day + "/" + data.date_month + "/" + data.date_year + " " + data.date_hour + ":" +
            (data.date_minute < 10 ? "0" + data.date_minute.ToString() : data.date_minute.ToString()) + "\n" + " (" + LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning2") + ": " + data.guildLvl + ")?\n" + LanguageManager.Instance.GetTextValue("cloudSave_LoadWarning3");
        LockScreen.SetActive(false);
        foreach (Button b in LoadGameWarning.GetComponentsInChildren<Button>())
            b.interactable = true;
    }

    /// <summary>
    /// Closes all three save/load windows and resets the retry counter, so the next cloud load gets
    /// its retry again.
    /// </summary>
    public void CloseLoadWarning()
    {
        LoadGameNotFoundWarning.SetActive(false);
        LoadGameWarning.SetActive(false);
        SaveGameCompleteWarning.SetActive(false);
        mainCloudCounter = 0;
    }
    int mainCloudCounter = 0;
    /// <summary>
    /// Runs when the player confirms a load. The cloud branch hands off to LoadFromCloudCoroutine.
    /// The local branch wipes PlayerPrefs only when local data exists, restores them from the save
    /// and reloads the main menu.
    /// </summary>
    public void LoadComplete()
    {
        try
        {
            if (cloud)
            {
                LoadGameWarning.SetActive(true);
                StartCoroutine(LoadFromCloudCoroutine());
            }
            else
            {
                if (SavingData.GetDATA!=null)
                    PlayerPrefs.DeleteAll();
                SavingData SD = Resources.Load<SavingData>("Save");
                SD.LoadData();
                Fading.LoadScene("mainMenu");
            }
            Debug.Log("CheckUltimateBonus: " + PlayerPrefs.GetInt("CheckUltimateBonus"));
            // After a load, an Ultimate player gets a one-time gem grant if "bld_bers" is above 0,
            // and "CheckUltimateBonus" blocks repeats. In the cloud branch the coroutine makes its
            // own grant before its first yield, so this check already finds the flag set.
            if(PlayerPrefs.GetInt("Ultimate")==1&& PlayerPrefs.GetInt("CheckUltimateBonus") == 0)
            {
                Debug.Log("BERS: " + PlayerPrefs.GetInt("bld_bers"));
                if(PlayerPrefs.GetInt("bld_bers") > 0)
                {
                    PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 150);
                }
                PlayerPrefs.SetInt("CheckUltimateBonus", 1);
            }
        }
        catch (Exception e)
        {
            LockScreen.SetActive(false);
            LoadGameWarning.SetActive(false);
            LoadGameNotFoundWarning.SetActive(true);
            LoadGameNotFoundWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadNotFound");
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Starts the cloud restore and waits with no tick limit until isCloudDataLoaded, then loads
    /// the main menu.
    /// </summary>
    IEnumerator LoadFromCloudCoroutine()
    {
        SavingData SD = Resources.Load<SavingData>("Save");
        SD.LoadDataCloud(true);
        LockScreen.SetActive(true);
        LoadGameWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("cloudSave_LoadProcess");
        // The same one-time 150-gem grant as in LoadComplete, for Ultimate players only.
        if(PlayerPrefs.GetInt("Ultimate")==1&&PlayerPrefs.GetInt("CheckUltimateBonus")==0)
        {
            if (PlayerPrefs.GetInt("bld_bers") > 0)
            {
                PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 150);
            }
            PlayerPrefs.SetInt("CheckUltimateBonus", 1);
        }
        while (!SD.isCloudDataLoaded)
        {
            yield return new WaitForSecondsRealtime(0.05f);
        }
        Fading.LoadScene("mainMenu");
    }

    /// <summary>
    /// Updates the daily login streak in "dailyXP" (1 to 5) and opens the daily XP window when it
    /// is due; "dailyXP_today" records that today's window was shown. An unset day or month
    /// defaults to today, so the first check counts as the same day.
    /// </summary>
    void CheckEveryday()
    {
        // Any change of the stored day or month clears the shown-today flag.
        if (DateTime.Now.Day != PlayerPrefs.GetInt("dailyXP_day", DateTime.Now.Day) ||
            DateTime.Now.Month != PlayerPrefs.GetInt("dailyXP_month", DateTime.Now.Month))
        {
            PlayerPrefs.SetInt("dailyXP_today", 0);
        }
        if (DateTime.Now.Day != 1)
        {

            // On a consecutive day the streak rises, capped at 5, so 2 becomes 3 and 5 stays 5.
            if (DateTime.Now.Day - PlayerPrefs.GetInt("dailyXP_day", DateTime.Now.Day) == 1)
            {
                PlayerPrefs.SetInt("dailyXP_day", DateTime.Now.Day);
                PlayerPrefs.SetInt("dailyXP_month", DateTime.Now.Month);
                DailyXP_go.SetActive(true);
                PlayerPrefs.SetInt("dailyXP_today", 1);
                PlayerPrefs.SetInt("dailyXP", Mathf.Clamp(PlayerPrefs.GetInt("dailyXP") + 1, 1, 5));
            }
            else if (DateTime.Now.Day - PlayerPrefs.GetInt("dailyXP_day", DateTime.Now.Day) == 0 && PlayerPrefs.GetInt("dailyXP_today") == 0)
            {
                // Same day and not yet shown: the window opens once and the streak is unchanged.
                PlayerPrefs.SetInt("dailyXP_day", DateTime.Now.Day);
                PlayerPrefs.SetInt("dailyXP_month", DateTime.Now.Month);
                DailyXP_go.SetActive(true);
                PlayerPrefs.SetInt("dailyXP_today", 1);
            }
            else if (DateTime.Now.Day - PlayerPrefs.GetInt("dailyXP_day", DateTime.Now.Day) > 1)
            {
                // A gap of two or more days within the month resets the streak to 1.
                PlayerPrefs.SetInt("dailyXP_day", DateTime.Now.Day);
                PlayerPrefs.SetInt("dailyXP_month", DateTime.Now.Month);
                DailyXP_go.SetActive(true);
                PlayerPrefs.SetInt("dailyXP_today", 1);
                PlayerPrefs.SetInt("dailyXP", 1);
            }
        }
        else if (PlayerPrefs.GetInt("dailyXP_day", DateTime.Now.Day) == maxInMonth(PlayerPrefs.GetInt("dailyXP_month", DateTime.Now.Month)))
        {

            // On the 1st the streak continues only when the stored day is the last day of the
            // stored month per maxInMonth, so 31 January then 1 February continues.
            PlayerPrefs.SetInt("dailyXP_day", DateTime.Now.Day);
            PlayerPrefs.SetInt("dailyXP_month", DateTime.Now.Month);
            DailyXP_go.SetActive(true);
            PlayerPrefs.SetInt("dailyXP_today", 1);
            PlayerPrefs.SetInt("dailyXP", Mathf.Clamp(PlayerPrefs.GetInt("dailyXP") + 1, 1, 5));
        }
        else
        {
            // On any other 1st the streak restarts at 1.
            PlayerPrefs.SetInt("dailyXP_day", DateTime.Now.Day);
            PlayerPrefs.SetInt("dailyXP_month", DateTime.Now.Month);
            DailyXP_go.SetActive(true);
            PlayerPrefs.SetInt("dailyXP_today", 1);
            PlayerPrefs.SetInt("dailyXP", 1);
        }
    }
    /// <summary>
    /// Enlarges the slot at index dailyXP - 1 to 1.5x and gives it today's colors and label; the
    /// other slots read "day N". bonuses is indexed like days, so it needs at least as many
    /// entries.
    /// </summary>
    void DrawDailyToday()
    {
        for (int i = 0; i < days.Length; i++)
        {
            if (i == (PlayerPrefs.GetInt("dailyXP") - 1))
            {
                days[i].color = dayToday;
                days[i].text = LanguageManager.Instance.GetTextValue("daily_today");
                days[i].transform.localScale = Vector3.one * 1.5f;
                bonuses[i].color = xpToday;
                bonuses[i].text = "×" + XP_Bonus(i + 1).ToString() + "%";
                bonuses[i].transform.localScale = Vector3.one * 1.5f;
            }
            else
            {
                days[i].color = dayNormal;
                days[i].text = LanguageManager.Instance.GetTextValue("daily_day") + " " + (i + 1).ToString();
                days[i].transform.localScale = Vector3.one;
                bonuses[i].color = xpNormal;
                bonuses[i].text = "×" + XP_Bonus(i + 1).ToString() + "%";
                bonuses[i].transform.localScale = Vector3.one;
            }
        }
        UpdateTranslation();
    }
    /// <summary>
    /// Days 2 to 5 map to their DAILY_XP_BONUSES values; day 1 and any other number fall back to
    /// DAY1.
    /// </summary>
    int XP_Bonus(int i)
    {
        switch (i)
        {
            case 2: return (int)DAILY_XP_BONUSES.DAY2;
            case 3: return (int)DAILY_XP_BONUSES.DAY3;
            case 4: return (int)DAILY_XP_BONUSES.DAY4;
            case 5: return (int)DAILY_XP_BONUSES.DAY5;
        }
        return (int)DAILY_XP_BONUSES.DAY1;
    }
    public void DailyClose()
    {
        DailyXP_go.SetActive(false);
    }

    /// <summary>
    /// Derives perHGold from building 0's level (50 at level 1 up to 1000 at level 10) and the gold
    /// built up since the last collection. Example: level 3 (200 per hour) with 5 counted hours
    /// gives +1000 and a fill of 1000 / 1600 = 0.625.
    /// </summary>
    void UpdateGold()
    {
        switch (buildingsDB[0].lvl)
        {
            case 1:
                perHGold = 50;
                break;
            case 2:
                perHGold = 100;
                break;
            case 3:
                perHGold = 200;
                break;
            case 4:
                perHGold = 300;
                break;
            case 5:
                perHGold = 400;
                break;
            case 6:
                perHGold = 500;
                break;
            case 7:
                perHGold = 600;
                break;
            case 8:
                perHGold = 700;
                break;
            case 9:
                perHGold = 800;
                break;
            case 10:
                perHGold = 1000;
                break;
        }
        int offset = 0;
        // needCount returns false when the timestamp cannot be counted, such as another year or a
        // never-set timestamp stored as zeros, and that grants the full maxGoldTime amount.
        if (needCount(PlayerPrefs.GetInt("hour"), PlayerPrefs.GetInt("day"), PlayerPrefs.GetInt("month"), PlayerPrefs.GetInt("year"), out offset))
        {
            if (offset > 0)
            {
                curGold = offset * perHGold;
            }
            else
                curGold = 0;
        }
        else
            curGold = maxGoldTime * perHGold;
        txtGold.text=(curGold > 0 ? "+" : string.Empty) + curGold.ToString();
        imgGold.fillAmount = (float)curGold / (maxGoldTime * perHGold);
        btnGold.interactable = curGold > 0;
        btnGold.GetComponent<Animator>().SetBool("Ready", btnGold.interactable);
        // Coin objects are built only when there is gold to collect; GetCurGold draws from this
        // pool.
        if(btnGold.interactable)
        {
            GoldPool();
        }
    }
    /// <summary>
    /// Releases one coin per half hour of gold, curGold / (perHGold / 2), so 1000 at 200 per hour
    /// gives 10 coins. It then zeroes the gold and stores the current hour, day, month and year as
    /// the new start time for needCount.
    /// </summary>
    public void GetCurGold()
    {
        StartCoroutine(CoinsSpawn(curGold / (perHGold / 2)));
        curGold = 0;
        SM.UpdateMoneyText();
        txtGold.text = (curGold > 0 ? "+" : string.Empty) + curGold.ToString();
        imgGold.fillAmount = curGold / (maxGoldTime * perHGold);
        btnGold.interactable = false;
        PlayerPrefs.SetInt("year", DateTime.Now.Year);
        PlayerPrefs.SetInt("month", DateTime.Now.Month);
        PlayerPrefs.SetInt("day", DateTime.Now.Day);
        PlayerPrefs.SetInt("hour", DateTime.Now.Hour);
        btnGold.GetComponent<Animator>().SetBool("Ready", btnGold.interactable);
    }
    List<GameObject> goldPool = new List<GameObject>();
    /// <summary>
    /// Each coin is created inactive on the first Canvas, placed near coinsMainPosition with the
    /// same random offset from -30 to 29 on both axes, and given a value of perHGold / 2.
    /// </summary>
    void GoldPool()
    {
        Transform tempCanvas = FindObjectOfType<Canvas>().transform;
        int temp = perHGold / 2;
        for (int i = 0; i < curGold / temp; i++)
        {
            goldPool.Add(Instantiate(goldGo));
            goldPool[goldPool.Count - 1].transform.SetParent(tempCanvas);
            goldPool[goldPool.Count - 1].transform.localPosition = coinsMainPosition + (Vector2.one * UnityEngine.Random.Range(-30, 30));
            goldPool[goldPool.Count - 1].GetComponent<BaseCoinsUpper>().value = temp;
            goldPool[goldPool.Count - 1].SetActive(false);
        }
    }
    public Vector2 coinsMainPosition;
    /// <summary>
    /// Keeps GemsSpawn from rebuilding the quest list while CheckTodayQuestsToList is paying out
    /// old quests.
    /// </summary>
    bool CheckQuestsOnGemsSpawn = true;
    /// <summary>
    /// Activates pooled coins from index times - 1 down to 0, one every 0.05 s of real time.
    /// </summary>
    IEnumerator CoinsSpawn(int times)
    {
        while (times > 0)
        {
            goldPool[times - 1].SetActive(true);
            goldPool[times - 1].GetComponent<BaseCoinsUpper>().active = true;
            goldPool[times - 1].GetComponent<BaseCoinsUpper>().Initialize();
            times--;
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }

    /// <summary>
    /// Days per month for the streak and gold checks; February always counts as 28.
    /// </summary>
    int maxInMonth(int month)
    {
        switch (month)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 8:
            case 10:
            case 12: return 31;
            case 2: return 28;
            default: return 30;
        }
    }

    /// <summary>
    /// Returns true and sets offset to the whole hours counted, or returns false when the timestamp
    /// cannot be counted. Same day: offset = now - hour while that is under 12, so 9 then 14 gives
    /// 5. Next day: counts only if the stored hour is after 18 and now is before 12; stored 22 and
    /// now 5 give temp 2, 5 &lt; 10 and offset 7.
    /// </summary>
    bool needCount(int hour, int day, int month, int year, out int offset)
    {
        offset = 0;
        if (year != DateTime.Now.Year)
            return false;
        if ((DateTime.Now.Month - month) == 0)
        {
            if ((DateTime.Now.Day - day) == 0)
            {
                if ((DateTime.Now.Hour - hour) < 12)
                {
                    offset = DateTime.Now.Hour - hour;
                    return true;
                }
                return false;
            }
            else if ((DateTime.Now.Day - day) == 1)
            {
                if (DateTime.Now.Hour < 12 && hour > 18)
                {
                    int temp = 24 - hour;
                    if (DateTime.Now.Hour < (12 - temp))
                    {
                        offset = temp + DateTime.Now.Hour;
                        return true;
                    }
                    return false;
                }
                return false;
            }
            else if ((DateTime.Now.Day - day) > 1)
            {
                return false;
            }
        }
        else if ((DateTime.Now.Month - month) == 1)
        {
            // A month change counts only from the last day of the previous month to the 1st: 31
            // January to 1 February gives 1 - 31 = -30 = -(31 - 1). The hour rule is the same as
            // in the next-day case.
            if ((DateTime.Now.Day - day) == -(maxInMonth(month) - 1))
            {
                int temp = 24 - hour;
                if (DateTime.Now.Hour < (12 - temp))
                {
                    offset = temp + DateTime.Now.Hour;
                    return true;
                }
                return false;
            }
            return false;
        }
        else if ((DateTime.Now.Month - month) > 1)
        {
            return false;
        }
        // Reached when the current month, or the day within the same month, is earlier than the
        // stored one; offset stays 0, so UpdateGold shows nothing to collect.
        return true;
    }

    /// <summary>
    /// Sets every active Text whose GameObject name is a language key. FindObjectsOfType skips
    /// inactive objects, so settings, the reset warning and the exit window are switched on for the
    /// search and restored afterwards.
    /// </summary>
    void UpdateTranslation()
    {
        bool t1 = SettingsGO.activeInHierarchy;
        bool t2 = Warning.activeInHierarchy;
        bool t3 = ExitWindow.activeInHierarchy;
        SettingsGO.SetActive(true);
        Warning.SetActive(true);
        ExitWindow.SetActive(true);
        Text[] temp = FindObjectsOfType<Text>();
        for (int i = 0; i < temp.Length; i++)
        {
            if (LanguageManager.Instance.HasKey(temp[i].name))
            {
                temp[i].text = LanguageManager.Instance.GetTextValue(temp[i].name);
            }
        }
        SettingsGO.SetActive(t1);
        Warning.SetActive(t2);
        ExitWindow.SetActive(t3);
    }
    /// <summary>
    /// Index 1 selects Russian and any other index English; the chosen language's button turns
    /// white and the other gray. The choice is saved and the selected building is redrawn in the
    /// new language.
    /// </summary>
    public void ChangeLang(int index)
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        switch (index)
        {
            case 1:
                LanguageManager.Instance.ChangeLanguage("ru-RU");
                ButRUSSIAN.color = Color.white;
                ButENGLISH.color = Color.gray;
                break;
            default:
                LanguageManager.Instance.ChangeLanguage("en-US");
                ButRUSSIAN.color = Color.gray;
                ButENGLISH.color = Color.white;
                break;
        }
        PlayerPrefs.SetInt("lang", index);
        UpdateTranslation();
        ButtBuilding(selectedIndex);
    }

    public void OnChangeVibration()
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        PlayerPrefs.SetInt("vibration", togVibr.isOn ? 1 : 0);
    }

    public void OnChangeMoveVJ()
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        PlayerPrefs.SetInt("stick", togStick.isOn ? 1 : 0);
    }

    //**********Base functions************
    public void ButtBuilding(int index)
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        // Fills the building panel in one of three states: level 0 shows a buy price (gems if
        // FirstByGems, else coins), levels below levels.Length show the next upgrade price in
        // coins, and higher levels hide the buy button.
        temp = buildingsDB[index];
        selectedIndex = index;
        if (temp == null)
        {
            Debug.LogWarning("Building " + index + " not found");
            return;
        }
        if (LanguageManager.Instance.HasKey("bld_" + temp.nameID))
        {
            nameText.text = LanguageManager.Instance.GetTextValue("bld_" + temp.nameID);
            // The level suffix appears only for bought buildings below the top level, so level 2
            // of 5 gets its number and the short level label.
            if (temp.lvl > 0 && temp.lvl < temp.levels.Length)
                nameText.text += " (" + temp.lvl.ToString() + " " + LanguageManager.Instance.GetTextValue("main_lvl_short") + ")";
        }
        else
            Debug.LogWarning("Name " + index + " not found");
        descText.text = LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID);


        iconImage.sprite = temp.icon;
        if (temp.lvl == 0)
        {
            if (temp.updType == Building.UpdTypes.auto)
            {
                // auto buildings gain 3 per level. The first purchase shows +3, and at lvl 2 the
                // next upgrade shows +9.
                updText.text = " +" + 3 + LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + "_value");
            }
            else
            {
                updText.text = LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + temp.lvl);
            }
            butBuyText.transform.parent.gameObject.SetActive(true);
            butBuyText.text = LanguageManager.Instance.GetTextValue("ui_buyBut");
            // Gem-first buildings are priced in gems only for the first purchase; ButBuy follows
            // the same rule.
            if (temp.FirstByGems)
            {
                butBuyText.transform.parent.GetComponent<Button>().interactable = PlayerPrefs.GetInt("gems") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].gems;
                butPriceText.text = temp.levels[temp.lvl].gems.ToString() + " " + LanguageManager.Instance.GetTextValue("ui_gemsCaps");
            }
            else
            {
                butBuyText.transform.parent.GetComponent<Button>().interactable = PlayerPrefs.GetInt("money") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].price;
                butPriceText.text = temp.levels[temp.lvl].price.ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coinsCaps");
            }

            // Bright text marks an affordable price and dim text one the player cannot pay; gem
            // prices use a green tint in both cases.
            if (temp.FirstByGems && PlayerPrefs.GetInt("gems") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].gems)
            {
                butBuyText.color = new Color(0.8f, 0.8f, 0.8f, 1);
                butPriceText.color = new Color(0.6f, 0.8f, 0.1f, 1);
            }
            else if (!temp.FirstByGems && PlayerPrefs.GetInt("money") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].price)
            {
                butBuyText.color = new Color(0.8f, 0.8f, 0.8f, 1);
                butPriceText.color = new Color(0.8f, 0.8f, 0.8f, 1);
            }
            else if (temp.FirstByGems)
            {
                butBuyText.color = new Color(0.4f, 0.4f, 0.4f, 1);
                butPriceText.color = new Color(0.3f, 0.4f, 0, 1);
            }
            else
            {
                butBuyText.color = new Color(0.4f, 0.4f, 0.4f, 1);
                butPriceText.color = new Color(0.4f, 0.4f, 0.4f, 1);
            }
        }
        else if (temp.lvl < temp.levels.Length)
        {

            if (temp.updType == Building.UpdTypes.auto)
            {
                updText.text = LanguageManager.Instance.GetTextValue("ui_nextUpd") + ":  +" + ((temp.lvl + 1) * 3) + LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + "_value");
            }
            else if (temp.updType == Building.UpdTypes.manual || temp.lvl == 1)
            {
                // Manual buildings, and other non-auto ones at level 1, read a text key ending in
                // the level number; the rest show the generic character text with the next level
                // number.
                updText.text = LanguageManager.Instance.GetTextValue("ui_nextUpd") + ": " + LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + temp.lvl);
            }
            else
            {
                updText.text = LanguageManager.Instance.GetTextValue("ui_nextUpd") + ": " + LanguageManager.Instance.GetTextValue("bld_dsc_char") + " " + (temp.lvl + 1);
            }
            butBuyText.transform.parent.gameObject.SetActive(true);
            butBuyText.transform.parent.GetComponent<Button>().interactable = PlayerPrefs.GetInt("money") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].price;
            butBuyText.text = LanguageManager.Instance.GetTextValue("ui_updBut");
            butPriceText.text = temp.levels[temp.lvl].price.ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coinsCaps");
            if (PlayerPrefs.GetInt("money") >= buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].price)
            {
                butBuyText.color = new Color(0.8f, 0.8f, 0.8f, 1);
                butPriceText.color = new Color(0.8f, 0.8f, 0.8f, 1);
            }
            else
            {
                butBuyText.color = new Color(0.4f, 0.4f, 0.4f, 1);
                butPriceText.color = new Color(0.4f, 0.4f, 0.4f, 1);
            }


        }
        else
        {

            // At the top level the buy button is hidden, and updText ends on the max-level text.
            butBuyText.transform.parent.gameObject.SetActive(false);

            if (temp.updType == Building.UpdTypes.auto)
            {
                updText.text = "+" + (temp.lvl * 3) + LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + "_value");
            }
            else
            {
                updText.text = LanguageManager.Instance.GetTextValue("bld_dsc_" + temp.nameID + (temp.lvl - 1));
            }
            updText.text = LanguageManager.Instance.GetTextValue("ui_skills_max");
        }
        // LoadBuilding runs on every redraw so the building matches its saved state.
        temp.LoadBuilding();
    }
    public void ButBuy()
    {
        // Gems are charged only for a gem-first building at level 0; every later level costs
        // coins.
        bool FBG = buildingsDB[selectedIndex].FirstByGems && (buildingsDB[selectedIndex].lvl == 0);
        int temp = FBG ? buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].gems : buildingsDB[selectedIndex].levels[buildingsDB[selectedIndex].lvl].price;
        // When the player cannot afford it, nothing happens, not even a sound.
        if (FBG ? PlayerPrefs.GetInt("gems") >= temp : PlayerPrefs.GetInt("money") >= temp)
        {
            if (SFX)
                SFX.PlaySFX(UI_effect, SFX.transform.position);
            if (FBG)
            {
                PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - temp);
                // Reports the spent amount to Play Games as an event value, cast to uint.
                AdManager.PlayGamesSendEvent("YOUR_GEMS_SPENT_UPGRADING_EVENT_ID", (uint)temp);
            }
            else
            {
                PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - temp);
                AdManager.PlayGamesSendEvent("YOUR_COINS_SPENT_UPGRADING_EVENT_ID", (uint)temp);
            }
            // After the level rises, every building reloads, the panel redraws with the next price
            // and the money display refreshes.
            buildingsDB[selectedIndex].UpBuilding();
            UpdateBuildStates();
            ButtBuilding(selectedIndex);
            SM.UpdateMoneyText();
        }
    }
    void UpdateBuildStates()
    {

        foreach (Building b in buildingsDB)
        {
            b.LoadBuilding();
        }

    }
    public void ButNext()
    {
        // Disabling first also stops the gamepad path in Update from starting another load.
        GameObject.Find("ButtonNext").GetComponent<Button>().interactable = false;
        Fading.LoadScene("characters", false);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);

    }
    /// <summary>
    /// Erases every saved preference and returns to the main menu.
    /// </summary>
    public void ButResetAll()
    {
        PlayerPrefs.DeleteAll();
        Fading.LoadScene("mainMenu");
    }

    public void ButResetWarning(bool show)
    {
        Warning.SetActive(show);
    }

    /// <summary>
    /// Starts Play Games sign-in if needed but opens the achievements UI at once, without waiting
    /// for the result.
    /// </summary>
    public void ShowAchievements()
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        if (!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool authenticated) =>
            {
            });
        }
        Social.ShowAchievementsUI();
    }
    /// <summary>
    /// Same flow as ShowAchievements, for the leaderboard UI.
    /// </summary>
    public void ShowLeadership()
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        if (!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool authenticated) =>
            {
            });
        }
        Social.ShowLeaderboardUI();
    }

    //*******UI Screens**********
    [Header("Settigns")]
    public GameObject SettingsGO;
    /// <summary>
    /// ChangeLang tints this and ButRUSSIAN white or gray to mark the active language.
    /// </summary>
    public Image ButENGLISH;
    public Image ButRUSSIAN;
    public void ShowSettings(bool show)
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        SettingsGO.SetActive(show);
        UpdateSettingsScreen();
    }
    /// <summary>
    /// Opens the invite window while the invite is unanswered, otherwise the link chooser.
    /// </summary>
    public void Comunity()
    {
        if (CheckInvite())
            ShowInvite(true);
        else
            SetComunityScreen.SetActive(true);
    }
    /// <summary>
    /// Index -1 opens the link for the saved language and 0 to 2 open fixed links; other values
    /// open nothing. The gem reward is given once, because "invite" becomes -1, and CheckInvite
    /// then hides the indicator.
    /// </summary>
    public void ComunityConfirm(int index = -1)
    {
        if (index == -1)
        {
            Application.OpenURL("http://" + ((PlayerPrefs.GetInt("lang")==1)? "www.community.example/archives/3662" : "www.community.example/archives/3662"));
        }
        else if (index == 0)
        {
            Application.OpenURL("http://www.community.example/archives/3662");
        }
        else if (index == 1)
        {
            Application.OpenURL("http://www.community.example/archives/3662");
        }
        else if (index == 2)
        {
            Application.OpenURL("http://www.community.example/archives/3662");
        }
        if (PlayerPrefs.GetInt("invite") != -1)
        {
            PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 888888);
            SM.UpdateMoneyText();
            PlayerPrefs.SetInt("invite", -1);
        }
        CheckInvite();
        InviteWindow.SetActive(false);
        SetComunityScreen.SetActive(false);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void ComunityClose()
    {
        SetComunityScreen.SetActive(false);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    /// <summary>
    /// With the rating invite unanswered it shows that window; otherwise it opens the store page at
    /// once.
    /// </summary>
    public void SupportMessage()
    {
        if (CheckRateInvite())
            ShowRateInvite(true);
        else
            SupportConfirm();

        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    /// <summary>
    /// Works like the invite reward: gems are added while "rate" is not -1, then "rate" becomes -1
    /// and CheckRateInvite hides the indicator.
    /// </summary>
    void SupportConfirm()
    {
        Application.OpenURL("http://" + googlePlayFREE);
        if (PlayerPrefs.GetInt("rate") != -1)
        {
            PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 8888);
            SM.UpdateMoneyText();
            PlayerPrefs.SetInt("rate", -1);
        }
        CheckRateInvite();
        InviteRateWindow.SetActive(false);
    }
    public void ExitCancel()
    {
        ExitWindow.SetActive(false);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    /// <summary>
    /// Flushes preferences and, with autosave on, starts a cloud save before quitting.
    /// </summary>
    public void ExitButton()
    {
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
        PlayerPrefs.Save();
        if (PlayerPrefs.GetInt("Autosave") == 1)
            CloudSave();
        Application.Quit();
    }
    /// <summary>
    /// Values 0 to 2 line up with the indexes of settinsScreens and settinsButtons.
    /// </summary>
    public enum SettingsStates { MAIN, INPUT, SOUND };
    public SettingsStates setState;
    /// <summary>
    /// The index is cast straight to SettingsStates, so 0 is MAIN, 1 INPUT and 2 SOUND.
    /// </summary>
    public void ChangeSetState(int index)
    {
        setState = (SettingsStates)index;
        UpdateSettingsScreen();
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public GameObject[] settinsScreens;
    public Animator[] settinsButtons;
    public Slider brightnessSlider;
    public Image[] inputTypesButtons;
    public GameObject[] inputTypesScreens;
    /// <summary>
    /// Keeps SettingsGO's active state but switches it on for the update so UpdateTranslation can
    /// find the texts inside it. settinsButtons needs an entry for every screen.
    /// </summary>
    void UpdateSettingsScreen()
    {
        bool temp = SettingsGO.activeInHierarchy;
        SettingsGO.SetActive(true);
        for (int i = 0; i < settinsScreens.Length; i++)
        {
            settinsButtons[i].SetBool("Selected", i == (int)setState);
            settinsScreens[i].SetActive(i == (int)setState);
        }
        UpdateTranslation();
        SettingsGO.SetActive(temp);
    }

    public GameObject[] inputGO;
    public InputTypes inputType;
    /// <summary>
    /// Saves the index in "input" and highlights only the matching button and screen. Choosing
    /// GAMEPAD applies the hide and minimal-UI toggles again, and every active ActiveIfGamepad
    /// object gets show set to true only for the gamepad.
    /// </summary>
    public void ChangeInputType(int index)
    {
        inputType = (InputTypes)index;
        for (int i = 0; i < inputTypesButtons.Length; i++)
        {
            inputTypesButtons[i].color = (i == index) ? Color.white : Color.grey;
            inputTypesButtons[i].GetComponentInChildren<Text>(true).color = (i == index) ? Color.white : Color.grey;
            inputTypesScreens[i].SetActive(i == index);
        }
        PlayerPrefs.SetInt("input", index);
        if (index == (int)InputTypes.GAMEPAD)
        {
            GamepadUI_hide();
            GamepadUI_min();
        }
        ActiveIfGamepad[] gams = FindObjectsOfType<ActiveIfGamepad>();
        foreach (ActiveIfGamepad a in gams)
        {
            a.show = index == (int)InputTypes.GAMEPAD;
        }
        UpdateTranslation();
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public Toggle toggleDirArrow, toggleLoadAds;
    public void ChangeDirArrow()
    {
        PlayerPrefs.SetInt("dirArrow", toggleDirArrow.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }

    /// <summary>
    /// Turning loading on saves 1 and starts loading a rewarded ad. Turning it off only opens
    /// loadAdsWarning; the preference changes in LoadAdsDisableConfirm.
    /// </summary>
    public void ChangeLoadAds()
    {
        if (toggleLoadAds.isOn)
        {
            PlayerPrefs.SetInt("loadAds", 1);
            FindObjectOfType<AdManager>().RewardedStartLoad();
            
        }
        else
        {
            loadAdsWarning.SetActive(true);
        }
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public GameObject loadAdsWarning;
    public void LoadAdsDisableConfirm()
    {
        PlayerPrefs.SetInt("loadAds", 0);
        loadAdsWarning.SetActive(false);
    }
    /// <summary>
    /// Backs out of the disable prompt by switching the toggle back on and keeping "loadAds" at 1.
    /// </summary>
    public void LoadAdsDisableCancel()
    {
        toggleLoadAds.isOn = true;
        PlayerPrefs.SetInt("loadAds", 1);
        loadAdsWarning.SetActive(false);
    }

    public Toggle toggleImEffects, toggleShowFPS, togglePopups;
    public void ChangeImEffects()
    {
        PlayerPrefs.SetInt("imEffects", toggleImEffects.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void ChangeFPS()
    {
        PlayerPrefs.SetInt("fps", toggleShowFPS.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void ChangePopups()
    {
        PlayerPrefs.SetInt("popup", togglePopups.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }

    public Slider sliderSensivity, sliderArrowsSize;
    public void ChangeSensivity()
    {
        PlayerPrefs.SetFloat("sens", sliderSensivity.value);
    }
    public void ChangeArrowsSize()
    {
        PlayerPrefs.SetFloat("arrows", sliderArrowsSize.value);
    }
    public Toggle togglePushes;
    public void ChangePushes()
    {
        PlayerPrefs.SetInt("push", togglePushes.isOn ? 1 : 0);
    }
    #region
    public Toggle toggleHideUI, toggleMinUI, toggleMobsCounter, toggleCamOffset, toggleFPS_limit;
    public Slider sliderCamSmooth;

    MovementArrows MA;
    CameraController CC;
    /// <summary>
    /// While UI hiding is on, the minimal-UI toggle is locked, and GamepadUI_min leaves "uiMin"
    /// unchanged.
    /// </summary>
    public void GamepadUI_hide()
    {
        PlayerPrefs.SetInt("uiHide", toggleHideUI.isOn ? 1 : 0);
        if (toggleHideUI.isOn)
        {
            toggleMinUI.interactable = false;
        }
        else
        {
            toggleMinUI.interactable = true;
        }
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void GamepadUI_min()
    {
        if (!toggleHideUI.isOn)
        {
            PlayerPrefs.SetInt("uiMin", toggleMinUI.isOn ? 1 : 0);
            if (SFX)
                SFX.PlaySFX(UI_effect, SFX.transform.position);
        }
    }

    public void ChangeMobsCounter()
    {
        PlayerPrefs.SetInt("uiMobsC", toggleMobsCounter.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void ChangeSmooth()
    {
        PlayerPrefs.SetFloat("CamSmooth", sliderCamSmooth.value);
    }
    public void ChangeSmartCamera()
    {
        PlayerPrefs.SetInt("camSmart", toggleCamOffset.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    /// <summary>
    /// On caps the frame rate at 30, off at 60, applied immediately through
    /// Application.targetFrameRate.
    /// </summary>
    public void ChangeFPS_limit()
    {
        PlayerPrefs.SetInt("targetFPS", toggleFPS_limit.isOn ? 30 : 60);
        Application.targetFrameRate = PlayerPrefs.GetInt("targetFPS", 30);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    #endregion
    public void OnChangeStickRun()
    {
        PlayerPrefs.SetInt("run", togStickRun.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
    public void OnChangeAutosave()
    {
        PlayerPrefs.SetInt("Autosave", togAutosave.isOn ? 1 : 0);
        if (SFX)
            SFX.PlaySFX(UI_effect, SFX.transform.position);
    }
}
