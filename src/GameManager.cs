/*
 * Runs one dungeon, arena or town scene. Awake and Start set the screen, pick a music track, load
 * saved progress and settings from PlayerPrefs and build the boss arena grid when needed. Each
 * frame Update measures FPS, moves pending money into the counter and routes keyboard, mouse and
 * gamepad input to pause, inventory, use and heal. All of these go through ChangeState, which ties
 * each screen state to Time.timeScale and the visible panels. Mob deaths arrive through
 * CheckMobsOnFloor and CreateLoot; player death goes through ReloadDungeon to either a
 * resurrection or the animated death tally. Leaving or quitting writes the run's results back
 * through SavePrefs and ExitPrefs.
 */
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Scene controller that fetches PlayerInputManager, WorldGrid, DungeonSaving and InventoryTabs
/// with GetComponent or GetComponentInChildren, so those components are expected on this GameObject
/// or under it.
/// </summary>
public class GameManager : MonoBehaviour {
    /// <summary>
    /// When true, StartInv1 shows the location name and floor as a message 0.6 seconds after Start.
    /// </summary>
    public bool ShowLocationTitle = true;
    /// <summary>
    /// Applied in Awake as a fullscreen resolution; both components are truncated to int.
    /// </summary>
    public Vector2 resolution = new Vector2(1280, 800);

    /// <summary>
    /// ChangeState maps GAME to a timeScale of 1, and every other listed state to 0.
    /// </summary>
    public enum ScreenStates { GAME, PAUSE, INVENTORY, DEATHSCREEN, INPUT_SETTINGS, OTHER };
    public ScreenStates screenState;
    /// <summary>
    /// The int value of the selected state indexes both settinsScreens and settinsButtons in
    /// UpdateSettingsScreen.
    /// </summary>
    public enum SettingsStates { MAIN, INPUT, SOUND };
    public SettingsStates setState;
    /// <summary>
    /// The int value is stored under "input" and indexes inputTypesButtons and inputTypesScreens;
    /// only STICK and ARROWS also index inputGO.
    /// </summary>
    public enum InputTypes { STICK, ARROWS, GAMEPAD };
    public InputTypes inputType;

    public bool isTutorial = false;

    public GameObject CAMERA;
    public GameObject AudioListenerGO;

    [Header("Usable Objects")]
    public Button UseButton;
    /// <summary>
    /// Object that the Use button and the E or JoystickButton3 key act on. SetIUO sets it, and
    /// CheckIUO or DisableIUO clears it. UseIUO also clears it when the object's disableButtonOnUse
    /// is set.
    /// </summary>
    public UsableObject usableObjectTarget;
    public GameObject TextBox;

    [Header("Misc")]
    public Text curMoneyText, moneyModText;
    Animator moneyModAnim;
    public Text messageText;
    Animator messageAnim;
    /// <summary>
    /// Loaded from "curDeep" with a default of 1. Shown after the location name everywhere except
    /// in boss arenas.
    /// </summary>
    public int curDungLvl = 1;
    public Text locationName, locationNameDeath;
    public int curMoney;
    /// <summary>
    /// Coins earned but not yet shown: Update moves one of them per frame into curMoney once
    /// nextMoney has passed. SavePrefs and the death tally add it back in, so pending coins are
    /// never lost.
    /// </summary>
    public int moneyMod;
    /// <summary>
    /// Money at the start of the run, read back from the "moneyDefault" key in DeathScreen to work
    /// out how many coins the run earned.
    /// </summary>
    int moneyDefault;
    public int gemsDefault, curGems;
    public Locations location;
    /// <summary>
    /// Boss arenas build their own grid in Awake, hide the floor number, disable save-and-exit and
    /// use different floor-clear rules in CheckMobsOnFloor.
    /// </summary>
    public bool BossArena;
    public Vector2 bossArenaGridSize;
    /// <summary>
    /// While true, OnApplicationQuit also runs ExitPrefs, which ends the run. Saving the floor sets
    /// it to false so quitting keeps the saved run, and regaining focus sets it back to true.
    /// </summary>
    private bool deleteKey = true;
    public Character playerChar;
    /// <summary>
    /// UpdateBloodList prunes entries whose objects have been destroyed.
    /// </summary>
    [HideInInspector]public List<GameObject> bloodsGo = new List<GameObject>();
    /// <summary>
    /// Mobs still alive on this floor. CheckMobsOnFloor removes each one as it dies, and an empty
    /// list marks the floor as cleared; the mob counter and KillThemAll read it too.
    /// </summary>
    public List<GameObject> mobsGo = new List<GameObject>();
    /// <summary>
    /// Time after which pending money starts moving; each AddMoney call pushes it 0.5 seconds
    /// ahead.
    /// </summary>
    float nextMoney;
    /// <summary>
    /// Prefabs of rare drops that this floor can still give; CreateLoot removes each one it hands
    /// out.
    /// </summary>
    public List<GameObject> dropOnThisFloor;
    public GameObject gemGo;
    /// <summary>
    /// Total shown after the slash in the mob counter, for example "12/20" with 12 mobs left.
    /// </summary>
    public int mobsCount;
    /// <summary>
    /// Chance per kill of rolling a rare drop; 0.005 is on average one roll in 200 kills.
    /// </summary>
    public float chanceGenerate = 0.005f;

    /// <summary>
    /// Mirrors the floating-popup toggle and is saved under "popupFloat".
    /// </summary>
    public bool floatValues;

    [Header("UI")]
    public GameObject StairsArrow;
    public GameObject PauseGO;
    public GameObject InventoryGO;
    public Animator DeathScreenAnim;
    public Text[] deathResults;
    public Button ButRes, ButLeave;
    public GameObject LeaveWarning;
    public GameObject HelloWorldGo;
    public GameObject SaveWarning;
    public Button ButtonExitAndSave;
    UI_RightTopBar rightBar;

    [Header("Settings")]
    public bool toMouseRotation = false;
    public GameObject SettingsGO;
    public Image ButENGLISH, ButRUSSIAN;
    /// <summary>
    /// Indexed by SettingsStates, in parallel with settinsButtons.
    /// </summary>
    public GameObject[] settinsScreens;
    public Animator[] settinsButtons;
    public Slider brightnessSlider;
    public Image[] inputTypesButtons;
    public GameObject[] inputTypesScreens;
    /// <summary>
    /// Entries 0 and 1 follow the STICK and ARROWS input types. Entry 2 is shown in the full
    /// gamepad layout and entry 3 in the minimal layout, as set by GamepadUI_hide and
    /// GamepadUI_min.
    /// </summary>
    public GameObject[] inputGO;
    public Toggle toggleImEffects, toggleShowFPS,
        togglePopups, toggleHideUI, toggleMinUI, toggleMobsCounter,
        toggleCamOffset, toggleFPS_limit, toggleCamShake, toggleFloats,
        toggleDirArrow;
    public Slider sliderSensivity, sliderArrowsSize, sliderCamSmooth;
    public Text mobCountText;
    public InventoryManager Inventory;
    public GameObject InvNew;
    public GameObject HealButton;
    public TutorialManager Tutor;

    [Header("Audio")]
    public AudioClip[] ScoreSound;
    public AudioClip UseStairsSFX, ShowFloorNameSound;
    public SFXController SFX;

    PlayerInputManager PIM;
    bool showFPS;
    public Text fpsText;
    /// <summary>
    /// FPS is averaged over this many seconds, so the readout refreshes about twice per second of
    /// game time.
    /// </summary>
    float updateInterval = 0.5f;
    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval

    public Debuff AttackDebuff;
    public WorldGrid WG;

    AnalyticsManager analyticsManager;
    public QuestManager QM;
    [HideInInspector]public Door doorObj;
    public int activeLoot;
    /// <summary>
    /// Set in Start; the fast-clear achievement compares the clear time against it (45 seconds).
    /// </summary>
    float timeFloorStart;

    /// <summary>
    /// Set by a mouse press or Jump. The death tally reads it to jump a counting row straight to
    /// its final value, then clears it.
    /// </summary>
    bool InputPress;
    float yButtonTime;
    List<float> FPS_list = new List<float>();
    float fpsNextToList;
    /// <summary>
    /// Last averaged FPS; it is updated even while the readout is hidden.
    /// </summary>
    public float fps;
    string format;
    /// <summary>
    /// Ensures ReloadDungeon handles a death only once; the resurrection coroutine resets it.
    /// </summary>
    public bool deathOnce;

    MovementArrows MA;
    public CameraController CC;

    public Slider skillsButtonsSize;
    public Slider skillsButtonsAlpha;
    public Text skillsButtonsSizeText;
    public Text skillsButtonsAlphaText;
    public GameObject stickSetComplete;
    public Image[] skillsButtons, skillsButtonsIcons;
    /// <summary>
    /// Fallbacks for the skill-button sliders in LoadPrefs, and the values StickSettingsReset
    /// restores.
    /// </summary>
    public float defaultSkillScale, defaultSkillAlpha;

    [Header("CHEATS")]
    public bool showCheats;
    public Toggle imTog;
    public Toggle opTog;
    /// <summary>
    /// Player values saved by the cheat toggles so switching them off restores the originals.
    /// </summary>
    float oldDamage, oldCD;

