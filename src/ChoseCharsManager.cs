/*
 * Drives the class and skill screen. It reads the chosen class, building levels, points and
 * selected skills from PlayerPrefs, draws one class's skill grid at a time, and lets the player
 * buy, upgrade, select and reset skills. Awake builds skillsDB from the five per-class arrays.
 * SelectClass, DrawDetails and Load then redraw the grid and the detail panel whenever classIndex
 * or skillIndex changes. curPoints, curPrice and the fifteen enum fields hold the working state,
 * and SaveAll writes them back. ButBack and LoadNext both call SaveAll before switching scene, and
 * sounds play only once FixedUpdate has found SFX.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//класс выбора характеристик
public class ChoseCharsManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the Inspector; no method here reads it.
	/// </summary>
	public TutorialManager Tutor;
	/// <summary>
	/// Jagged table indexed first by class (0 warrior to 4 berserker) and then by skill. Within a
	/// class, skills 0-2, 3-5 and 6-8 form the speed, strength and special groups, matching the
	/// offsets used in Load and SelectSkill.
	/// </summary>
	public Skill[][] skillsDB;
	public Skill[] skillsWarrior;
	public Skill[] skillsArcher;
	public Skill[] skillsWizard;
	public Skill[] skillsHunter;
	public Skill[] skillsBerserker;
	/// <summary>
	/// Localization keys indexed by classIndex, passed to GetTextValue to name the building a
	/// locked skill needs.
	/// </summary>
	public String[] buildingNames;
	/// <summary>
	/// One grid object per class; SelectClass keeps only the one at classIndex active.
	/// </summary>
	public GameObject[] SkillsGoDb;

	//интерфейс
	[Space]
	public Image icon;
	public Text title;
	public Text description;
	public Text upgrade; 
	public Text warPoints;
	public Text archPoints;
	public Text wizPoints;
	public Text huntPoints;
	public Text bersPoints;
	public Button BuyButton;
	public Button SelectButton;
	public Button NextButton;
	/// <summary>
	/// Hidden at the end of AwakeLoad and by WarningCancel; nothing here shows it.
	/// </summary>
	public GameObject WarningWindow; //окошко с предупреждением
	public Sprite defaultIcon;

	//воины - Воин
	[Header("Warrior's skills")]
	public Button WarriorButton;
	public WarriorSkillsSpeed warriorSkill_Speed;
	public WarriorSkillsStrength warriorSkill_Strength;
	public WarriorSkillsSpecial warriorSkill_Special;
	//воины - Арчер
	[Header("Archer's skills")]
	public Button ArcherButton;
	public ArcherSkillsSpeed archerSkill_Speed;
	public ArcherSkillsStrength archerSkill_Strength;
	public ArcherSkillsSpecial archerSkill_Special;
	//воины - Маг
	[Header("Wizard's skills")]
	public Button  WizardButton;
	public WizardSkillsSpeed wizardSkill_Speed;
	public WizardSkillsStrength wizardSkill_Strength;
	public WizardSkillsSpecial wizardSkill_Special;
	//воины - Охотник
	[Header("Hunter's skills")]
	public Button HunterButton;
	public HunterSkillsSpeed hunterSkill_Speed;
	public HunterSkillsStrength hunterSkill_Strength;
	public HunterSkillsSpecial hunterSkill_Special;
	//воины - Берсерк
	[Header("Berserker's skills")]
	public Button  BerserkerButton;
	public BerserkerSkillsSpeed bersSkill_Speed;
	public BerserkerSkillsStrength bersSkill_Strength;
	public BerserkerSkillsSpecial bersSkill_Special;

	//Основной интерфейс
	[Header("Header UI")]
	public Text CoinsText;
	public Text GemsText;
	
	//текущий класс
	[HideInInspector] public int classIndex;
	/// <summary>
	/// Index into skillsDB[classIndex] of the skill shown in the detail panel. The value -100 means
	/// no skill is picked, and DrawDetails then shows the base-stats text.
	/// </summary>
	private int skillIndex; //индекс текущего скилла

	//индексы классов: 0-Воин, 1-лучник, 2-маг, 3-охотник, 4-берсерк
	private int[] curPoints; //сколько очков
	/// <summary>
	/// Per-class counter, defaulting to 1 on load. BuySkillButton raises it by one per purchase,
	/// and ResetSkills puts it back to 1.
	/// </summary>
	private int[] curPrice; //цена прокачки
	/// <summary>
	/// Per-class building level from the "bld_*" keys. Level 0 hides the class button, level 1
	/// locks every skill except the first of each group, and DrawDetails uses it as the upgrade
	/// cap.
	/// </summary>
	private int[] maxLvls; //максимальный уровень персонажа

	[Header("Sounds")]
	public AudioClip UI_effect;
	/// <summary>
	/// Found lazily in FixedUpdate, so every sound call checks it for null first.
	/// </summary>
	private SFXController SFX;

	/// <summary>
	/// Also rerun by ResetSkills through AwakeLoad, which rebuilds every piece of state from
	/// PlayerPrefs.
	/// </summary>
	private void Awake()
	{
		AwakeLoad();
	}

	/// <summary>
	/// LoadDefault must run before the table is built and before SelectClass, because it sets
	/// classIndex, maxLvls and the level -1 locks that Load reads.
	/// </summary>
	private void AwakeLoad()
	{
		LoadDefault();

		skillsDB = new Skill[5][];
		skillsDB[0] = skillsWarrior;
		skillsDB[1] = skillsArcher;
		skillsDB[2] = skillsWizard;
		skillsDB[3] = skillsHunter;
		skillsDB[4] = skillsBerserker;

		//устанавливаем язык игры из PlayerPrefs
		LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetInt("lang") == 0 ? "en-US" : "ru-RU");

		// SelectClass already calls Load. Load runs again after UpdateTranslation so the values it
		// writes into Text fields end up on top, since UpdateTranslation rewrites every Text whose
		// object name is a localization key.
		SelectClass(classIndex);

		//перезагружаем весь текст
		UpdateTranslation();

		//загружаем сохранения
		Load();

		//убираем окошко с предупреждением
		WarningWindow.SetActive(false);
	}

	/// <summary>
	/// Polls input each frame. Escape closes an open shop first and otherwise acts as back, while
	/// joystick buttons 1 and 0 act as back and next.
	/// </summary>
	void Update()
	{
		//если нажали кнопку назад на устройстве
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// If either the item shop or the crystal shop is active, Escape only closes the shop
			// and does not leave the scene.
			if (FindObjectOfType<ItemsShopManager>().Shop.activeInHierarchy ||
			    FindObjectOfType<ItemsShopManager>().CrystalShop.activeInHierarchy)
			{
				FindObjectOfType<ItemsShopManager>().ShowShop(false);
			}
			else
			{
				ButBack();
			}
		}
		
		// The interactable check keeps a second press from starting another scene load after
		// ButBack or LoadNext has disabled the button.
		if (Input.GetKeyDown(KeyCode.JoystickButton1) && GameObject.Find("ButtonBack").GetComponent<Button>().interactable)
		{
			ButBack();
		}

		if (Input.GetKeyDown(KeyCode.JoystickButton0) && GameObject.Find("ButtonNext").GetComponent<Button>().interactable)
		{
			LoadNext();
		}
	}

	/// <summary>
	/// Looks SFX up until it is found. Until then, the SelectClass call made during Awake and any
	/// early button presses play no sound.
	/// </summary>
	void FixedUpdate()
	{
		if (!SFX)
		{
			SFX = FindObjectOfType<SFXController>();
		}
	}

	//загрузка класса, скиллов из памяти
	private void LoadDefault()
	{
		// Missing keys read as 0, so a fresh save starts on the warrior with the first skill of
		// every group selected.
		classIndex = PlayerPrefs.GetInt("curChar");

		//Warrior
		warriorSkill_Speed = (WarriorSkillsSpeed)PlayerPrefs.GetInt("curSkill0_spd");
		warriorSkill_Strength = (WarriorSkillsStrength)PlayerPrefs.GetInt("curSkill0_str");
		warriorSkill_Special = (WarriorSkillsSpecial)PlayerPrefs.GetInt("curSkill0_spc");
		
		//Archer
		archerSkill_Speed = (ArcherSkillsSpeed)PlayerPrefs.GetInt("curSkill1_spd");
		archerSkill_Strength = (ArcherSkillsStrength)PlayerPrefs.GetInt("curSkill1_str");
		archerSkill_Special = (ArcherSkillsSpecial)PlayerPrefs.GetInt("curSkill1_spc");

		//Wizard
		wizardSkill_Speed = (WizardSkillsSpeed)PlayerPrefs.GetInt("curSkill2_spd");
		wizardSkill_Strength = (WizardSkillsStrength)PlayerPrefs.GetInt("curSkill2_str");
		wizardSkill_Special = (WizardSkillsSpecial)PlayerPrefs.GetInt("curSkill2_spc");

		//Hunter
		hunterSkill_Speed = (HunterSkillsSpeed)PlayerPrefs.GetInt("curSkill3_spd");
		hunterSkill_Strength = (HunterSkillsStrength)PlayerPrefs.GetInt("curSkill3_str");
		hunterSkill_Special = (HunterSkillsSpecial)PlayerPrefs.GetInt("curSkill3_spc");

		//Berserker
		bersSkill_Speed = (BerserkerSkillsSpeed)PlayerPrefs.GetInt("curSkill4_spd");
		bersSkill_Strength = (BerserkerSkillsStrength)PlayerPrefs.GetInt("curSkill4_str");
		bersSkill_Special = (BerserkerSkillsSpecial)PlayerPrefs.GetInt("curSkill4_spc");

		//ресурсы
		CoinsText.text = PlayerPrefs.GetInt("money").ToString();
		GemsText.text = PlayerPrefs.GetInt("gems").ToString();

		// A building level of 0 or 1 changes what the skill grid allows, as handled below for each
		// class.
		maxLvls = new int[5];
		maxLvls[0] = PlayerPrefs.GetInt("bld_war");
		maxLvls[1] = PlayerPrefs.GetInt("bld_arch");
		maxLvls[2] = PlayerPrefs.GetInt("bld_wzrd");
		maxLvls[3] = PlayerPrefs.GetInt("bld_hunt");
		maxLvls[4] = PlayerPrefs.GetInt("bld_bers");
		
		//если здание не построено, то пропадает доступ к скиллам
		if (maxLvls[0] == 0)
		{
			// Building not built: the class cannot be opened at all.
			WarriorButton.gameObject.SetActive(false);
		}
		else if (maxLvls[0] == 1)
		{
			// Building at level 1: only indices 0, 3 and 6, the first skill of each group, stay
			// usable. Every other skill gets lvl -1, which Load and DrawDetails treat as locked by
			// the building.
			for (int i = 0; i < skillsWarrior.Length; i++)
			{
				if (i == 0 || i == 3 || i == 6)
					continue;
				
				skillsWarrior[i].lvl = -1;
			}
		}

		if (maxLvls[1] == 0)
		{
			ArcherButton.gameObject.SetActive(false);
		}
		else if (maxLvls[1] == 1)
		{
			for (int i = 0; i < skillsArcher.Length; i++)
			{
				if (i == 0 || i == 3 || i == 6)
					continue;
				skillsArcher[i].lvl = -1;
			}
		}

		if (maxLvls[2] == 0)
		{
			WizardButton.gameObject.SetActive(false);
		}
		else if (maxLvls[2] == 1)
		{
			for (int i = 0; i < skillsWizard.Length; i++)
			{
				if (i == 0 || i == 3 || i == 6)
					continue;
				skillsWizard[i].lvl = -1;
			}
		}

		if (maxLvls[3] == 0)
		{
			HunterButton.gameObject.SetActive(false);
		}
		else if (maxLvls[3] == 1)
		{
			for (int i = 0; i < skillsHunter.Length; i++)
			{
				if (i == 0 || i == 3 || i == 6)
					continue;
				skillsHunter[i].lvl = -1;
			}
		}

		if (maxLvls[4] == 0)
		{
			BerserkerButton.gameObject.SetActive(false);
		}
		else if (maxLvls[4] == 1)
		{
			for (int i = 0; i < skillsBerserker.Length; i++)
			{
				if (i == 0 || i == 3 || i == 6)
					continue;
				skillsBerserker[i].lvl = -1;
			}
		}
	}

	//загрузка сохранений
	private void Load()
	{
		// Redraws only the current class's grid, then highlights the selected skills of all five
		// classes, and finally rereads points and prices.
		NextButton.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_next");
		
		//перезагрузка скилов
		for (int i = 0; i < skillsDB[classIndex].Length; i++)
		{
			// The level-1 building lock is reapplied after each ReloadSkill call, so the locked
			// state does not depend on what that call sets lvl to.
			skillsDB[classIndex][i].ReloadSkill();

			//если он не дефолтный и его здание в базе первого уровня
			if (classIndex == 0 && PlayerPrefs.GetInt("bld_war") == 1 ||
			    classIndex == 1 && PlayerPrefs.GetInt("bld_arch") == 1 ||
			    classIndex == 2 && PlayerPrefs.GetInt("bld_wzrd") == 1 ||
			    classIndex == 3 && PlayerPrefs.GetInt("bld_hunt") == 1 ||
			    classIndex == 4 && PlayerPrefs.GetInt("bld_bers") == 1)
			{
				// Indices 0, 3 and 6 are the first skill of each group and stay open at building
				// level 1.
				if (i != 0 && i != 3 && i != 6)
				{
					skillsDB[classIndex][i].lvl = -1;
				}
			}

			// Creates or reuses the icon child at index 0. The colour it sets is replaced just
			// below according to the skill's level.
			CreateChildImage(skillsDB[classIndex][i].transform, skillsDB[classIndex][i].icon);
			skillsDB[classIndex][i].GetComponentInChildren<Text>().text = String.Empty;

			//Это улучшение закрыто по причине - постройка в деревне
			if (skillsDB[classIndex][i].lvl == -1)
			{
				// Locked by the building (lvl -1): dark overlay at 0.7 alpha.
				skillsDB[classIndex][i].transform.GetChild(0).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
			}
			//Это улучшение не куплено
			else if (skillsDB[classIndex][i].lvl == 0)
			{
				// Not bought (lvl 0): near-black tint, 0.05 per channel.
				skillsDB[classIndex][i].transform.GetChild(0).GetComponent<Image>().color = new Color(1f/20, 1f/20, 1f/20, 0.7f);

			}
			//Это улучшение куплено
			else
			{
				// Bought: mid-grey tint, and the level number is written into the button's Text.
				skillsDB[classIndex][i].transform.GetChild(0).GetComponent<Image>().color = new Color(55 / 100f, 55 / 100f, 55 / 100f, 0.7f);

				// The label is cleared earlier in each pass, so only bought skills show a number.
				skillsDB[classIndex][i].GetComponentInChildren<Text>().text = skillsDB[classIndex][i].lvl.ToString();
			}
		}

		//визуализируем скиллы
		skillsDB[0][(int) warriorSkill_Speed].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		// The strength enum is offset by 3 and the special enum by 6. For example, a strength
		// value of 2 lights skill 5. Selected skills are drawn white over the tint set above.
		skillsDB[0][3 + (int) warriorSkill_Strength].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[0][6 + (int) warriorSkill_Special].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[1][(int) archerSkill_Speed].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[1][3 + (int) archerSkill_Strength].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[1][6 + (int) archerSkill_Special].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[2][(int) wizardSkill_Speed].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[2][3 + (int) wizardSkill_Strength].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[2][6 + (int) wizardSkill_Special].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[3][(int) hunterSkill_Speed].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[3][3 + (int) hunterSkill_Strength].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[3][6 + (int) hunterSkill_Special].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[4][(int) bersSkill_Speed].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[4][3 + (int) bersSkill_Strength].transform.GetChild(0).GetComponent<Image>().color = Color.white;
		skillsDB[4][6 + (int) bersSkill_Special].transform.GetChild(0).GetComponent<Image>().color = Color.white;

		//считывание текущего кол-ва очков
		curPoints = new int[5];
		// Points default to 0 and prices to 1 when no key exists yet.
		for (int i = 0; i < curPoints.Length; i++)
		{
			curPoints[i] = PlayerPrefs.GetInt("curPoints" + i, 0);
		}
		
		//выводим значения на экран
		if (classIndex == 0)
		{
			// The current class's panel gets a bright tint and the other four keep a dim one. For
			// example, classIndex 0 makes the warrior panel red (0.9, 0.1, 0.1) instead of (0.2,
			// 0.1, 0.1).
			warPoints.transform.parent.GetComponent<Image>().color = new Color(9/10f, 1f/10, 1f/10);
			archPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 2/10f, 1f/10);
			wizPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10f, 1f/10, 2/10f);
			huntPoints.transform.parent.GetComponent<Image>().color = new Color(3/10f, 15/100f, 5/100f);
			bersPoints.transform.parent.GetComponent<Image>().color = new Color(4/10f, 25/100f, 5/100f);
		}
		else if (classIndex == 1)
		{
			warPoints.transform.parent.GetComponent<Image>().color = new Color(2/10f, 1f/10, 1f/10);
			archPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 9/10f, 1f/10);
			wizPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 1f/10, 2/10f);
			huntPoints.transform.parent.GetComponent<Image>().color = new Color(3/10f, 15/100f, 5/100f);
			bersPoints.transform.parent.GetComponent<Image>().color = new Color(4/10f, 25/100f, 5/100f);
		}
		else if (classIndex == 2)
		{
			warPoints.transform.parent.GetComponent<Image>().color = new Color(2/10f, 1f/10, 1f/10);
			archPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 2/10f, 1f/10);
			wizPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 1f/10, 9/10f);
			huntPoints.transform.parent.GetComponent<Image>().color = new Color(3/10f, 15/100f, 5/100f);
			bersPoints.transform.parent.GetComponent<Image>().color = new Color(4/10f, 25/100f, 5/100f);
		}
		else if (classIndex == 3)
		{
			warPoints.transform.parent.GetComponent<Image>().color = new Color(2/10f, 1f/10, 1f/10);
			archPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 2/10f, 1f/10);
			wizPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10f, 1f/10, 2/10f);
			huntPoints.transform.parent.GetComponent<Image>().color = new Color(5/10f, 25/100f, 5/100f);
			bersPoints.transform.parent.GetComponent<Image>().color = new Color(4/10f, 25/100f, 5/100f);
		}
		else if (classIndex == 4)
		{
			warPoints.transform.parent.GetComponent<Image>().color = new Color(2/10f, 1f/10, 1f/10);
			archPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10, 2/10f, 1f/10);
			wizPoints.transform.parent.GetComponent<Image>().color = new Color(1f/10f, 1f/10, 2/10f);
			huntPoints.transform.parent.GetComponent<Image>().color = new Color(3/10f, 15/100f, 5/100f);
			bersPoints.transform.parent.GetComponent<Image>().color = new Color(6/10f, 45/100f, 1/10f);
		}
		
		// The counters are written only after curPoints is reread from PlayerPrefs, so they show
		// the saved values.
		warPoints.text = curPoints[0].ToString();
		archPoints.text = curPoints[1].ToString();
		wizPoints.text = curPoints[2].ToString();
		huntPoints.text = curPoints[3].ToString();
		bersPoints.text = curPoints[4].ToString();

		//считывание цены прокачки
		curPrice = new int[5];
		for (int i = 0; i < curPrice.Length; i++)
		{
			// The default of 1 matches the value ResetSkills stores.
			curPrice[i] = PlayerPrefs.GetInt("curPrice" + i, 1);
		}
	}
	
	//создаем дочерний объект для кнопки
	private void CreateChildImage(Transform parent, Sprite icon)
	{
		// Reuses the first child if the button already has one, so repeated Load calls never add
		// more images.
		GameObject child;

		// A new child is stretched over the parent by anchors 0 to 1 and rotated -45 degrees
		// around Z.
		if (parent.childCount == 0)
		{
			child = new GameObject();
			child.transform.SetParent(parent);
			child.AddComponent<RectTransform>();
			child.GetComponent<RectTransform>().anchorMin = Vector2.zero;
			child.GetComponent<RectTransform>().anchorMax = Vector2.one;
			child.GetComponent<RectTransform>().rotation = Quaternion.Euler(0f, 0f, -45);
			child.AddComponent<Image>();
		}
		else
		{
			child = parent.GetChild(0).gameObject;
		}

		// A missing icon becomes a fully transparent image instead of showing an empty sprite.
		if (icon == null)
		{
			child.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		}
		else
		{
			child.GetComponent<Image>().color = new Color(30/100f, 30/100f, 30/100f, 80/100f);
			child.GetComponent<Image>().sprite = icon;
		}
	}

	//выводим описание скилла
	private void DrawDetails()
	{
		// Fills the detail panel for skillIndex. Locked, unbought, upgradable and capped skills
		// each get their own button state, and a negative index other than -100 leaves the panel
		// unchanged.
		if (skillIndex >= 0) //если все в пределах нормы, то выводим инфу о скилле
		{
			//вывод описания и т.д.
			icon.gameObject.SetActive(true);
			icon.sprite = skillsDB[classIndex][skillIndex].icon;
			title.text = skillsDB[classIndex][skillIndex].Name;
			description.text = skillsDB[classIndex][skillIndex].Description;
			upgrade.text = String.Empty;
			SelectButton.GetComponentInChildren<Text>(true).text = LanguageManager.Instance.GetTextValue("ui_slctBut");
			
			//активируем кнопки
			BuyButton.gameObject.SetActive(true);
			SelectButton.gameObject.SetActive(true);

			//Это улучшение закрыто по причине - постройка в деревне
			if (skillsDB[classIndex][skillIndex].lvl == -1)
			{
				// Locked by the building: no buy button, selection disabled, and a red note naming
				// the building.
				BuyButton.gameObject.SetActive(false);
				SelectButton.interactable = false;
				upgrade.text = "<color=RED>" + LanguageManager.Instance.GetTextValue("ui_skillNeedUpdateBuilding") +
                               " '" + LanguageManager.Instance.GetTextValue(buildingNames[classIndex]) + "'</color>\n";
			}
			//Это улучшение не куплено
			else if (skillsDB[classIndex][skillIndex].lvl == 0)
			{
				// The price shown is lvl + 1, the same cost BuySkillButton deducts, so an unbought
				// skill costs 1 point.
				BuyButton.interactable = true;
				SelectButton.interactable = false;
				BuyButton.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_buyBut") + " (" 
				                                                + (skillsDB[classIndex][skillIndex].lvl + 1) + " " + LanguageManager.Instance.GetTextValue("ui_skills_pointsShort") + ")";
			}
			//Это улучшение куплено и его еще можно прокачать
			else if (skillsDB[classIndex][skillIndex].lvl < maxLvls[classIndex] ||
			         (maxLvls[classIndex] <= 3 && skillsDB[classIndex][skillIndex].lvl < 3 &&
			         (skillIndex == 0 || skillIndex == 3 || skillIndex == 6)))
			{
				// A skill can be upgraded while lvl is below the building level. The first skill
				// of each group can also reach 3 when the building is at most 3. For example, with
				// building 2, skill 0 at lvl 2 fails the first test but passes the second, so it
				// can still go to 3.
				BuyButton.interactable = true;
				SelectButton.interactable = true;
				BuyButton.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_updBut") + " (" 
				                                                + (skillsDB[classIndex][skillIndex].lvl + 1) + " " + LanguageManager.Instance.GetTextValue("ui_skills_pointsShort") + ")";
			}
			//улучшение максимально возможное по улучшениям в деревне
			else
			{
				// At the cap the skill can still be selected, but the buy button is hidden.
				SelectButton.gameObject.SetActive(true);
				BuyButton.gameObject.SetActive(false);
				// Below level 25 the cap comes from the building, so the panel asks for a building
				// upgrade; at 25 or above it shows the max-level text.
				if (skillsDB[classIndex][skillIndex].lvl < 25)
				{
					upgrade.text = "<color=RED>" + LanguageManager.Instance.GetTextValue("ui_skillNeedUpdateBuilding") +
					               " '" + LanguageManager.Instance.GetTextValue(buildingNames[classIndex]) + "'</color>\n";
				}
				else
				{
					upgrade.text = upgrade.text = LanguageManager.Instance.GetTextValue("ui_skills_max");
				}
			}
		
			//ну и плюс опишем значимость скилла.
			upgrade.text += skillsDB[classIndex][skillIndex].Upgrage;
		}
		//если же просто не выбрано ни что в ChooseContent
		else if (skillIndex == -100)
		{
			//вывод описания базовых характеристик
			icon.gameObject.SetActive(false);
			// The -100 state set by SelectClass shows the base-stats text and hides both action
			// buttons.
			title.text = String.Empty;
			description.text = LanguageManager.Instance.GetTextValue("tutorial_baseChars");
			upgrade.text = String.Empty;
			BuyButton.gameObject.SetActive(false);
			SelectButton.gameObject.SetActive(false);
		}
	}
	
	//обновление всего визуального текста
	private void UpdateTranslation()
	{
		// Any Text whose GameObject name is a localization key is overwritten, including ones
		// other code has filled in.
		Text[] texts = FindObjectsOfType<Text>();
			
		for (int i = 0; i < texts.Length; i++)
		{
			// Texts whose names are not keys keep their content.
			if (LanguageManager.Instance.HasKey(texts[i].name))
				texts[i].text = LanguageManager.Instance.GetTextValue(texts[i].name);
		}
	}
	
	//сохранить все параментры обратно в память телефона
	private void SaveAll()
	{
		//сохраняем класс и очки
		PlayerPrefs.SetInt("curChar", classIndex);
		// Points and prices are written for all five classes, not only the current one.
		PlayerPrefs.SetInt("curPoints0", curPoints[0]);
		PlayerPrefs.SetInt("curPoints1", curPoints[1]);
		PlayerPrefs.SetInt("curPoints2", curPoints[2]);
		PlayerPrefs.SetInt("curPoints3", curPoints[3]);
		PlayerPrefs.SetInt("curPoints4", curPoints[4]);
		PlayerPrefs.SetInt("curPrice0", curPrice[0]);
		PlayerPrefs.SetInt("curPrice1", curPrice[1]);
		PlayerPrefs.SetInt("curPrice2", curPrice[2]);
		PlayerPrefs.SetInt("curPrice3", curPrice[3]);
		PlayerPrefs.SetInt("curPrice4", curPrice[4]);

		//сохранение выбранных характеристик
		//Warrior
		PlayerPrefs.SetInt("curSkill0_spd", (int) warriorSkill_Speed);
		PlayerPrefs.SetInt("curSkill0_str", (int) warriorSkill_Strength);
		PlayerPrefs.SetInt("curSkill0_spc", (int) warriorSkill_Special);

		//Archer
		PlayerPrefs.SetInt("curSkill1_spd", (int) archerSkill_Speed);
		PlayerPrefs.SetInt("curSkill1_str", (int) archerSkill_Strength);
		PlayerPrefs.SetInt("curSkill1_spc", (int) archerSkill_Special);

		//Wizard
		PlayerPrefs.SetInt("curSkill2_spd", (int) wizardSkill_Speed);
		PlayerPrefs.SetInt("curSkill2_str", (int) wizardSkill_Strength);
		PlayerPrefs.SetInt("curSkill2_spc", (int) wizardSkill_Special);

		//Hunter
		PlayerPrefs.SetInt("curSkill3_spd", (int) hunterSkill_Speed);
		PlayerPrefs.SetInt("curSkill3_str", (int) hunterSkill_Strength);
		PlayerPrefs.SetInt("curSkill3_spc", (int) hunterSkill_Special);
		
		//Berserker
		PlayerPrefs.SetInt("curSkill4_spd", (int) bersSkill_Speed);
		PlayerPrefs.SetInt("curSkill4_str", (int) bersSkill_Strength);
		PlayerPrefs.SetInt("curSkill4_spc", (int) bersSkill_Special);
	}
	
	//обнулить все характеристики класса
	public void ResetSkills(AudioClip AudioPotion, bool returnPoints)
	{
		//возвращаем очки в бочку!
		if (returnPoints)
			foreach (Skill skill in skillsDB[classIndex])
			{
				// Refunds a level's cost, lvl + 1 - 1 = lvl, one step at a time. For example, a
				// bought skill at lvl 3 returns 3 + 2 + 1 = 6 points, the same as buying levels 1
				// to 3. A default skill stops at lvl 1 and returns 3 + 2 = 5.
				while (skill._default && skill.lvl > 1 || !skill._default && skill.lvl > 0)
				{
					curPoints[classIndex] += skill.lvl;
					skill.lvl--;
				}
				// Each skill's own saved state is written, even when it gave back no points.
				skill.SaveSkill();
			}

		// Every class's choices are saved first, so the reread below keeps the other classes'
		// selections. These lines then reset the three saved choices for this class to the first
		// skill of each group. The in-memory enum fields are then reread from these keys when
		// AwakeLoad calls LoadDefault.
		SaveAll();
		// With these keys zeroed, the first skill of each group becomes this class's selection
		// again.
		PlayerPrefs.SetInt("curSkill" + classIndex + "_spd", 0);
		PlayerPrefs.SetInt("curSkill" + classIndex + "_str", 0);
		PlayerPrefs.SetInt("curSkill" + classIndex + "_spc", 0);
		// curPrice was already saved by SaveAll above, so the reset value and the refunded points
		// are written again below.
		curPrice[classIndex] = 1;

		// These writes must come before AwakeLoad, because Load rereads curPoints and curPrice
		// from PlayerPrefs.
		PlayerPrefs.SetInt("curPoints0", curPoints[0]);
		PlayerPrefs.SetInt("curPoints1", curPoints[1]);
		PlayerPrefs.SetInt("curPoints2", curPoints[2]);
		PlayerPrefs.SetInt("curPoints3", curPoints[3]);
		PlayerPrefs.SetInt("curPoints4", curPoints[4]);
		PlayerPrefs.SetInt("curPrice0", curPrice[0]);
		PlayerPrefs.SetInt("curPrice1", curPrice[1]);
		PlayerPrefs.SetInt("curPrice2", curPrice[2]);
		PlayerPrefs.SetInt("curPrice3", curPrice[3]);
		PlayerPrefs.SetInt("curPrice4", curPrice[4]);

		// Rebuilds everything from the saved keys. Because SFX is usually found by now, the
		// SelectClass call inside it also plays the UI sound.
		AwakeLoad();

		//лок
		warPoints.text = curPoints[0].ToString();
		// Refreshes the counters after the reload.
		archPoints.text = curPoints[1].ToString();
		wizPoints.text = curPoints[2].ToString();
		huntPoints.text = curPoints[3].ToString();
		bersPoints.text = curPoints[4].ToString();

		//проигрываем звук смывания бонусов!
		if (SFX && AudioPotion)
			SFX.PlaySFX(AudioPotion, SFX.transform.position);
	}

	//добавить лвл
	public void AddLvl(AudioClip AudioLvlUp)
	{
		// Grants one point to the current class only, and persists it at once rather than waiting
		// for SaveAll.
		curPoints[classIndex]++;
		// The key name matches the one Load reads, "curPoints" plus the class index.
		PlayerPrefs.SetInt("curPoints" + classIndex, curPoints[classIndex]);
		//лок
		warPoints.text = curPoints[0].ToString();
		archPoints.text = curPoints[1].ToString();
		wizPoints.text = curPoints[2].ToString();
		huntPoints.text = curPoints[3].ToString();
		bersPoints.text = curPoints[4].ToString();

		//проигрываем звук повышения уровня
		if (SFX && AudioLvlUp)
			SFX.PlaySFX(AudioLvlUp, SFX.transform.position);
	}

	//добавить лвл
	public void AddLvlGreat(AudioClip AudioLvlUp)
	{
		// Same as AddLvl but grants 10 points.
		curPoints[classIndex] += 10;
		PlayerPrefs.SetInt("curPoints" + classIndex, curPoints[classIndex]);
		//лок
		warPoints.text = curPoints[0].ToString();
		archPoints.text = curPoints[1].ToString();
		wizPoints.text = curPoints[2].ToString();
		huntPoints.text = curPoints[3].ToString();
		bersPoints.text = curPoints[4].ToString();

		//проигрываем звук повышения уровня
		if (SFX && AudioLvlUp)
			SFX.PlaySFX(AudioLvlUp, SFX.transform.position);
	}

	//выбор класса
	public void SelectClass(int index)
	{
		// Plays nothing when called from Awake, because SFX has not been found yet.
		if (SFX)
			SFX.PlaySFX(UI_effect, SFX.transform.position);
		
		// The class is stored immediately, so a scene reload reopens on it even without SaveAll.
		classIndex = index;
		PlayerPrefs.SetInt("curChar", classIndex);
		
		// Clears the skill selection so DrawDetails shows the base-stats text for the new class.
		skillIndex = -100;

		//показываем только скиллы выбранного класса
		for (int i = 0; i < SkillsGoDb.Length; i++)
		{
			// Exactly one class grid stays visible, provided classIndex is within the bounds of
			// SkillsGoDb.
			if (i == classIndex)
			{
				SkillsGoDb[i].SetActive(true);
			}
			else
			{
				SkillsGoDb[i].SetActive(false);
			}
		}
		
		// Lets the item shop refresh its slots for the new class.
		FindObjectOfType<ItemsShopManager>().UpdateSlotsScreen();

		//вызываем прорисовку окна
		DrawDetails();

		//перезагружаем содержимое
		Load();
	}

	//нажатие кнопки выбора скилла
	public void ChoseSkillButton(int index)
	{
		// Stores the pressed index and redraws the panel; nothing is bought or selected here.
		if (SFX)
			SFX.PlaySFX(UI_effect, SFX.transform.position);

		// The index comes from the skill button and is read by SelectSkill and BuySkillButton.
		skillIndex = index;
		DrawDetails();
	}

	//выбор скилла
	public void SelectSkill()
	{
		// Maps skillIndex into its group and writes the enum for the current class. For example,
		// index 7 sets the special choice to 7 - 6 = 1.
		if (SFX)
			SFX.PlaySFX(UI_effect, SFX.transform.position);
		
		//выбираем скилл
		if (classIndex == 0)
		{
			// Each class's branch uses the same 3/6/9 boundaries, so every class's skills are laid
			// out in three groups of three.
			if (skillIndex < 3) warriorSkill_Speed = (WarriorSkillsSpeed)skillIndex;
			else if (skillIndex < 6) warriorSkill_Strength = (WarriorSkillsStrength)(skillIndex - 3);
			else if (skillIndex < 9) warriorSkill_Special = (WarriorSkillsSpecial)(skillIndex - 6);
		}
		else if (classIndex == 1)
		{
			if (skillIndex < 3) archerSkill_Speed = (ArcherSkillsSpeed)skillIndex;
			else if (skillIndex < 6) archerSkill_Strength = (ArcherSkillsStrength)(skillIndex - 3);
			else if (skillIndex < 9) archerSkill_Special = (ArcherSkillsSpecial)(skillIndex - 6);
		}
		else if (classIndex == 2)
		{
			if (skillIndex < 3) wizardSkill_Speed = (WizardSkillsSpeed)skillIndex;
			else if (skillIndex < 6) wizardSkill_Strength = (WizardSkillsStrength)(skillIndex - 3);
			else if (skillIndex < 9) wizardSkill_Special = (WizardSkillsSpecial)(skillIndex - 6);
		}
		else if (classIndex == 3)
		{
			if (skillIndex < 3) hunterSkill_Speed = (HunterSkillsSpeed)skillIndex;
			else if (skillIndex < 6) hunterSkill_Strength = (HunterSkillsStrength)(skillIndex - 3);
			else if (skillIndex < 9) hunterSkill_Special = (HunterSkillsSpecial)(skillIndex - 6);
		}
		else if (classIndex == 4)
		{
			if (skillIndex < 3) bersSkill_Speed = (BerserkerSkillsSpeed)skillIndex;
			else if (skillIndex < 6) bersSkill_Strength = (BerserkerSkillsStrength)(skillIndex - 3);
			else if (skillIndex < 9) bersSkill_Special = (BerserkerSkillsSpecial)(skillIndex - 6);
		}

		//обновляем окно информации и перезагружаем окна
		DrawDetails();
		// Load relights the chosen skill white in the grid.
		Load();
	}
	
	//покупка скилла в базе
	public void BuySkillButton()
	{
		//текущая цена
		if (curPoints[classIndex] >= skillsDB[classIndex][skillIndex].lvl + 1)
		{
			// The cost is the next level number: going from lvl 2 to 3 takes 3 points. When there
			// are too few points, nothing happens.
			curPoints[classIndex] -= skillsDB[classIndex][skillIndex].lvl + 1;
			skillsDB[classIndex][skillIndex].lvl++;
			skillsDB[classIndex][skillIndex].SaveSkill();

			// Counts purchases for this class; ResetSkills sets it back to 1.
			curPrice[classIndex]++;
			
			// Saves before Load, because Load rereads curPoints and curPrice from PlayerPrefs.
			SaveAll();
			Load();
			DrawDetails();
			// Buying also makes the bought skill the selected one in its group.
			SelectSkill();
		}
	}

	//отменяем предупреждение
	public void WarningCancel()
	{
		if (SFX)
			SFX.PlaySFX(UI_effect, SFX.transform.position);
		
		// Only hides the window; no state changes.
		WarningWindow.SetActive(false);
	}
	
	//нажатие следующей кнопки в гславном меню
	public void ButNext()
	{
		// The sound plays here, and LoadNext then saves and changes scene.
		if (SFX)
			SFX.PlaySFX(UI_effect, SFX.transform.position);
		
		LoadNext();
	}
	//нажатие кнопки назад в главном меню
	public void ButBack()
	{
		// Looks the button up by name each time, so the scene must contain an object called
		// "ButtonBack" with a Button.
		if (GameObject.Find("ButtonBack").GetComponent<Button>().interactable)
		{
			if (SFX)
				SFX.PlaySFX(UI_effect, SFX.transform.position);

			SaveAll();
			// Disabling the button before the load keeps a second press or Update poll from saving
			// and loading again.
			GameObject.Find("ButtonBack").GetComponent<Button>().interactable = false;
			// Switches to the "base" scene after all choices have been saved.
			Fading.LoadScene("base", false, false);
		}
	}

	//загружаем главный экран
	public void LoadNext()
	{
		// Saves first, so the next scene reads the current class, points and skill choices.
		SaveAll();
		// Disabled so that Update's joystick check cannot trigger a second load.
		GameObject.Find("ButtonNext").GetComponent<Button>().interactable = false;
		Fading.LoadScene("world", false, false);
	}
}
