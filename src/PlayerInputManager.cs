/*
 * Drives the player's HUD and routes gamepad buttons and UI controls into the PlayerController.
 * Init runs lazily from LateUpdate. It finds the GameManager, PlayerController and Character, then
 * sets the class-specific skill icons, panel colours and bar widths. Until a player is found, each
 * LateUpdate retries it. After that, LateUpdate copies health, stamina, XP, status and target data
 * into the bars and texts every frame. Attack, AttackStr and Block turn button presses into
 * PlayerController calls, using class-based skill indices. Settings toggles are saved to
 * PlayerPrefs. Usable slots, buff icons and a red screen pulse are refreshed on demand or when
 * health is low.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CnControls;
using SmartLocalization;

public class PlayerInputManager : MonoBehaviour
{
    [HideInInspector]
    public PlayerController PC;
    private Character player;
    public Image HP_bar;
    public Image ST_bar;
    public Image XP_bar;
    public Slider PoisonBar;
    public Slider PertificationBar;
    /// <summary>
    /// Slot i shows player.usables[i]; slots at or beyond player.usablesSize are hidden by
    /// UpdateSlots.
    /// </summary>
    public Button[] usSlots;

    public Text HP_text;
    public Text ST_text;
    public Text XP_text;
    public Text LVL_text;
    public Image pointBg;
    public Sprite pointBgWar;
    public Sprite pointBgArch;
    public Sprite pointBgWiz;
    public Sprite pointBgHunt;
    public Sprite pointBgBers;

    public Image mobHp1;
    public Image mobHp2;
    public Text mobStatsText;
    public Text mobClassText;
    /// <summary>
    /// Indexed by the integer value of the target Mob's mobPriority in LateUpdate.
    /// </summary>
    public Color[] mobNameColor = new Color[3];

    [Header("Skills icons")]
    public Image SpeedAttack;
    public Image StrengthAttack;
    public Image SpecialAttack;
    public Image SpeedAttackMin;
    public Image StrengthAttackMin;
    public Image SpecialAttackMin;
    /// <summary>
    /// Each class array is read with speed variants from index 0, strength variants from 3 and
    /// special variants from 6, matching the offsets used in Init.
    /// </summary>
    public Sprite[] warriorSkills;
    public Sprite[] archerSkills;
    public Sprite[] wizardSkills;
    public Sprite[] hunterSkills;
    public Sprite[] bersSkills;

    public SensitiveJoystick joystick;
    public Toggle togVibr;
    public Toggle togStick;
    public Toggle togStickRun;
    public bool vibration;

    public Image RedScreen;
    /// <summary>
    /// Row order is fixed by Init: 0 warrior, 1 archer, 2 wizard, 3 hunter, 4 berserker.
    /// </summary>
    private Sprite[][] skillsIcons;

    private GameManager GM;
    [Header("Buffs")]
    public GameObject Buff;
    public Transform buffsParent;
    /// <summary>
    /// Holds one EffectIcon per effect currently shown; UpdateBuffsList keeps it in step with
    /// player.buffsList.
    /// </summary>
    List<EffectIcon> buffsObjects = new List<EffectIcon>();

    // Use this for initialization
    private void Awake()
    {
        // A missing key defaults to 1, so vibration starts enabled.
        vibration = PlayerPrefs.GetInt("vibration", 1) == 1;
        togStickRun.isOn = PlayerPrefs.GetInt("run", 0) == 1;
        // The saved joystick settings are applied only when a SensitiveJoystick is in the scene;
        // "stick" defaults to snapping to the finger.
        if (FindObjectOfType<SensitiveJoystick>())
        {
            FindObjectOfType<SensitiveJoystick>().stickRun = togStickRun.isOn;
            FindObjectOfType<SimpleJoystick>().SnapsToFinger = PlayerPrefs.GetInt("stick", 1) == 1;
        }
        // Clears the saved flag on every Awake; the first Attack call sets it back to 1.
        PlayerPrefs.SetInt("normalAttack", 0);

        // The overlay starts fully transparent so RedScreenImpulse fades in from alpha 0.
        RedScreen.color = new Color(1, 1, 1, 0);
    }

    bool initialized = false;
    private void Init()
    {
        // Skips work only when already initialized and the player still exists; if the player was
        // lost, the whole setup runs again.
        if (initialized && player != null)
        {
            return;
        }

        GM = FindObjectOfType<GameManager>();

        // Leaves player null when on the death screen or with no object tagged "Player", so
        // LateUpdate calls Init again next frame.
        if (GM.screenState == GameManager.ScreenStates.DEATHSCREEN || !GameObject.FindGameObjectWithTag("Player"))
        {
            return;
        }
        PC = FindObjectOfType<PlayerController>();
        player = PC.GetComponent<Character>();
        // These refreshes read player, so they must run after it is assigned.
        UpdateSlots();
        UpdateBuffsList();

        skillsIcons = new Sprite[5][];
        skillsIcons[0] = warriorSkills;
        skillsIcons[1] = archerSkills;
        skillsIcons[2] = wizardSkills;
        skillsIcons[3] = hunterSkills;
        skillsIcons[4] = bersSkills;

        // Palettes are taken from the panels' current colours; the hunter and berserker colours
        // are fixed RGB that keep the strength panel's alpha.
        Color lgreen = SpeedAttack.transform.parent.GetComponent<Image>().color;
        Color lbrown = SpecialAttack.transform.parent.GetComponent<Image>().color;
        Color lblue = StrengthAttack.transform.parent.GetComponent<Image>().color;
        Color lhunter = new Color(0.5f, 0.25f, 0.1f, StrengthAttack.transform.parent.GetComponent<Image>().color.a);
        Color lbers = new Color(0.75f, 0.15f, 0.15f, StrengthAttack.transform.parent.GetComponent<Image>().color.a);

        // Each class gets one shared panel colour, its own icons and its own point background. The
        // strength icon adds 3 and the special icon adds 6 to the skill value, so a warrior
        // strength skill with value 1 uses warriorSkills[4].
        if (player.charClass == CharacterClasses.WARRIOR)
        {
            SpeedAttack.transform.parent.GetComponent<Image>().color = lgreen;
            SpecialAttack.transform.parent.GetComponent<Image>().color = lgreen;
            StrengthAttack.transform.parent.GetComponent<Image>().color = lgreen;
            SpeedAttack.sprite = skillsIcons[0][(int)PC.warriorSkill_Speed];
            StrengthAttack.sprite = skillsIcons[0][3 + (int)PC.warriorSkill_Strength];
            SpecialAttack.sprite = skillsIcons[0][6 + (int)PC.warriorSkill_Special];
            pointBg.sprite = pointBgWar;
        }
        else if (player.charClass == CharacterClasses.ARCHER)
        {
            SpeedAttack.transform.parent.GetComponent<Image>().color = lbrown;
            SpecialAttack.transform.parent.GetComponent<Image>().color = lbrown;
            StrengthAttack.transform.parent.GetComponent<Image>().color = lbrown;
            SpeedAttack.sprite = skillsIcons[1][(int)PC.archerSkill_Speed];
            StrengthAttack.sprite = skillsIcons[1][3 + (int)PC.archerSkill_Strength];
            SpecialAttack.sprite = skillsIcons[1][6 + (int)PC.archerSkill_Special];
            pointBg.sprite = pointBgArch;
        }
        else if (player.charClass == CharacterClasses.WIZARD)
        {
            SpeedAttack.transform.parent.GetComponent<Image>().color = lblue;
            SpecialAttack.transform.parent.GetComponent<Image>().color = lblue;
            StrengthAttack.transform.parent.GetComponent<Image>().color = lblue;
            SpeedAttack.sprite = skillsIcons[2][(int)PC.wizardSkill_Speed];
            StrengthAttack.sprite = skillsIcons[2][3 + (int)PC.wizardSkill_Strength];
            SpecialAttack.sprite = skillsIcons[2][6 + (int)PC.wizardSkill_Special];
            pointBg.sprite = pointBgWiz;
        }
        else if (player.charClass == CharacterClasses.HUNTER)
        {
            SpeedAttack.transform.parent.GetComponent<Image>().color = lhunter;
            SpecialAttack.transform.parent.GetComponent<Image>().color = lhunter;
            StrengthAttack.transform.parent.GetComponent<Image>().color = lhunter;
            SpeedAttack.sprite = skillsIcons[3][(int)PC.hunterSkill_Speed];
            StrengthAttack.sprite = skillsIcons[3][3 + (int)PC.hunterSkill_Strength];
            SpecialAttack.sprite = skillsIcons[3][6 + (int)PC.hunterSkill_Special];
            pointBg.sprite = pointBgHunt;
        }
        else if (player.charClass == CharacterClasses.BERSERKER)
        {
            SpeedAttack.transform.parent.GetComponent<Image>().color = lbers;
            SpecialAttack.transform.parent.GetComponent<Image>().color = lbers;
            StrengthAttack.transform.parent.GetComponent<Image>().color = lbers;
            SpeedAttack.sprite = skillsIcons[4][(int)PC.bersSkill_Speed];
            StrengthAttack.sprite = skillsIcons[4][3 + (int)PC.bersSkill_Strength];
            SpecialAttack.sprite = skillsIcons[4][6 + (int)PC.bersSkill_Special];
            pointBg.sprite = pointBgBers;
        }

        // The small icon set mirrors the colours and sprites just chosen for the full-size set.
        SpeedAttackMin.transform.parent.GetComponent<Image>().color = SpeedAttack.transform.parent.GetComponent<Image>().color;
        SpecialAttackMin.transform.parent.GetComponent<Image>().color = SpecialAttack.transform.parent.GetComponent<Image>().color;
        StrengthAttackMin.transform.parent.GetComponent<Image>().color = StrengthAttack.transform.parent.GetComponent<Image>().color;
        SpeedAttackMin.sprite = SpeedAttack.sprite;
        StrengthAttackMin.sprite = StrengthAttack.sprite;
        SpecialAttackMin.sprite = SpecialAttack.sprite;
        initialized = true;

        UpdateBarsSize();
    }

    /// <summary>
    /// Bar width grows with the stat maximum in steps, and only width changes while height is kept.
    /// Loop steps 0 to 9 set 100, steps 10 to 19 add 5, 20 to 29 add 6, 30 to 39 add 4, 40 to 49
    /// add 3, and 50 to 74 add 2. From 75 the loop stops, so the width is capped at 330. A maximum
    /// of 0 gives width 0. Any maximum from 1 to 10 gives 100. A maximum of 25 gives 100 + 50 + 30
    /// = 180.
    /// </summary>
    public void UpdateBarsSize()
    {
        float finalSize = 0;
        if (player == null)
        {
            Init();
        }

        for (int i = 0; i < player.HP_max; i++)
        {
            if (i < 10)
            {
                // Assigns rather than adds, so the first ten steps together give exactly 100.
                finalSize = 100;
            }
            else if (i < 20)
            {
                finalSize += 5;
            }
            else if (i < 30)
            {
                finalSize += 6;
            }
            else if (i < 40)
            {
                finalSize += 4;
            }
            else if (i < 50)
            {
                finalSize += 3;
            }
            else if (i < 75)
            {
                finalSize += 2;
            }
            else
            {
                break;
            }
        }

        HP_bar.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(finalSize, HP_bar.transform.parent.GetComponent<RectTransform>().sizeDelta.y);

        finalSize = 0;
        // Same stepping as the health bar, applied to the stamina maximum.
        for (int i = 0; i < player.ST_max; i++)
        {
            if (i < 10)
            {
                finalSize = 100;
            }
            else if (i < 20)
            {
                finalSize += 5;
            }
            else if (i < 30)
            {
                finalSize += 6;
            }
            else if (i < 40)
            {
                finalSize += 4;
            }
            else if (i < 50)
            {
                finalSize += 3;
            }
            else if (i < 75)
            {
                finalSize += 2;
            }
            else
            {
                break;
            }
        }

        ST_bar.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(finalSize, ST_bar.transform.parent.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Shows slots up to player.usablesSize. For each visible slot it tints the icon (first Image
    /// under child 0) and the slot backdrop (first Image found on the slot or its children). A
    /// filled slot gets a white icon with its sprite and a half-alpha backdrop. An empty slot gets
    /// a clear icon and a 0.05-alpha backdrop.
    /// </summary>
    public void UpdateSlots()
    {
        // Checking for size
        for (int i = 0; i < usSlots.Length; i++)
        {
            usSlots[i].gameObject.SetActive(i < player.usablesSize);

            // Slots hidden by the size check, or under an inactive parent, are left untouched.
            if (usSlots[i].gameObject.activeInHierarchy)
            {
                if (player.usables[i] != null)
                {
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.white;
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().sprite = player.usables[i].Icon;

                    usSlots[i].transform.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.5f);
                }
                else
                {
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.clear;
                    usSlots[i].transform.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.05f);
                }
            }
        }
    }

    /// <summary>
    /// Ignored while the player has exactly 0 HP. Empty slots and passive items do nothing.
    /// Otherwise the item's effect is applied, its sound plays when both the sound and the player's
    /// SFX exist, and the item leaves inventory and the slot.
    /// </summary>
    public void UseSlotButton(int index)
    {
        if (player.HP_cur == 0)
        {
            return;
        }

        if (player.usables[index] != null && !player.usables[index].passive)
        {
            player.AddEffect(player.usables[index].effect);
            if (player.SFX && player.usables[index].useSound)
            {
                player.SFX.PlaySFX(player.usables[index].useSound, player.SFX.transform.position);
            }

            // The saved count under the item's Name is lowered only when above 1; a stored 1 or
            // less is left as it is.
            if (PlayerPrefs.GetInt(player.usables[index].Name) > 1)
            {
                PlayerPrefs.SetInt(player.usables[index].Name, PlayerPrefs.GetInt(player.usables[index].Name) - 1);
            }
            player.inventory.Remove(player.usables[index]);
            player.usables[index] = null;
        }

        if (player)
        {
            UpdateSlots();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // GM is assigned in Init, which LateUpdate calls, so gamepad input is ignored until then.
        if (!GM)
        {
            return;
        }

        // Only while time has advanced and the game screen is active. Button0 maps to Attack,
        // Button2 to AttackStr and Button1 to Block, each sending both press and release.
        if (Time.time > 0 && GM.screenState == GameManager.ScreenStates.GAME)
        {
            if (Input.GetKeyDown(KeyCode.Joystick1Button0))
            {
                Attack(true);
            }
            if (Input.GetKeyUp(KeyCode.Joystick1Button0))
            {
                Attack(false);
            }
            if (Input.GetKeyDown(KeyCode.Joystick1Button2))
            {
                AttackStr(true);
            }
            if (Input.GetKeyUp(KeyCode.Joystick1Button2))
            {
                AttackStr(false);
            }
            if (Input.GetKeyDown(KeyCode.Joystick1Button1))
            {
                Block(true);
            }
            if (Input.GetKeyUp(KeyCode.Joystick1Button1))
            {
                Block(false);
            }
        }
    }

    private void LateUpdate()
    {
        // Keeps retrying setup every frame until a player exists.
        if (player == null)
        {
            Init();
        }
        if (GM.screenState == GameManager.ScreenStates.DEATHSCREEN || player == null)
        {
            return;
        }

        // Fill amounts are the current-to-maximum ratios.
        HP_bar.fillAmount = player.HP_cur / player.HP_max;
        ST_bar.fillAmount = player.ST_cur / player.ST_max;
        XP_bar.fillAmount = player.xp_cur / player.xp_max;

        if (player.PoisonCur > 0)
        {
            PoisonBar.gameObject.SetActive(true);
            // The divisor grows by 0.1 per player level. With PoisonMax 5 and lvl 10 the divisor
            // is 6, so PoisonCur 3 fills half the bar.
            PoisonBar.value = player.PoisonCur / (player.PoisonMax + player.lvl * 0.1f);
        }
        else if (PoisonBar.gameObject.activeInHierarchy)
        {
            PoisonBar.gameObject.SetActive(false);
        }

        if (player.PertificationCur > 0)
        {
            PertificationBar.gameObject.SetActive(true);
            PertificationBar.value = player.PertificationCur / (player.PertificationMax + player.lvl * 0.1f);
        }
        else if (PertificationBar.gameObject.activeInHierarchy)
        {
            PertificationBar.gameObject.SetActive(false);
        }

        // Health and stamina round up, so 0.2 HP left shows as 1; XP is truncated.
        HP_text.text = Mathf.CeilToInt(player.HP_cur) + "/" + Mathf.CeilToInt(player.HP_max);
        ST_text.text = Mathf.CeilToInt(player.ST_cur) + "/" + Mathf.CeilToInt(player.ST_max);
        XP_text.text = (int)player.xp_cur + "/" + (int)player.xp_max;

        LVL_text.text = player.lvl.ToString();

        // The target panel shows for any non-Mob target and for Mobs that are neither boss nor
        // miniBoss; with no target or a boss-tier Mob it is hidden.
        if (PC.playerTarget != null && !(PC.playerTarget is Mob && (((Mob)PC.playerTarget).mobPriority == Mob.MobPriority.boss || ((Mob)PC.playerTarget).mobPriority == Mob.MobPriority.miniBoss)))
        {
            mobStatsText.transform.parent.gameObject.SetActive(true);
            if (mobNameColor.Length > 0)
            {
                if (PC.playerTarget is Mob)
                {
                    mobStatsText.color = mobNameColor[(int)((Mob)PC.playerTarget).mobPriority];
                }
            }
            // Looks up the localized name with key "mobName_" plus creatureID. A short level label
            // and level number are added only for Mob targets.
            mobStatsText.text = LanguageManager.Instance.GetTextValue("mobName_" + PC.playerTarget.creatureID) + " " +
                (PC.playerTarget is Mob ? LanguageManager.Instance.GetTextValue("main_lvl_short") + " " + PC.playerTarget.lvl : string.Empty);
            if (PC.playerTarget is Mob)
            {
                mobClassText.text = LanguageManager.Instance.GetTextValue("mobClass_" + ((Mob)PC.playerTarget).mobClass.ToString());
            }
            else
            {
                mobClassText.text = string.Empty;
            }

            // Both health images receive the same ratio.
            mobHp1.fillAmount = PC.playerTarget.HP_cur / PC.playerTarget.HP_max;
            mobHp2.fillAmount = PC.playerTarget.HP_cur / PC.playerTarget.HP_max;
        }
        else
        {
            mobStatsText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Makes sure the "normalAttack" PlayerPrefs flag is written only once per component.
    /// </summary>
    bool normalAttack = false;

    /// <summary>
    /// The flag is set on press or release. Only a press attacks. Each class owns a block of 9
    /// attack indices: warrior 0, archer 9, wizard 18, hunter 27 and berserker 36. The speed skill
    /// value is added to its class's base, so an archer speed skill of 2 calls PC.Attack(11).
    /// </summary>
    public void Attack(bool press)
    {
        if (GM.screenState == GameManager.ScreenStates.INPUT_SETTINGS)
        {
            return;
        }

        if (!normalAttack)
        {
            PlayerPrefs.SetInt("normalAttack", 1);
            normalAttack = true;
        }
        if (press)
        {
            switch (player.charClass)
            {
                case CharacterClasses.WARRIOR:
                    PC.Attack((int)PC.warriorSkill_Speed);
                    break;
                case CharacterClasses.ARCHER:
                    PC.Attack((int)PC.archerSkill_Speed + 9);
                    break;
                case CharacterClasses.WIZARD:
                    PC.Attack((int)PC.wizardSkill_Speed + 18);
                    break;
                case CharacterClasses.HUNTER:
                    PC.Attack((int)PC.hunterSkill_Speed + 27);
                    break;
                case CharacterClasses.BERSERKER:
                    PC.Attack((int)PC.bersSkill_Speed + 36);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Strength attacks sit 3 into the class block; a wizard strength skill of 1 calls
    /// PC.Attack(22). A release matters only for the berserker rotate skill, which receives false
    /// to end its loop.
    /// </summary>
    public void AttackStr(bool press)
    {
        if (GM.screenState == GameManager.ScreenStates.INPUT_SETTINGS)
        {
            return;
        }

        if (press)
        {
            switch (player.charClass)
            {
                case CharacterClasses.WARRIOR:
                    PC.Attack((int)PC.warriorSkill_Strength + 3);
                    break;
                case CharacterClasses.ARCHER:
                    PC.Attack((int)PC.archerSkill_Strength + 12);
                    break;
                case CharacterClasses.WIZARD:
                    PC.Attack((int)PC.wizardSkill_Strength + 21);
                    break;
                case CharacterClasses.HUNTER:
                    PC.Attack((int)PC.hunterSkill_Strength + 30);
                    break;
                case CharacterClasses.BERSERKER:
                    PC.Attack((int)PC.bersSkill_Strength + 39);
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (player.charClass == CharacterClasses.BERSERKER && PC.bersSkill_Strength == BerserkerSkillsStrength.bersStrRotate)
            {
                PC.BersRotateAttackLoop(press);
            }
        }
    }

    /// <summary>
    /// Forwards both press and release to the class special. Warrior blocks; the other classes call
    /// their own special handler.
    /// </summary>
    public void Block(bool press)
    {
        if (GM.screenState == GameManager.ScreenStates.INPUT_SETTINGS)
        {
            return;
        }

        switch (player.charClass)
        {
            case CharacterClasses.WARRIOR:
                PC.Block(press);
                break;
            case CharacterClasses.ARCHER:
                PC.ArchSpecial(press);
                break;
            case CharacterClasses.WIZARD:
                PC.WizSpecial(press);
                break;
            case CharacterClasses.HUNTER:
                PC.HunterSpecial(press);
                break;
            case CharacterClasses.BERSERKER:
                PC.BersSpecFunction(press);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Saves the toggle as 1 or 0 and plays the item-select sound when the GameManager and its SFX
    /// exist.
    /// </summary>
    public void OnChangeVibration()
    {
        vibration = togVibr.isOn;
        PlayerPrefs.SetInt("vibration", togVibr.isOn ? 1 : 0);

        if (GM && GM.SFX)
        {
            GM.SFX.PlaySFX(GM.Inventory.SelectItemSound, GM.SFX.transform.position);
        }
    }

    /// <summary>
    /// Finds the joystick lazily. The setting is applied and saved only when a SensitiveJoystick
    /// exists, so a missing joystick leaves "stick" unchanged.
    /// </summary>
    public void OnChangeMoveVJ()
    {
        if (joystick == null)
        {
            joystick = FindObjectOfType<SensitiveJoystick>();
        }
        if (joystick != null)
        {
            joystick.SnapsToFinger = togStick.isOn;
            PlayerPrefs.SetInt("stick", togStick.isOn ? 1 : 0);

            if (GM && GM.SFX)
            {
                GM.SFX.PlaySFX(GM.Inventory.SelectItemSound, GM.SFX.transform.position);
            }
        }
    }

    /// <summary>
    /// Same lazy lookup as OnChangeMoveVJ; saves "run" only when a joystick was found.
    /// </summary>
    public void OnChangeStickRun()
    {
        if (joystick == null)
        {
            joystick = FindObjectOfType<SensitiveJoystick>();
        }
        if (joystick != null)
        {
            joystick.stickRun = togStickRun.isOn;
            PlayerPrefs.SetInt("run", togStickRun.isOn ? 1 : 0);

            if (GM && GM.SFX)
            {
                GM.SFX.PlaySFX(GM.Inventory.SelectItemSound, GM.SFX.transform.position);
            }
        }
    }

    /// <summary>
    /// Works in two passes. The first walks the icons backwards so RemoveAt does not skip entries;
    /// it drops icons whose effect is no longer in player.buffsList and records those still
    /// present. The second instantiates one Buff prefab under buffsParent for each listed effect
    /// with no recorded icon.
    /// </summary>
    public void UpdateBuffsList()
    {
        List<IEffect> existantIEffects = new List<IEffect>();
        if (buffsObjects.Count > 0)
        {
            for (int i = buffsObjects.Count - 1; i >= 0; i--)
            {
                if (!player.buffsList.Contains(buffsObjects[i].effect))
                {
                    // The list entry is removed even when its icon object no longer exists.
                    if (buffsObjects[i] != null)
                    {
                        Destroy(buffsObjects[i].gameObject);
                    }
                    buffsObjects.RemoveAt(i);
                }
                else
                {
                    existantIEffects.Add(buffsObjects[i].effect);
                }
            }
        }

        if (player != null && player.buffsList.Count > 0)
        {
            foreach (IEffect target in player.buffsList)
            {
                if (!existantIEffects.Contains(target))
                {
                    EffectIcon eff = Instantiate(Buff, buffsParent).GetComponent<EffectIcon>();
                    eff.Init(target);
                    buffsObjects.Add(eff);
                }
            }
        }
    }

    /// <summary>
    /// Starts the slow low-health pulse when HP falls below 20 percent of the maximum (below 10 for
    /// a 50 HP maximum). The colored flag keeps a second pulse from starting while one runs.
    /// </summary>
    private void FixedUpdate()
    {
        if (player && !colored && player.HP_cur < player.HP_max * 0.2f)
        {
            rsCoroutine = RedScreenImpulse(0.65f, 0.3f);
            StartCoroutine(rsCoroutine);
        }
    }

    /// <summary>
    /// Replaces any running pulse with a faster, stronger one: alpha 0.8 with a 0.07-second time
    /// instead of 0.65 with 0.3.
    /// </summary>
    public void GetDamageScreen()
    {
        if (rsCoroutine != null)
        {
            StopCoroutine(rsCoroutine);
        }
        rsCoroutine = RedScreenImpulse(0.8f, 0.07f);
        StartCoroutine(rsCoroutine);
    }

    bool colored;
    IEnumerator rsCoroutine;
    /// <summary>
    /// Does nothing when player.ImEffects is false. Otherwise the alpha eases toward value, then
    /// holds for time seconds, then eases back to 0. Each frame moves by the remaining gap divided
    /// by time, times deltaTime. Each phase ends within 0.02 of its goal. From alpha 0 with value
    /// 0.8, time 0.07 and deltaTime 0.02, the first step is about 0.23.
    /// </summary>
    private IEnumerator RedScreenImpulse(float value, float time)
    {
        if (!player.ImEffects)
        {
            yield break;
        }
        colored = true;
        Color targetColor = new Color(1, 1, 1, value);
        Color startColor = new Color(1, 1, 1, 0);
        // Starts from the current alpha so a pulse that replaced a stopped one continues smoothly
        // from where it was.
        Color newColor = RedScreen.color;
        while (Mathf.Abs(RedScreen.color.a - targetColor.a) > 0.02f)
        {
            newColor.a += (targetColor.a - RedScreen.color.a) / time * Time.deltaTime;
            RedScreen.color = newColor;
            yield return null;
        }

        yield return new WaitForSeconds(time);
        while (Mathf.Abs(RedScreen.color.a - startColor.a) > 0.02f)
        {
            newColor.a += (startColor.a - RedScreen.color.a) / time * Time.deltaTime;
            RedScreen.color = newColor;
            yield return null;
        }

        // Clearing both lets FixedUpdate start a new low-health pulse and lets GetDamageScreen
        // skip StopCoroutine.
        colored = false;
        rsCoroutine = null;
        yield break;
    }
}