    /// <summary>
    /// Sets up the scene before any Start runs, so other components see the music, camera and grid
    /// already prepared.
    /// </summary>
    private void Awake() {
        Screen.SetResolution((int)resolution.x, (int)resolution.y, true);
        PIM = GetComponent<PlayerInputManager>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
        rightBar = GetComponentInChildren<UI_RightTopBar>();

        // Awake later finds the MusicController under the CameraController, so the CAMERA prefab
        // is created only when no MusicController exists yet in the scene.
        if (FindObjectOfType<MusicController>() == null) {
            Instantiate(CAMERA);
        }
        // A track is chosen only while MusicState is 0; otherwise the music already playing is
        // left alone. Locations that are not listed fall to the default case and get the dungeon
        // track.
        if (FindObjectOfType<MusicController>().MusicState == 0) {
            switch (location) {
                case Locations.catacombs:
                default:
                case Locations.crypt:
                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.DUNGEON);
                    break;
                case Locations.catacombsBoss:
                case Locations.prisonBoss:
                case Locations.altarBoss:
                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.BOSS);
                    break;
                case Locations._shop:
                case Locations.town:
                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.CAMP);
                    break;
                case Locations._ambush:
                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.DUNGEON_EVENT);
                    break;
            }
            FindObjectOfType<CameraController>().GetComponentInChildren<MusicController>().Init();
        }
        FindObjectOfType<CameraController>().enabled = true;
        QM = FindObjectOfType<QuestManager>();
        LeaveWarning.SetActive(false);
        SaveWarning.SetActive(false);
        ButtonExitAndSave.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_exitSave");
        // Without the Ultimate flag, or in a boss arena, the save-and-exit button gets a grey note
        // and is disabled. UpdateTranslation rebuilds the same text because its own pass would
        // overwrite the button label.
        if (PlayerPrefs.GetInt("Ultimate") == 0) {
            Text t = ButtonExitAndSave.GetComponentInChildren<Text>();
            t.text += "\n<size=18><color=GREY>" + LanguageManager.Instance.GetTextValue("ui_exitSaveUltimate") + "\n</color></size>";
            ButtonExitAndSave.interactable = false;
        } else if (BossArena) {
            Text t = ButtonExitAndSave.GetComponentInChildren<Text>();
            t.text += "\n<size=18><color=GREY>" + LanguageManager.Instance.GetTextValue("ui_exitSaveBossArena") + "\n</color></size>";
            ButtonExitAndSave.interactable = false;
        }
        // Makes sure the "CurLocation" key exists, with 0 as its first value.
        if (!PlayerPrefs.HasKey("CurLocation")) {
            PlayerPrefs.SetInt("CurLocation", 0);
        }
        UseButton.gameObject.SetActive(false);
        moneyModAnim = moneyModText.GetComponent<Animator>();
        messageAnim = messageText.GetComponent<Animator>();
        DeathScreenAnim.gameObject.SetActive(false);
        // Runs after the Animators are fetched and before the settings panel is hidden, so the
        // settings controls are still reachable while LoadPrefs applies them.
        LoadPrefs();
        SettingsGO.SetActive(false);
        HealButton.SetActive(false);
        stickSetComplete.SetActive(false);
        CheckDoors();
        // FirstAwakeTime is stamped only while the FirstAwake flag is 0; ExitPrefs resets that
        // flag at the end of every run.
        if (PlayerPrefs.GetInt("FirstAwake") == 0) {
            PlayerPrefs.SetFloat("FirstAwakeTime", Time.time);
        }
        // A boss arena initialises and generates a grid of bossArenaGridSize cells. Other scenes
        // instead hand camera control to the CameraController.
        if (BossArena) {
            WG = GetComponent<WorldGrid>();
            WG.InitGrid((int)bossArenaGridSize.x, (int)bossArenaGridSize.y);
            WG.GenerateGrid((int)bossArenaGridSize.x, (int)bossArenaGridSize.y);
        } else {
            FindObjectOfType<CameraController>().controled = true;
        }
        toMouseRotation = false;
    }
    // Use this for initialization
    void Start() {
        // Switches the inventory panel on and off five times, so any enable and disable handlers
        // under it run before it is first opened; it ends inactive.
        for (int i = 0; i < 5; i++) {
            InventoryGO.SetActive(true);
            InventoryGO.SetActive(false);
        }
        // For example, with location crypt and curDungLvl 3, the text is the translated location
        // name, a space, the translated short level label and 3. In a boss arena it is the name
        // alone.
        locationName.text = LanguageManager.Instance.GetTextValue("locations_" + location.ToString()) + (!BossArena ? " " + LanguageManager.Instance.GetTextValue("main_lvl_short") + curDungLvl: string.Empty);
        // On the first town visit with no finished raids, the welcome panel opens with time
        // frozen. The flag makes sure it appears only once, and HelloWorldClose resumes play.
        if (location == Locations.town && HelloWorldGo != null && PlayerPrefs.GetInt("helloWorld") == 0 && PlayerPrefs.GetInt("maxRaids") == 0) {
            HelloWorldGo.SetActive(true);
            Time.timeScale = 0;
            PlayerPrefs.SetInt("helloWorld", 1);
        } else {
            if (HelloWorldGo != null) {
                HelloWorldGo.SetActive(false);
            }
            ChangeState(ScreenStates.GAME);
        }
        // Boss arenas keep their own camera placement; other scenes snap the camera onto the
        // player.
        if (!BossArena) {
            FindObjectOfType<CameraController>().transform.position = FindObjectOfType<PlayerController>().transform.position;
        }
        SFX = FindObjectOfType<SFXController>();
        // Marks the new floor as not yet cleared; CheckMobsOnFloor sets it to 1.
        PlayerPrefs.SetInt("thisIsClear", 0);
        timeFloorStart = Time.time;
        timeleft = updateInterval;
        // Invoke runs on scaled time. While the welcome panel holds timeScale at 0, the title
        // message and the quest condition wait until the panel closes.
        Invoke("StartInv1", 0.6f);
    }
    void StartInv1() {
        if (ShowLocationTitle) {
            ShowMessage(LanguageManager.Instance.GetTextValue("locations_" + location.ToString()) + (!BossArena ? " " + LanguageManager.Instance.GetTextValue("main_lvl_short") + curDungLvl : string.Empty), ShowFloorNameSound);
        }
        Invoke("StartInv2", 3);
    }
    /// <summary>
    /// Tells the quest manager that the player reached this location and floor.
    /// </summary>
    void StartInv2() {
        QM.SendCondition(QuestTypes.MOVE_TO_FLOOR, location.ToString(), curDungLvl);
    }
    /// <summary>
    /// Button handler for the welcome panel; it undoes the time freeze set in Start.
    /// </summary>
    public void HelloWorldClose() {
        HelloWorldGo.SetActive(false);
        Time.timeScale = 1;
        ChangeState(ScreenStates.GAME);
    }

    // Update is called once per frame
    void Update() {
        // Each frame adds timeScale divided by the real frame time. At timeScale 1 and 60 frames
        // per second, each frame adds 60, and after 0.5 seconds about 30 frames average to 60.
        // Because timeleft shrinks by scaled time, the readout stops refreshing while timeScale is
        // 0.
        if (fpsText != null) {
            timeleft -= Time.deltaTime;
            accum += Time.timeScale / Time.unscaledDeltaTime;
            ++frames;

            // The text object is always kept active; when showFPS is off, only its text is
            // blanked.
            if (!fpsText.gameObject.activeInHierarchy) {
                fpsText.gameObject.SetActive(true);
            }

            if (timeleft <= 0.0) {
                fps = accum / frames;
                if (showFPS) {
                    format = System.String.Format("{0:F0}", fps);
                    fpsText.text = format;
                    // Below 10 FPS the text is red, from 10 to just under 25 it is yellow, and
                    // from 25 up it is green.
                    if (fps < 10) {
                        fpsText.color = Color.red;
                    } else if (fps < 25) {
                        fpsText.color = Color.yellow;
                    } else {
                        fpsText.color = Color.green;
                    }
                } else {
                    fpsText.text = string.Empty;
                }
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }
        // On the death screen, a mouse press skips the counting animation. Gamepad button 0 or 1
        // leaves once the Leave button is visible, and the return skips the rest of Update for
        // that frame.
        if (screenState == ScreenStates.DEATHSCREEN) {
            if (Input.GetMouseButtonDown(0)) {
                InputPress = true;
            } else if (Input.GetMouseButtonUp(0)) {
                InputPress = false;
            }
            if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1)) {
                if (ButLeave.gameObject.activeInHierarchy) {
                    ButtonLeave();
                }
                return;
            }
        }
        // Jump has a fixed priority: leave if possible, else heal if the heal button is shown,
        // else mark a skip press.
        if (Input.GetButtonDown("Jump")) {
            if (ButLeave.gameObject.activeInHierarchy) {
                ButtonLeave();
            } else if (HealButton.activeInHierarchy) {
                HealMe();
            } else {
                InputPress = true;
            }
        }
        // The player is picked up on the first frame a Player-tagged object exists. On a fresh run
        // ("newDungeon" 0), its level and the money are stored as baselines for the death tally.
        // The flag then blocks this until ExitPrefs resets it.
        if (playerChar == null && GameObject.FindGameObjectWithTag("Player")) {
            playerChar = FindObjectOfType<Character>();
            ChangeImEffects();
            playerChar.HP_reg = 0.1f;
            if (PlayerPrefs.GetInt("newDungeon", 0) == 0) {
                PlayerPrefs.SetInt("skillsDefault", playerChar.lvl);
                PlayerPrefs.SetInt("moneyDefault", curMoney);
                PlayerPrefs.SetInt("newDungeon", 1);
                if (analyticsManager) {
                    analyticsManager.StartTimer();
                }
            }
        }
        // Moves one coin per frame. For example, AddMoney(30) at time t leaves the counter
        // unchanged until t + 0.5, then moves the 30 coins over the next 30 frames.
        if (moneyMod >= 1 && Time.time > nextMoney) {
            curMoney++;
            moneyMod--;
        }
        // The Animator parameter is set only while the money panel is active in the hierarchy.
        if (moneyModText.transform.parent.parent.gameObject.activeInHierarchy) {
            moneyModAnim.SetBool("Up", moneyMod >= 1);
        }
        curMoneyText.text = curMoney.ToString();
        moneyModText.text = "+" + moneyMod.ToString();
        // Key routing depends on the state: Cancel or JoystickButton11 closes the inventory, and
        // JoystickButton10 closes settings before the pause menu. In GAME, Tab or JoystickButton11
        // opens the inventory, and E or JoystickButton3 uses the current target.
        if (screenState == ScreenStates.INVENTORY) {
            if (Input.GetKeyDown(KeyCode.JoystickButton11) || Input.GetButtonDown("Cancel")) {
                ShowInventory(false);
            }
        } else
        if (screenState == ScreenStates.PAUSE) {
            if (Input.GetKeyDown(KeyCode.JoystickButton10)) {
                if (SettingsGO.activeInHierarchy) {
                    ShowSettings(false);
                } else {
                    ShowPauseMenu(false);
                }
            }
        } else if (screenState == ScreenStates.GAME) {
            if (Input.GetKeyDown(KeyCode.JoystickButton10)) {
                ShowPauseMenu(true);
            } else if (Input.GetKeyDown(KeyCode.JoystickButton11) || Input.GetKeyDown(KeyCode.Tab)) {
                ShowInventory(true);
            }
            if (Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown(KeyCode.E)) {
                if (usableObjectTarget) {
                    UseIUO();
                }
            }
        }
        // Escape runs after the routing above. It pauses from GAME and returns to GAME from any
        // other state, including the inventory and the death screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ScreenStates state;
            if (screenState == ScreenStates.GAME) {
                state = ScreenStates.PAUSE;
            } else {
                state = ScreenStates.GAME;
            }
            ChangeState(state);
        }
        // Jump was already handled above, and HealMe hides the heal button, so one press cannot
        // heal twice. The Arrows Y axis must read exactly 1.
        if (Input.GetAxis("Arrows Y") == 1 || Input.GetButtonDown("Jump")) {
            if (HealButton.activeInHierarchy) {
                HealMe();
            }
        }
    }
    private void FixedUpdate() {
        // Keeps the new-item badge in step with the "NewItem" key, which ShowInventory clears.
        if (!InvNew.activeInHierarchy && PlayerPrefs.GetInt("NewItem") == 1) {
            InvNew.SetActive(true);
        } else if (InvNew.activeInHierarchy && PlayerPrefs.GetInt("NewItem") == 0) {
            InvNew.SetActive(false);
        }
        // The counter shows "left/total" only when the toggle is on, mobs remain and the scene is
        // not a boss arena.
        if (toggleMobsCounter.isOn && mobsGo.Count > 0 && !BossArena) {
            mobCountText.text = mobsGo.Count + "/" + mobsCount;
        } else {
            mobCountText.text = string.Empty;
        }
    }

    /// <summary>
    /// Reads progress, then settings. Each settings control is set from its saved value, with the
    /// defaults as the second argument, and is then pushed through its handler so the game
    /// components match.
    /// </summary>
    private void LoadPrefs() {
        curMoney = PlayerPrefs.GetInt("money", 0);
        curDungLvl = PlayerPrefs.GetInt("curDeep", 1);
        curGems = PlayerPrefs.GetInt("curGems");
        gemsDefault = PlayerPrefs.GetInt("gems");
        ChangeLang(PlayerPrefs.GetInt("lang", 0));
        showFPS = PlayerPrefs.GetInt("fps") == 1;
        // FindObjectOfType sees only active objects, so these panels are switched on first. That
        // way the handlers below can reach controls placed under them, such as the joystick and
        // the movement arrows.
        if (toggleShowFPS != null) {
            foreach (GameObject go in settinsScreens) {
                go.SetActive(true);
            }
            foreach (GameObject go in inputGO) {
                go.SetActive(true);
            }
            foreach (GameObject go in inputTypesScreens) {
                go.SetActive(true);
            }
            GetComponent<PlayerInputManager>().togVibr.isOn = PlayerPrefs.GetInt("vibration", 1) == 1;
            GetComponent<PlayerInputManager>().togStick.isOn = PlayerPrefs.GetInt("stick", 1) == 1;
            toggleShowFPS.isOn = showFPS;
            toggleImEffects.isOn = PlayerPrefs.GetInt("imEffects", 1) == 1;
            togglePopups.isOn = PlayerPrefs.GetInt("popup", 1) == 1;
            // The handlers also write the values back to PlayerPrefs, so missing keys end up
            // stored with their defaults.
            ChangeFPS();
            ChangePopups();
            sliderSensivity.value = PlayerPrefs.GetFloat("sens", 65);
            ChangeSensivity();
            sliderArrowsSize.value = PlayerPrefs.GetFloat("arrows", 1);
            ChangeArrowsSize();
            toggleHideUI.isOn = PlayerPrefs.GetInt("uiHide", 0) == 1;
            toggleMinUI.isOn = PlayerPrefs.GetInt("uiMin", 0) == 1;
            GamepadUI_hide();
            GamepadUI_min();
            ChangeInputType(PlayerPrefs.GetInt("input", 0));
            toggleDirArrow.isOn = PlayerPrefs.GetInt("dirArrow", 1) == 1;
            toggleCamOffset.isOn = PlayerPrefs.GetInt("camSmart", 1) == 1;
            toggleMobsCounter.isOn = PlayerPrefs.GetInt("uiMobsC", 0) == 1;
            // "targetFPS" holds 30 or 60; the toggle is on when the stored value is 30.
            toggleFPS_limit.isOn = (PlayerPrefs.GetInt("targetFPS", 30) == 30);
            ChangeFPS_limit();
            sliderCamSmooth.value = PlayerPrefs.GetFloat("CamSmooth", 0.085f);
            if (CC == null) {
                CC = FindObjectOfType<CameraController>();
            }
            CC.smartCamera = toggleCamOffset.isOn;
            CC.smooth = sliderCamSmooth.value;
            toggleCamShake.isOn = PlayerPrefs.GetInt("camShake", 1) == 1;
            CC.shake = toggleCamShake.isOn;
            toggleFloats.isOn = PlayerPrefs.GetInt("popupFloat", 1) == 1;
            floatValues = toggleFloats.isOn;
            // stickSetComplete is active only while the skill buttons are restyled. Buttons get
            // scale size + 0.5 and alpha alpha - 0.2; icons get scale size and alpha alpha + 0.3.
            // For example, size 1 and alpha 0.5 give buttons 1.5 and 0.3, and icons 1 and 0.8.
            stickSetComplete.SetActive(true);
            skillsButtonsSize.value = PlayerPrefs.GetFloat("butSkillScale", defaultSkillScale);
            skillsButtonsAlpha.value = PlayerPrefs.GetFloat("butSkillAlpha", defaultSkillAlpha);
            skillsButtonsSizeText.text = skillsButtonsSize.value.ToString();
            skillsButtonsAlphaText.text = skillsButtonsAlpha.value.ToString();
            foreach (Image go in skillsButtons) {
                go.transform.localScale = new Vector3(skillsButtonsSize.value + 0.5f, skillsButtonsSize.value + 0.5f, skillsButtonsSize.value + 0.5f);
                go.color = new Color(go.color.r, go.color.g, go.color.b, skillsButtonsAlpha.value - 0.2f);
            }
            foreach (Image go in skillsButtonsIcons) {
                go.color = new Color(go.color.r, go.color.g, go.color.b, skillsButtonsAlpha.value + 0.3f);
                go.transform.localScale = new Vector3(skillsButtonsSize.value, skillsButtonsSize.value, skillsButtonsSize.value);
            }
            stickSetComplete.SetActive(false);
        }
    }
    /// <summary>
    /// Stores the money including pending coins, the gems, and the player's level under a key built
    /// from the class number. It needs playerChar to be set.
    /// </summary>
    public void SavePrefs() {
        PlayerPrefs.SetInt("money", curMoney + moneyMod);
        PlayerPrefs.SetInt("curGems", curGems);
        PlayerPrefs.SetInt("curPoints" + (int)playerChar.charClass, playerChar.lvl);
    }
    /// <summary>
    /// Ends the run. It bumps the raid count and raises "maxDeep" to realDeep + 1 when that is
    /// higher; for example, realDeep 4 gives 5. It keeps the best Endless clear count per location,
    /// reports scores, credits inventory value as money, then resets the run keys and saves.
    /// </summary>
    private void ExitPrefs() {
        PlayerPrefs.SetInt("maxRaids", PlayerPrefs.GetInt("maxRaids") + 1);
        PlayerPrefs.SetInt("NewItem", 0);
        PlayerPrefs.SetInt("clearsList", 0);
        if (PlayerPrefs.GetInt("realDeep") + 1 > PlayerPrefs.GetInt("maxDeep")) {
            PlayerPrefs.SetInt("maxDeep", PlayerPrefs.GetInt("realDeep") + 1);
        }
        if (PlayerPrefs.GetInt("Endless") == 1 && PlayerPrefs.GetInt("clearFloors") > PlayerPrefs.GetInt(location.ToString() + "Endless")) {
            PlayerPrefs.SetInt(location.ToString() + "Endless", PlayerPrefs.GetInt("clearFloors"));
        }
        // Achievements and leaderboards are reported only when the local user is signed in.
        if (Social.localUser.authenticated) {
            if (playerChar.inventory.Count == (int)playerChar.invSize) {
                Social.ReportProgress("ACHIEVEMENT_FULL_INVENTORY_ID", 100.0, (bool success) => {
                    // здесь мы ничего не делаем с результатами
                });
            }
            Social.ReportScore(PlayerPrefs.GetInt("maxDeep"), "LEADERBOARD_MAX_DEPTH_ID", (bool success) => {
                if (success) {
                }
            });
            Social.ReportScore(PlayerPrefs.GetInt("maxRaids"), "LEADERBOARD_MAX_RAIDS_ID", (bool success) => {
                if (success) {
                }
            });
            Social.ReportScore(PlayerPrefs.GetInt("LvlUp"), "LEADERBOARD_LEVEL_UPS_ID", (bool success) => {
                if (success) {
                }
            });
            Social.ReportScore(PlayerPrefs.GetInt("KilledMonsters"), "LEADERBOARD_KILLED_MONSTERS_ID", (bool success) => {
                if (success) {
                }
            });
        }
        // Inventory value: trash counts in full and equipment counts a fifth with integer
        // division, so price 27 counts 5. Non-passive usables count in full only while their name
        // key is at most 1; passive usables count nothing.
        int monetToSave = 0;
        for (int i = 0; i < playerChar.inventory.Count; i++) {
            if (playerChar.inventory[i] is ItemTrash) {
                monetToSave += playerChar.inventory[i].Price;
            } else if (playerChar.inventory[i] is ItemEquip) {
                monetToSave += playerChar.inventory[i].Price / 5;
            } else if (playerChar.inventory[i] is ItemUsable && !((ItemUsable)playerChar.inventory[i]).passive) {
                if (PlayerPrefs.GetInt(playerChar.inventory[i].Name) <= 1) {
                    monetToSave += playerChar.inventory[i].Price;
                }
            }
        }
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + monetToSave);
        PlayerPrefs.SetInt("curDeep", 1);
        PlayerPrefs.SetInt("clearFloors", 0);
        PlayerPrefs.SetInt("newDungeon", 0);
        PlayerPrefs.SetInt("realDeep", 0);
        PlayerPrefs.SetInt("FirstAwake", 0);
        // Deleting the seed, together with the reset counters, means the next dungeon starts
        // fresh.
        PlayerPrefs.DeleteKey("SeedJSON");
        PlayerPrefs.Save();
        AdManager.PlayGamesSendEvent("EVENT_COINS_EARNED_ID", (uint)monetToSave);
    }

    /// <summary>
    /// The single place that ties a screen state to timeScale and panel visibility. Returning to
    /// GAME also closes the text box and the fullscreen map, and opening the inventory resets it to
    /// tab 0.
    /// </summary>
    public void ChangeState(ScreenStates state) {
        screenState = state;
        switch (screenState) {
            case ScreenStates.GAME:
                Time.timeScale = 1;
                PauseGO.SetActive(false);
                InventoryGO.SetActive(false);
                TextBox.SetActive(false);
                if (rightBar) {
                    rightBar.MapFullscreen.SetActive(false);
                }
                break;
            case ScreenStates.PAUSE:
                Time.timeScale = 0;
                PauseGO.SetActive(true);
                SettingsGO.SetActive(false);
                InventoryGO.SetActive(false);
                UpdateTranslation();
                break;
            case ScreenStates.INVENTORY:
                Time.timeScale = 0;
                InventoryGO.SetActive(true);
                PauseGO.SetActive(false);
                GetComponentInChildren<InventoryTabs>().ChangeTab(0);
                break;
            case ScreenStates.DEATHSCREEN:
                Time.timeScale = 0;
                break;
            case ScreenStates.INPUT_SETTINGS:
                Time.timeScale = 0;
                break;
            case ScreenStates.OTHER:
                Time.timeScale = 0;
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Acts only when timeScale disagrees with the state: it unfreezes a GAME state left at 0, or
    /// freezes a non-GAME state running at 1.
    /// </summary>
    void UpdateScreen() {
        print("timeScale: " + Time.timeScale);
        if (screenState == ScreenStates.GAME) {
            if (Time.timeScale == 0) {
                Time.timeScale = 1;
                PauseGO.SetActive(false);
                InventoryGO.SetActive(false);
                HelpClose();
                rightBar.ShowMapScreen(false);
            }
        } else if (Time.timeScale == 1) {
            Time.timeScale = 0;
            if (screenState == ScreenStates.PAUSE) {
                PauseGO.SetActive(true);
                SettingsGO.SetActive(false);
                InventoryGO.SetActive(false);
                UpdateTranslation();
            } else if (screenState == ScreenStates.INVENTORY) {
                InventoryGO.SetActive(true);
                PauseGO.SetActive(false);
                GetComponentInChildren<InventoryTabs>().ChangeTab(0);
            }
        }
    }
    /// <summary>
    /// Every active Text whose GameObject name is a localization key gets that key's text. Inactive
    /// panels are skipped by FindObjectsOfType, so they keep their old text until a later pass.
    /// </summary>
    void UpdateTranslation() {
        Text[] texts = GameObject.FindObjectsOfType<Text>();
        for(int i = 0; i < texts.Length; i++) {
            if (LanguageManager.Instance.HasKey(texts[i].name)) {
                texts[i].text = LanguageManager.Instance.GetTextValue(texts[i].name);
            }
        }
        // The exit button is relabelled after the loop so its notes and its disabled state match
        // Awake.
        ButtonExitAndSave.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_exitSave");
        if (PlayerPrefs.GetInt("Ultimate") == 0) {
            Text t = ButtonExitAndSave.GetComponentInChildren<Text>();
            t.text += "\n<size=18><color=GREY>" + LanguageManager.Instance.GetTextValue("ui_exitSaveUltimate") + "\n</color></size>";
            ButtonExitAndSave.interactable = false;
        } else if (BossArena) {
            Text t = ButtonExitAndSave.GetComponentInChildren<Text>();
            t.text += "\n<size=18><color=GREY>" + LanguageManager.Instance.GetTextValue("ui_exitSaveBossArena") + "\n</color></size>";
            ButtonExitAndSave.interactable = false;
        }
    }

    /// <summary>
    /// Coins are queued rather than added at once, and each call restarts the 0.5-second delay, so
    /// the counter starts moving half a second after the last pickup.
    /// </summary>
    public void AddMoney(int count) {
        moneyMod += count;
        nextMoney = Time.time + 0.5f;
        if (moneyModText.gameObject.activeInHierarchy) {
            moneyModAnim.SetTrigger("Update");
        }
    }
    /// <summary>
    /// Writes straight to the stored gem total; curGems is not touched.
    /// </summary>
    public void AddCrystall(int i) {
        PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + i);
    }
    /// <summary>
    /// SFX is looked up on demand in case it has not been assigned yet.
    /// </summary>
    public void ShowMessage(string message, AudioClip sound = null) {
        messageText.text = message;
        messageAnim.SetTrigger("Show");
        if (sound) {
            if (!SFX) {
                SFX = FindObjectOfType<SFXController>();
            }
            SFX.PlaySFX(sound, SFX.transform.position);
        }
    }
    /// <summary>
    /// Progress is always saved. The run ends only while deleteKey is true, so a saved floor
    /// survives the quit.
    /// </summary>
    private void OnApplicationQuit() {
        SavePrefs();
        if (deleteKey) {
            ExitPrefs();
        }
    }

    /// <summary>
    /// Only active spawners are found and switched.
    /// </summary>
    private void ActivateSpawners(bool enable) {
        Spawner[] spawners = FindObjectsOfType<Spawner>();
        for (int i = 0; i < spawners.Length; i++) {
            spawners[i].enabled = enable;
        }
    }
    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries that are still to be checked.
    /// </summary>
    public void UpdateBloodList() {
        if (bloodsGo.Count > 0) {
            for (int i = bloodsGo.Count - 1; i >= 0; i--) {
                if (bloodsGo[i] == null) {
                    bloodsGo.RemoveAt(i);
                }
            }
        }
    }
    /// <summary>
    /// Handles one mob death: achievements and kill counts, removal from mobsGo, the boss or
    /// floor-clear rewards, then quest and analytics notices.
    /// </summary>
    public void CheckMobsOnFloor(GameObject mob) {
        Mob mobSc = mob.GetComponent<Mob>();
        if (Social.localUser.authenticated) {
            if (PlayerPrefs.GetInt("firstBlood") == 0) {
                Social.ReportProgress("ACHIEVEMENT_FIRST_BLOOD_ID", 100.0, (bool success) => {
                    if (success) {
                        PlayerPrefs.SetInt("firstBlood", 1);
                    }
                });
            }
            // Undead kills are counted only while signed in and until the key is set to -1.
            if (mobSc.mobClass == Mob.MobClassess.undead) {
                if (PlayerPrefs.GetInt("undeadKiller") != -1) {
                    PlayerPrefs.SetInt("undeadKiller", PlayerPrefs.GetInt("undeadKiller") + 1);
                }
            }
        }
        // KilledMonsters grows only if the mob was still listed, so a repeated call for the same
        // mob counts once.
        if (mobsGo.Contains(mob)) {
            PlayerPrefs.SetInt("KilledMonsters", PlayerPrefs.GetInt("KilledMonsters") + 1);
            mobsGo.Remove(mob);
        }
        // A boss kill clears the floor whatever other mobs remain. It always spawns the stairs
        // arrow and heals the player.
        if (mobSc.mobPriority == Mob.MobPriority.boss) {
            ShowMessage(LanguageManager.Instance.GetTextValue("GiantFallCaps"), null);
            PlayerPrefs.SetInt("godslayer", PlayerPrefs.GetInt("godslayer") + 1);
            PlayerPrefs.SetInt("clearFloors", PlayerPrefs.GetInt("clearFloors", 0) + 1);
            PlayerPrefs.SetInt("thisIsClear", 1);
            Instantiate(StairsArrow, playerChar.transform.position, Quaternion.identity);
            HealMe();
        } else if (mobsGo.Count == 0) {
            if (!BossArena || location == Locations._ambush) {
                if (!BossArena) {
                    ShowMessage(LanguageManager.Instance.GetTextValue("FloorCleanedCaps"), null);
                } else if (location == Locations._ambush) {
                    ShowMessage(LanguageManager.Instance.GetTextValue("FloorClearedAmbush"), null);
                }
                PlayerPrefs.SetInt("clearFloors", PlayerPrefs.GetInt("clearFloors", 0) + 1);
                PlayerPrefs.SetInt("thisIsClear", 1);
                // Unlike the boss case, the stairs arrow is shown only when the direction-arrow
                // setting is on.
                if (PlayerPrefs.GetInt("dirArrow", 1) == 1) {
                    Instantiate(StairsArrow, playerChar.transform.position, Quaternion.identity);
                }
                if (Social.localUser.authenticated) {
                    if (!BossArena || location == Locations._ambush) {
                        // The fast-clear achievement requires the clear within 45 seconds of
                        // Start; the key is set only after a successful report.
                        if (Time.time - timeFloorStart <= 45 && !PlayerPrefs.HasKey("professional")) {
                            Social.ReportProgress("ACHIEVEMENT_FAST_CLEAR_ID", 100.0, (bool success) => {
                                if (success) {
                                    PlayerPrefs.SetFloat("professional", 1);
                                }
                            });
                        }
                        if (PlayerPrefs.GetInt("normalAttack") == 0 && !PlayerPrefs.HasKey("justForLuls")) {
                            Social.ReportProgress("ACHIEVEMENT_NO_NORMAL_ATTACK_ID", 100.0, (bool success) => {
                                if (success) {
                                    PlayerPrefs.SetFloat("justForLuls", 1);
                                }
                            });
                        }
                        // The streak achievement needs "clearsList" of at least 9, which ExitPrefs
                        // resets to 0 at the end of each run.
                        if (PlayerPrefs.GetInt("clearsList") >= 9 && !PlayerPrefs.HasKey("springClear")) {
                            Social.ReportProgress("ACHIEVEMENT_CLEARS_STREAK_ID", 100.0, (bool success) => {
                                if (success) {
                                    PlayerPrefs.SetFloat("springClear", 1);
                                }
                            });
                        }
                    }
                }
                // Clearing stops the spawners, offers the heal button and triples regeneration,
                // for example from 0.1 to about 0.3.
                ActivateSpawners(false);
                HealButton.SetActive(true);
                playerChar.HP_reg *= 3;
            }
        }
        // The mini-boss message is the mob's translated name followed by the translated cleared
        // text.
        if (mobSc.mobPriority == Mob.MobPriority.miniBoss) {
            ShowMessage(LanguageManager.Instance.GetTextValue("mobMiniBoss_" + mobSc.creatureID) + " " + LanguageManager.Instance.GetTextValue("FloorClearedMiniBoss"), null);
            PlayerPrefs.SetInt("monsterHunter", PlayerPrefs.GetInt("monsterHunter") + 1);
        } else if (mobSc.mobPriority == Mob.MobPriority.elite) {
            PlayerPrefs.SetInt("giantHunter", PlayerPrefs.GetInt("giantHunter") + 1);
        }
        // Each achievement has a guard key set to -1 after a successful report. The thresholds are
        // 300 undead, 200, 800, 2000 and 10000 kills, and 50 each for the three boss counters.
        if (Social.localUser.authenticated) {
            if (PlayerPrefs.GetInt("undeadKiller2") != -1) {
                if (PlayerPrefs.GetInt("undeadKiller") >= 300) {
                    Social.ReportProgress("ACHIEVEMENT_UNDEAD_KILLER_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("undeadKiller2", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("KilledMonsters1") != -1) {
                if (PlayerPrefs.GetInt("KilledMonsters") >= 200) {
                    Social.ReportProgress("ACHIEVEMENT_KILLED_MONSTERS_1_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("KilledMonsters1", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("KilledMonsters2") != -1) {
                if (PlayerPrefs.GetInt("KilledMonsters") >= 800) {
                    Social.ReportProgress("ACHIEVEMENT_KILLED_MONSTERS_2_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("KilledMonsters2", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("KilledMonsters3") != -1) {
                if (PlayerPrefs.GetInt("KilledMonsters") >= 2000) {
                    Social.ReportProgress("ACHIEVEMENT_KILLED_MONSTERS_3_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("KilledMonsters3", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("KilledMonsters4") != -1) {
                if (PlayerPrefs.GetInt("KilledMonsters") >= 10000) {
                    Social.ReportProgress("ACHIEVEMENT_KILLED_MONSTERS_4_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("KilledMonsters4", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("godslayer2") != -1) {
                if (PlayerPrefs.GetInt("godslayer") >= 50) {
                    Social.ReportProgress("ACHIEVEMENT_GODSLAYER_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("godslayer2", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("monsterHunter2") != -1) {
                if (PlayerPrefs.GetInt("monsterHunter") >= 50) {
                    Social.ReportProgress("ACHIEVEMENT_MONSTER_HUNTER_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("monsterHunter2", -1);
                        }
                    });
                }
            }
            if (PlayerPrefs.GetInt("giantHunter2") != -1) {
                if (PlayerPrefs.GetInt("giantHunter") >= 50) {
                    Social.ReportProgress("ACHIEVEMENT_GIANT_HUNTER_ID", 100.0, (bool success) => {
                        if (success) {
                            PlayerPrefs.SetInt("giantHunter2", -1);
                        }
                    });
                }
            }
        }
        // Quest and analytics notices are sent for every call, even when the mob was no longer
        // listed.
        QM.SendCondition(QuestTypes.KILLING_MONSTERS, mobSc.creatureID, 0);
        QM.SendCondition(QuestTypes.KILLING_MONSTERS_CLASS, mobSc.mobClass.ToString(), 0);
        if (analyticsManager) {
            analyticsManager.OnKillingMob(mobSc);
        }
    }
    /// <summary>
    /// fixedDeltaTime is scaled with timeScale, which keeps 50 physics steps per game second: 0.6 ×
    /// 0.02 = 0.012. WaitForSeconds counts scaled time, so time 1 lasts about 1.67 real seconds.
    /// </summary>
    IEnumerator SlowMo(float time) {
        Time.timeScale = 0.6f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
        yield return new WaitForSeconds(time);
        Time.timeScale = 1f;
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }
    /// <summary>
    /// Handles the player's death. The first usable with a Ressurection effect is taken from the
    /// inventory and leads to a revival; without one, the player is hidden and the death tally
    /// starts.
    /// </summary>
    public void ReloadDungeon() {
        if (!deathOnce) {
            playerChar.CreateBlood();
            playerChar.CreateBlood();
            deathOnce = true;
            bool toRessurection = false;
            foreach (Item i in playerChar.inventory) {
                if (i is ItemUsable) {
                    if (((ItemUsable)i).effect.buffType == BuffTypes.Ressurection) {
                        toRessurection = true;
                        playerChar.inventory.Remove(i);
                        playerChar.RemoveEffect(((ItemUsable)i).effect);
                        break;
                    }
                }
            }
            // Mobs within radius 5 that target the player drop that target.
            Collider2D[] colls = Physics2D.OverlapCircleAll(playerChar.transform.position, 5);
            foreach (Collider2D c in colls) {
                if (c.GetComponent<AIController>()) {
                    if (c.GetComponent<AIController>().target == playerChar.transform) {
                        c.GetComponent<AIController>().target = null;
                    }
                }
            }
            if (toRessurection) {
                StartCoroutine(RessurectionCoroutine());
            } else {
                if (Social.localUser.authenticated) {
                    if (PlayerPrefs.GetInt("firstBlood") == 0) {
                        Social.ReportProgress("ACHIEVEMENT_FIRST_BLOOD_ID", 100.0, (bool success) => {
                            if (success) {
                                PlayerPrefs.SetInt("firstBlood", 1);
                            }
                        });
                    }
                }
                playerChar.gameObject.SetActive(false);
                StartCoroutine(DeathScreen());
            }
        }
    }
    /// <summary>
    /// Hides the player at 0.2 timeScale for 1.5 real seconds, then brings it back. It deals 50
    /// damage to mobs within radius 1.5 and heals, runs at half speed for 0.3 seconds, and finally
    /// lets ReloadDungeon handle the next death.
    /// </summary>
    IEnumerator RessurectionCoroutine() {
        Destroy(Instantiate(playerChar.bloodParticle, playerChar.transform.position - playerChar.transform.forward, Quaternion.identity), 1);
        playerChar.gameObject.SetActive(false);
        Time.timeScale = 0.2f;
        yield return new WaitForSecondsRealtime(1.5f);
        playerChar.gameObject.SetActive(true);
        Collider2D[] colls = Physics2D.OverlapCircleAll(playerChar.transform.position, 1.5f);
        foreach (Collider2D c in colls) {
            if (c.GetComponent<Mob>()) {
                c.GetComponent<Mob>().SetDamage(50f, 1f, false, null, false, false, null);
            }
        }
        HealMe();
        Time.timeScale = 0.5f;
        yield return new WaitForSecondsRealtime(0.3f);
        Time.timeScale = 1f;
        deathOnce = false;
    }
    /// <summary>
    /// Death tally. All waits use real time because timeScale is set to 0. Deleting the seed stops
    /// the dead run from being resumed. index advances only for rows that were shown, so the rows
    /// fill from the top.
    /// </summary>
    IEnumerator DeathScreen() {
        Time.timeScale = 0.15f;
        PlayerPrefs.DeleteKey("SeedJSON");
        yield return new WaitForSecondsRealtime(2);
        DeathScreenAnim.gameObject.SetActive(true);
        DeathScreenAnim.GetComponentInChildren<Text>().color = new Color(1, 0, 0, 0);
        DeathScreenAnim.GetComponentInChildren<Image>().color = new Color(0, 0, 0, 0);
        DeathScreenAnim.SetBool("Show", true);
        ChangeState(ScreenStates.DEATHSCREEN);
        FindObjectOfType<CameraController>().Stop();
        locationNameDeath.text = LanguageManager.Instance.GetTextValue("locations_" + location.ToString()) + (!BossArena ? " " + LanguageManager.Instance.GetTextValue("main_lvl_short") + curDungLvl : string.Empty);
        Time.timeScale = 0;
        DeathScreenAnim.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("YOU_DIE");
        ButLeave.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_leave");
        int index = 0;
        float value = 0;
        yield return new WaitForSecondsRealtime(0.9f);
        // Skill points gained are the level minus the "skillsDefault" baseline stored when the run
        // began; they count up one per frame.
        int lvl = playerChar.lvl - PlayerPrefs.GetInt("skillsDefault");
        if (lvl > 0) {
            yield return new WaitForSecondsRealtime(0.2f);
            deathResults[index].text = string.Empty;
            deathResults[index].GetComponentInParent<Animator>().SetBool("Show", true);
            int classIndex = PlayerPrefs.GetInt("curChar");
            yield return new WaitForSecondsRealtime(0.4f);
            while (value < lvl) {
                if (InputPress == true) {
                    deathResults[index].text = "+" + lvl + " " + LanguageManager.Instance.GetTextValue("ui_skills_points") + " " + charClass(classIndex);
                    InputPress = false;
                    break;
                }
                SFX.PlaySFX(ScoreSound[UnityEngine.Random.Range(0, ScoreSound.Length)], SFX.transform.position);
                deathResults[index].GetComponentInParent<Animator>().SetTrigger("Up");
                value++;
                deathResults[index].text = "+" + value + " " + LanguageManager.Instance.GetTextValue("ui_skills_points") + " " + charClass(classIndex);
                yield return new WaitForEndOfFrame();
            }
            index++;
        }
        moneyDefault = PlayerPrefs.GetInt("moneyDefault");
        // Earned coins are curMoney + moneyMod - moneyDefault. The step is the earned amount
        // divided by 25 and rounded up, so the count takes at most 25 frames. For example, 130
        // earned gives step 6 and 22 frames, with the last step clamped to 130.
        if (curMoney + moneyMod - moneyDefault > 0) {
            PlayerPrefs.SetInt("MoneyFullTime", PlayerPrefs.GetInt("MoneyFullTime") + (curMoney + moneyMod - moneyDefault));
            yield return new WaitForSecondsRealtime(0.2f);
            deathResults[index].text = string.Empty;
            deathResults[index].GetComponentInParent<Animator>().SetBool("Show", true);
            float step = Mathf.CeilToInt((curMoney + moneyMod - moneyDefault) / 25f);
            yield return new WaitForSecondsRealtime(0.4f);
            value = 0;
            while (value < (curMoney + moneyMod - moneyDefault)) {
                if (InputPress == true) {
                    deathResults[index].text = "+" + (curMoney + moneyMod - moneyDefault).ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coins");
                    InputPress = false;
                    break;
                }
                SFX.PlaySFX(ScoreSound[UnityEngine.Random.Range(0, ScoreSound.Length)], SFX.transform.position);
                deathResults[index].GetComponentInParent<Animator>().SetTrigger("Up");
                value = Mathf.Clamp(value + step, 0, (curMoney + moneyMod - moneyDefault));
                deathResults[index].text = "+" + ((int)value).ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coins");
                yield return null;
            }
            index++;
            AdManager.PlayGamesSendEvent("EVENT_COINS_EARNED_ID", (uint)(curMoney + moneyMod - moneyDefault));
        }
        // Same value rule as ExitPrefs. This row only shows the value; the coins are credited by
        // ExitPrefs when the player leaves.
        int itemsPrice = 0;
        for (int i = 0; i < playerChar.inventory.Count; i++) {
            if (playerChar.inventory[i] is ItemTrash) {
                itemsPrice += playerChar.inventory[i].Price;
            } else if (playerChar.inventory[i] is ItemEquip) {
                itemsPrice += playerChar.inventory[i].Price / 5;
            } else if (playerChar.inventory[i] is ItemUsable && !((ItemUsable)playerChar.inventory[i]).passive) {
                if (PlayerPrefs.GetInt(playerChar.inventory[i].Name) <= 1) {
                    itemsPrice += playerChar.inventory[i].Price;
                }
            }
        }
        if (itemsPrice > 0) {
            PlayerPrefs.SetInt("MoneyFullTime", PlayerPrefs.GetInt("MoneyFullTime") + itemsPrice);
            yield return new WaitForSecondsRealtime(0.2f);
            deathResults[index].text = string.Empty;
            deathResults[index].GetComponentInParent<Animator>().SetBool("Show", true);
            float step = Mathf.CeilToInt(itemsPrice / 25f);
            yield return new WaitForSecondsRealtime(0.4f);
            value = 0;
            while (value < itemsPrice) {
                if (InputPress == true) {
                    deathResults[index].text = "+" + (itemsPrice).ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coinsItems");
                    InputPress = false;
                    break;
                }
                SFX.PlaySFX(ScoreSound[UnityEngine.Random.Range(0, ScoreSound.Length)], SFX.transform.position);
                deathResults[index].GetComponentInParent<Animator>().SetTrigger("Up");
                value = Mathf.Clamp(value + step, 0, itemsPrice);
                deathResults[index].text = "+" + ((int)value).ToString() + " " + LanguageManager.Instance.GetTextValue("ui_coinsItems");
                yield return null;
            }
            index++;
        }
        // Gems count up one per frame.
        if (curGems > 0) {
            yield return new WaitForSecondsRealtime(0.2f);
            deathResults[index].text = string.Empty;
            deathResults[index].GetComponentInParent<Animator>().SetBool("Show", true);
            yield return new WaitForSecondsRealtime(0.4f);
            value = 0;
            while (value < curGems) {
                if (InputPress == true) {
                    deathResults[index].text = "+" + curGems + " " + LanguageManager.Instance.GetTextValue("ui_gems");
                    InputPress = false;
                    break;
                }
                SFX.PlaySFX(ScoreSound[UnityEngine.Random.Range(0, ScoreSound.Length)], SFX.transform.position);
                deathResults[index].GetComponentInParent<Animator>().SetTrigger("Up");
                value++;
                deathResults[index].text = "+" + value + " " + LanguageManager.Instance.GetTextValue("ui_gems");
                yield return new WaitForEndOfFrame();
            }
            index++;
            AdManager.PlayGamesSendEvent("EVENT_GEMS_EARNED_ID", (uint)curGems);
        }
        int all = PlayerPrefs.GetInt("realDeep") + 1;
        int clears = PlayerPrefs.GetInt("clearFloors", 0);
        // all counts the floors reached (realDeep is zero-based). While the current floor still
        // has mobs it cannot count as cleared. For example, realDeep 4 gives all 5, and clears is
        // capped at 4 while mobs are left.
        clears = Mathf.Clamp(clears, 0, mobsGo.Count > 0 ? all - 1 : all);
        // While animating, the row reads "value out of all"; a skip press writes "clears/all" at
        // once.
        if (clears > 0) {
            yield return new WaitForSecondsRealtime(0.2f);
            deathResults[index].text = string.Empty;
            deathResults[index].GetComponentInParent<Animator>().SetBool("Show", true);
            yield return new WaitForSecondsRealtime(0.4f);
            value = 0;
            while (value < clears) {
                if (InputPress == true) {
                    deathResults[index].text = LanguageManager.Instance.GetTextValue("ui_floorsCleaned") + ": " + clears + "/" + all;
                    InputPress = false;
                    break;
                }
                SFX.PlaySFX(ScoreSound[UnityEngine.Random.Range(0, ScoreSound.Length)], SFX.transform.position);
                deathResults[index].GetComponentInParent<Animator>().SetTrigger("Up");
                value++;
                deathResults[index].text = LanguageManager.Instance.GetTextValue("ui_floorsCleaned") + ": " + value + " " + LanguageManager.Instance.GetTextValue("_outOf") + " " + all;
                yield return new WaitForEndOfFrame();
            }
        }
        // An interstitial is shown on even raid counts above 6, unless ads are marked -1 or
        // Ultimate is owned. For example, 8 or 10 shows one and 7 does not.
        yield return new WaitForSecondsRealtime(0.8f);
        DeathScreenAnim.SetTrigger("ShowEnd");
        if (PlayerPrefs.GetInt("maxRaids") > 6 && PlayerPrefs.GetInt("maxRaids") % 2 == 0 && PlayerPrefs.GetInt("ads") != -1 && PlayerPrefs.GetInt("Ultimate") == 0) {
            AdManager.Instance.ShowInterstitial();
        }
    }
    /// <summary>
    /// Maps the stored class index 0 to 4 to a translated class name; any other index gives "???".
    /// </summary>
    string charClass(int index) {
        if (index == 0) {
            return LanguageManager.Instance.GetTextValue("WARRIOR");
        } else if (index == 1) {
            return LanguageManager.Instance.GetTextValue("ARCHER");//Лучник
        } else if (index == 2) {
            return LanguageManager.Instance.GetTextValue("WIZARD");//Маг
        } else if (index == 3) {
            return LanguageManager.Instance.GetTextValue("HUNTER");//Охотник
        } else if (index == 4) {
            return LanguageManager.Instance.GetTextValue("BERSERKER");//Берсерк
        } else return "???";
    }
    /// <summary>
    /// Revives from the death screen at full HP with the immortality coroutine running, and closes
    /// the death UI. The Character is found again after its object is reactivated.
    /// </summary>
    void Ressurect() {
        DeathScreenAnim.SetBool("Show", false);
        playerChar.gameObject.SetActive(true);
        playerChar = FindObjectOfType<Character>();
        GameObject.FindGameObjectWithTag("AttackTrail").GetComponent<SpriteRenderer>().color = Color.clear;
        ChangeState(ScreenStates.GAME);
        DeathScreenAnim.GetComponentInChildren<Text>().color = new Color(1, 0, 0, 0);
        DeathScreenAnim.GetComponentInChildren<Image>().color = new Color(0, 0, 0, 0);
        ButLeave.transform.parent.gameObject.SetActive(false);
        DeathScreenAnim.gameObject.SetActive(false);
        playerChar.HP_cur = playerChar.HP_max;
        Time.timeScale = 1;
        StartCoroutine(playerChar.ImmortalCoroutine());
    }

    /// <summary>
    /// Losing focus pauses the game. With Ultimate it also saves the floor and clears deleteKey, so
    /// a quit while in the background keeps the run; regaining focus sets deleteKey back to true.
    /// </summary>
    void OnApplicationFocus(bool hasFocus) {
        print(hasFocus);
        if (!hasFocus) {
            if (PlayerPrefs.GetInt("Ultimate") == 1) {
                deleteKey = false;
                GetComponent<DungeonSaving>().SaveFloor();
                PlayerPrefs.Save();
            }
            ChangeState(ScreenStates.PAUSE);
        }
        if (hasFocus) {
            deleteKey = true;
        }
    }
    /// <summary>
    /// Rare drop: with probability chanceGenerate, one random prefab is added if its trash item's
    /// name key is 0, and it is removed from the floor list. Drops stay inactive until
    /// LootCoroutine places them.
    /// </summary>
    public void CreateLoot(List<GameObject> loot, Mob mob) {
        if (dropOnThisFloor.Count > 0) {
            if (UnityEngine.Random.value < chanceGenerate) {
                if (dropOnThisFloor.Count == 1) {
                    if (PlayerPrefs.GetInt(dropOnThisFloor[0].GetComponent<ItemDrop>().trashItem.Name) == 0) {
                        loot.Add(Instantiate(dropOnThisFloor[0]));
                        dropOnThisFloor.RemoveAt(0);
                    }
                } else {
                    int tempInd = UnityEngine.Random.Range(0, dropOnThisFloor.Count);
                    if (PlayerPrefs.GetInt(dropOnThisFloor[tempInd].GetComponent<ItemDrop>().trashItem.Name) == 0) {
                        loot.Add(Instantiate(dropOnThisFloor[tempInd]));
                        dropOnThisFloor.RemoveAt(tempInd);
                    }
                }
                if (loot.Count > 0) loot[loot.Count - 1].SetActive(false);
            }
        }
        // If a priority's value is 2, monMod is 6. A non-trash creature with no key of its own is
        // doubled to 12, within the 6 to 25 clamp, and gems are drawn from 6 to 11. A boss adds
        // its level to the upper bound, and results of 0 or less give no gems.
        int monMod = 3 * (int)mob.mobPriority;
        if (mob.mobPriority != Mob.MobPriority.trash) {
            if (!PlayerPrefs.HasKey(mob.creatureID)) {
                monMod *= 2;
                monMod = Mathf.Clamp(monMod, 6, 25);
            }
        }
        int gemsValue = UnityEngine.Random.Range((-6 + monMod), monMod + (mob.mobPriority == Mob.MobPriority.boss ? mob.lvl : 0));
        // With Ultimate, a non-trash mob that rolled no gems gets 3 × priority plus -1 to 2, and
        // the result is multiplied by 1.5 and rounded up; for example, 7 becomes 11.
        if (PlayerPrefs.GetInt("Ultimate") == 1) {
            if (mob.mobPriority != Mob.MobPriority.trash) {
                if (gemsValue <= 0) {
                    gemsValue = (3 * (int)mob.mobPriority) + UnityEngine.Random.Range(-1, 3);
                }
                gemsValue = Mathf.CeilToInt(gemsValue * 1.5f);
            }
        }
        if (gemsValue > 0) {
            for (int i = 0; i < gemsValue; i++) {
                loot.Add(Instantiate(gemGo));
                loot[loot.Count - 1].SetActive(false);
            }
        }
        StartCoroutine(LootCoroutine(loot, mob.transform.position));
    }
    public void CreateLoot(List<GameObject> loot, Vector2 position) {
        StartCoroutine(LootCoroutine(loot, position));
    }
    /// <summary>
    /// Places each drop at the given point and starts it: usable items with 0.1, others with 1.2.
    /// It yields after every second item, so 10 drops spread over 5 frames.
    /// </summary>
    IEnumerator LootCoroutine(List<GameObject> loot, Vector2 position) {
        float i = 0;
        foreach (GameObject g in loot) {
            g.transform.position = position;
            g.SetActive(true);
            if (g.GetComponent<ItemDrop>().usableItem) {
                g.GetComponent<ItemDrop>().Init(0.1f);
            } else {
                g.GetComponent<ItemDrop>().Init(1.2f);
            }
            i++;
            if (i % 2 == 0) {
                yield return null;
            }
        }
    }
    /// <summary>
    /// The target is cleared only when it asks for that; otherwise the button stays available for
    /// repeated use.
    /// </summary>
    public void UseIUO() {
        if (usableObjectTarget) {
            usableObjectTarget.OnUse();
            if (usableObjectTarget.disableButtonOnUse) {
                usableObjectTarget = null;
                UseButton.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The Use button shows the target's icon.
    /// </summary>
    public void SetIUO(UsableObject target) {
        usableObjectTarget = target;
        UseButton.image.sprite = target.Icon;
        UseButton.gameObject.SetActive(usableObjectTarget != null);
    }
    /// <summary>
    /// Clears only when the leaving object is the current target, so an older object leaving does
    /// not hide the button for a newer one.
    /// </summary>
    public void CheckIUO(UsableObject target) {
        if (usableObjectTarget == target) {
            DisableIUO();
        }
    }
    public void DisableIUO() {
        usableObjectTarget = null;
        UseButton.gameObject.SetActive(false);
    }
    public void CheckDoors() {
    }
    /// <summary>
    /// An empty key falls back to the player's helpID. The text is a localization key, and OTHER
    /// freezes time until HelpClose returns to GAME.
    /// </summary>
    public void HelpShow(string s) {
        TextBox.SetActive(true);
        if (s == string.Empty && playerChar.helpID != string.Empty) {
            s = playerChar.helpID;
        }
        TextBox.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue(s);
        ChangeState(ScreenStates.OTHER);
    }
    public void HelpClose() {
        TextBox.SetActive(false);
        ChangeState(ScreenStates.GAME);
    }
    public void OpenDoor() {
        if (doorObj != null) {
            doorObj.UseDoor();
        }
    }
    /// <summary>
    /// Index 1 selects Russian; 0 and any other value select English. The active language button
    /// turns white and the other grey. stickSetComplete is forced active during translation so its
    /// texts are included, then put back as it was.
    /// </summary>
    public void ChangeLang(int index) {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
        switch (index) {
            case 0:
            default:
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
                ButRUSSIAN.color = Color.gray;
                ButENGLISH.color = Color.white;
                break;
            case 1:
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("ru-RU");
                ButRUSSIAN.color = Color.white;
                ButENGLISH.color = Color.gray;
                break;
        }
        PlayerPrefs.SetInt("lang", index);
        bool a = stickSetComplete.activeInHierarchy;
        stickSetComplete.SetActive(true);
        UpdateTranslation();
        stickSetComplete.SetActive(a);
    }
    /// <summary>
    /// The sell flag lasts until the inventory closes.
    /// </summary>
    public void DisplaySell() {
        Inventory.sell = true;
        ShowInventory(true);
    }
    /// <summary>
    /// Ignored while the player object is inactive, for example after death. Both paths refresh the
    /// input slots and clear "NewItem", which hides the badge.
    /// </summary>
    public void ShowInventory(bool show) {
        if (!playerChar.gameObject.activeInHierarchy) {
            return;
        }
        if (show) {
            if (SFX) {
                SFX.PlaySFX(Inventory.InvOpenSound, SFX.transform.position);
            }
            ChangeState(ScreenStates.INVENTORY);
            Inventory.DisplayInventory(playerChar.inventory);
            Inventory.UpdateStats();
        } else {
            if (SFX) {
                SFX.PlaySFX(Inventory.InvCloseSound, SFX.transform.position);
            }
            ChangeState(ScreenStates.GAME);
            Inventory.sell = false;
        }
        if (playerChar) {
            PIM.UpdateSlots();
        }
        PlayerPrefs.SetInt("NewItem", 0);
    }
    public void ShowPauseMenu(bool show) {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
        ChangeState(show ? ScreenStates.PAUSE : ScreenStates.GAME);
    }
    /// <summary>
    /// Refreshing the settings screen also reapplies the input type and the translations.
    /// </summary>
    public void ShowSettings(bool show) {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
        SettingsGO.SetActive(show);
        UpdateSettingsScreen();
    }
    /// <summary>
    /// HP_cur is truncated before the subtraction: max 100 and current 63.7 add 37. Stamina is
    /// refilled and poison removed.
    /// </summary>
    public void HealMe() {
        playerChar.AddHP(playerChar.HP_max - (int)playerChar.HP_cur);
        playerChar.ST_cur = playerChar.ST_max;
        playerChar.RemoveEffect(DebuffTypes.Poison);
        HealButton.SetActive(false);
    }
    public void Continue() {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
        ChangeState(ScreenStates.GAME);
    }
    public void ButtonLeaveWarning(bool show) {
        LeaveWarning.SetActive(show);
    }
    /// <summary>
    /// The player is reactivated and enabled so SavePrefs and ExitPrefs can read it, and is then
    /// destroyed before the menu scene loads.
    /// </summary>
    public void ButtonLeave() {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
        playerChar.gameObject.SetActive(true);
        playerChar.enabled = true;
        SavePrefs();
        ExitPrefs();
        playerChar.enabled = false;
        Destroy(playerChar.gameObject);
        Fading.LoadScene("mainMenu", false, false);
    }
    public void ButtonSaveAndExitWarning() {
        SaveWarning.SetActive(true);
    }
    public void ButtonSaveAndExitCancel() {
        SaveWarning.SetActive(false);
    }
    /// <summary>
    /// With deleteKey cleared, the OnApplicationQuit triggered by Application.Quit saves progress
    /// without ending the run.
    /// </summary>
    public void ButtonSaveAndExit() {
        deleteKey = false;
        GetComponent<DungeonSaving>().SaveFloor();
        PlayerPrefs.Save();
        Application.Quit();
    }
    public void ButtonResurrect() {
        if (SFX) {
            SFX.PlaySFX(Inventory.SelectItemSound, SFX.transform.position);
        }
    }
    /// <summary>
    /// Receives the index from a UI button and casts it to the settings tab.
    /// </summary>
    public void ChangeSetState(int index) {
        setState = (SettingsStates)index;
        UpdateSettingsScreen();
    }
    /// <summary>
    /// settinsButtons must hold at least as many entries as settinsScreens.
    /// </summary>
    void UpdateSettingsScreen() {
        for (int i = 0; i < settinsScreens.Length; i++) {
            settinsScreens[i].SetActive(i == (int)setState);
            settinsButtons[i].SetBool("Selected", i == (int)setState);
        }
        UpdateTranslation();
        ChangeInputType((int)inputType);
    }

    public void ChangeDirArrow() {
        PlayerPrefs.SetInt("dirArrow", toggleDirArrow.isOn ? 1 : 0);
    }
    /// <summary>
    /// Sets the "Tint" colour on every active SpriteRenderer's material to white scaled by the
    /// slider. The value is not stored in PlayerPrefs.
    /// </summary>
    public void ChangeBrightness() {
        SpriteRenderer[] objs = FindObjectsOfType<SpriteRenderer>();

        foreach (SpriteRenderer go in objs) {
            go.material.SetColor("Tint", Color.white * brightnessSlider.value);
        }
        print(Color.white * brightnessSlider.value);
    }
    /// <summary>
    /// Only the selected button and screen are highlighted and shown. Non-gamepad modes show
    /// inputGO[2] and hide inputGO[3], while gamepad mode reapplies the hide and minimal settings.
    /// Every ActiveIfGamepad is told whether gamepad mode is on.
    /// </summary>
    public void ChangeInputType(int index) {
        inputType = (InputTypes)index;
        for (int i = 0; i < inputTypesButtons.Length; i++) {
            inputTypesButtons[i].color = i == index ? Color.white : Color.grey;
            inputTypesButtons[i].GetComponentInChildren<Text>(true).color = i == index ? Color.white : Color.grey;
            inputTypesScreens[i].SetActive(i == index);
            if (i < 2) {
                inputGO[i].SetActive(i == index);
            }
        }
        PlayerPrefs.SetInt("input", index);
        if (index != (int)InputTypes.GAMEPAD) {
            inputGO[2].SetActive(true);
            inputGO[3].SetActive(false);
        } else {
            GamepadUI_hide();
            GamepadUI_min();
        }
        foreach (ActiveIfGamepad go in FindObjectsOfType<ActiveIfGamepad>()) {
            go.show = index == (int)InputTypes.GAMEPAD;
        }
        UpdateTranslation();
    }
    public void ChangeImEffects() {
        if (playerChar != null && toggleImEffects != null) {
            playerChar.ImEffects = toggleImEffects.isOn;
            PlayerPrefs.SetInt("imEffects", toggleImEffects.isOn ? 1 : 0);
        }
    }
    public void ChangeCameraShake() {
        PlayerPrefs.SetInt("camShake", toggleCamShake.isOn ? 1 : 0);
        CC.shake = toggleCamShake.isOn;
    }
    public void ChangeFloatValues() {
        PlayerPrefs.SetInt("popupFloat", toggleFloats.isOn ? 1 : 0);
        floatValues = toggleFloats.isOn;
    }
    public void ChangeFPS() {
        showFPS = toggleShowFPS.isOn;
        PlayerPrefs.SetInt("fps", toggleShowFPS.isOn ? 1 : 0);
    }
    public void ChangePopups() {
        FindObjectOfType<PopupTextManager>().showPopup = togglePopups.isOn;
        PlayerPrefs.SetInt("popup", togglePopups.isOn ? 1 : 0);
    }
    /// <summary>
    /// Sets the sensitive joystick's MovementRange and saves the slider value.
    /// </summary>
    public void ChangeSensivity() {
        FindObjectOfType<CnControls.SensitiveJoystick>().MovementRange = sliderSensivity.value;
        PlayerPrefs.SetFloat("sens", sliderSensivity.value);
    }
    /// <summary>
    /// The arrows are scaled uniformly by the slider value.
    /// </summary>
    public void ChangeArrowsSize() {
        if (!MA) {
            MA = FindObjectOfType<MovementArrows>();
        }
        MA.transform.localScale = Vector3.one * sliderArrowsSize.value;
        PlayerPrefs.SetFloat("arrows", sliderArrowsSize.value);
    }
    /// <summary>
    /// Hiding switches off both gamepad layouts and locks the minimal toggle. GamepadUI_min then
    /// changes nothing while the layouts are hidden.
    /// </summary>
    public void GamepadUI_hide() {
        inputGO[2].SetActive(!toggleHideUI.isOn);
        inputGO[3].SetActive(!toggleHideUI.isOn);
        PlayerPrefs.SetInt("uiHide", toggleHideUI.isOn ? 1 : 0);
        if (toggleHideUI.isOn) {
            toggleMinUI.interactable = false;
        } else {
            toggleMinUI.interactable = true;
        }
        GamepadUI_min();
    }
    /// <summary>
    /// "uiMin" is saved only while the layouts are not hidden.
    /// </summary>
    public void GamepadUI_min() {
        if (!toggleHideUI.isOn) {
            inputGO[2].SetActive(!toggleMinUI.isOn);
            inputGO[3].SetActive(toggleMinUI.isOn);
            PlayerPrefs.SetInt("uiMin", toggleMinUI.isOn ? 1 : 0);
        }
    }
    public void ChangeMobsCounter() {
        PlayerPrefs.SetInt("uiMobsC", toggleMobsCounter.isOn ? 1 : 0);
    }
    public void ChangeSmooth() {
        if (CC == null) {
            CC = FindObjectOfType<CameraController>();
        }
        CC.smooth = sliderCamSmooth.value;
        PlayerPrefs.SetFloat("CamSmooth", sliderCamSmooth.value);
    }
    public void ChangeSmartCamera() {
        if (CC == null) {
            CC = FindObjectOfType<CameraController>();
        }
        CC.smartCamera = toggleCamOffset.isOn;
        PlayerPrefs.SetInt("camSmart", toggleCamOffset.isOn ? 1 : 0);
    }
    /// <summary>
    /// Toggle on means 30 frames per second, off means 60; the same value is stored and applied.
    /// </summary>
    public void ChangeFPS_limit() {
        PlayerPrefs.SetInt("targetFPS", toggleFPS_limit.isOn ? 30 : 60);
        Application.targetFrameRate = toggleFPS_limit.isOn ? 30 : 60;
    }
    /// <summary>
    /// Puts the joystick and skill buttons into move mode with time frozen in INPUT_SETTINGS;
    /// closing returns to the pause menu.
    /// </summary>
    public void StickSettings(bool active) {
        FindObjectOfType<CnControls.SimpleJoystick>().settingsMod = active;
        stickSetComplete.SetActive(active);
        PauseGO.SetActive(!active);
        ChangeState(active ? ScreenStates.INPUT_SETTINGS : ScreenStates.PAUSE);
        foreach (Image go in skillsButtons) {
            go.GetComponent<UI_move>().moveUI = active;
        }
    }
    /// <summary>
    /// Restores the joystick, skill button positions, scales and alphas to the defaults, using the
    /// same offsets as LoadPrefs, and stores them.
    /// </summary>
    public void StickSettingsReset() {
        FindObjectOfType<CnControls.SimpleJoystick>().Reset();
        foreach (Image go in skillsButtons) {
            go.GetComponent<UI_move>().Reset();
            go.color = new Color(go.color.r, go.color.g, go.color.b, defaultSkillAlpha - 0.2f);
            go.transform.localScale = new Vector3(defaultSkillScale + 0.5f, defaultSkillScale + 0.5f, defaultSkillScale + 0.5f);
        }
        foreach (Image go in skillsButtonsIcons) {
            go.color = new Color(go.color.r, go.color.g, go.color.b, defaultSkillAlpha + 0.3f);
            go.transform.localScale = new Vector3(defaultSkillScale, defaultSkillScale, defaultSkillScale);
        }
        skillsButtonsAlpha.value = defaultSkillAlpha;
        skillsButtonsSize.value = defaultSkillScale;
        skillsButtonsSizeText.text = defaultSkillScale.ToString();
        skillsButtonsAlphaText.text = defaultSkillAlpha.ToString();
        PlayerPrefs.SetFloat("butSkillScale", skillsButtonsSize.value);
        PlayerPrefs.SetFloat("butSkillAlpha", skillsButtonsAlpha.value);
    }
    /// <summary>
    /// Same scale and alpha offsets as LoadPrefs, applied live from the sliders and saved.
    /// </summary>
    public void ButtonsSkillsChange() {
        skillsButtonsSizeText.text = skillsButtonsSize.value.ToString();
        skillsButtonsAlphaText.text = skillsButtonsAlpha.value.ToString();
        foreach (Image go in skillsButtons) {
            go.transform.localScale = new Vector3(skillsButtonsSize.value + 0.5f, skillsButtonsSize.value + 0.5f, skillsButtonsSize.value + 0.5f);
            go.color = new Color(go.color.r, go.color.g, go.color.b, skillsButtonsAlpha.value - 0.2f);
        }
        foreach (Image go in skillsButtonsIcons) {
            go.color = new Color(go.color.r, go.color.g, go.color.b, skillsButtonsAlpha.value + 0.3f);
            go.transform.localScale = new Vector3(skillsButtonsSize.value, skillsButtonsSize.value, skillsButtonsSize.value);
        }
        PlayerPrefs.SetFloat("butSkillScale", skillsButtonsSize.value);
        PlayerPrefs.SetFloat("butSkillAlpha", skillsButtonsAlpha.value);
    }
    #region CHEATS
    /// <summary>
    /// Started and stopped by name, so a new call stops any earlier run of the coroutine before
    /// starting again.
    /// </summary>
    public void KillThemAll() {
        StopCoroutine("KillThemAllCoroutine");
        StartCoroutine("KillThemAllCoroutine", this);
    }
    /// <summary>
    /// Up to 10 passes, 0.1 seconds apart, each dealing ten times max HP to every listed creature
    /// still alive. The list is walked backwards so entries removed during a pass do not shift
    /// those still to be visited.
    /// </summary>
    IEnumerator KillThemAllCoroutine(GameManager myTarget) {
        int counter = 0;
        while (myTarget.mobsGo.Count > 0 && counter < 10) {
            for (int i = myTarget.mobsGo.Count - 1; i >= 0; i--) {
                if (myTarget.mobsGo[i].GetComponent<Creature>() != null) {
                    if (myTarget.mobsGo[i].GetComponent<Creature>().HP_cur > 0) {
                        myTarget.mobsGo[i].GetComponent<Creature>().SetDamage(myTarget.mobsGo[i].GetComponent<Creature>().HP_max * 10, 1f, false, null, false, false, null);
                    }
                }
            }
            yield return new WaitForSeconds(0.1f);
            counter++;
        }
    }
    /// <summary>
    /// The original cooldown is kept so switching the toggle off restores it.
    /// </summary>
    public void ImmortalToggle() {
        if (imTog.isOn) {
            oldCD = playerChar.immortalCD;
            playerChar.immortalCD = 99999;
        } else {
            playerChar.immortalCD = oldCD;
        }
    }
    public void OnePunchToggle() {
        if (opTog.isOn) {
            oldDamage = playerChar.attackDamage;
            playerChar.attackDamage = 99999;
        } else {
            playerChar.attackDamage = oldDamage;
        }
    }
    /// <summary>
    /// Erases every stored key, settings and progress alike.
    /// </summary>
    public void ClearAllPrefs() {
        PlayerPrefs.DeleteAll();
    }
    #endregion
    #region ADS
    /// <summary>
    /// Ignores the reward amount and name and revives the player.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        Ressurect();
    }

    public void onRewardedVideoClosed() {
    }
    #endregion
}
