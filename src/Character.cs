/*
 * Player character built on Creature. Awake reads saved building levels and class progress from
 * PlayerPrefs to size the inventory and pockets and to scale HP, stamina and damage. Start then
 * restores saved items, equips them and gives empty visual slots their default sprites. Derived
 * stats such as armor, weapon damage, attack speed and field of view combine base values with the
 * items in the Head, Body, Shield and Weapon slots, and PlayerController reads them every frame.
 * XP from AddXP drains into the bar over several frames through a coroutine that also handles
 * level-ups and achievements, and FixedUpdate toggles a contrast image effect while damage debuffs
 * are active.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using SmartLocalization;

public class Character : Creature{
	/// <summary>
	/// Found lazily in FixedUpdate and enabled only while a damage debuff is running.
	/// </summary>
	private ContrastStretch contrStretch;
	[Header("Body")]
	public SpriteRenderer HeadSprite;
	public SpriteRenderer BodySprite;
	public SpriteRenderer HandsSprite;
	public SpriteRenderer RightHandSprite;
	public SpriteRenderer LeftHandSprite;

	/// <summary>
	/// Fallback sprites that EquipCheckDefaults applies to slots with no item or with an item that
	/// has no sprite.
	/// </summary>
	public Sprite HeadDefault;
	public Sprite BodyDefault;
	public Sprite HandsDefault;
	public Sprite RightHandDefault;
	public Sprite LeftHandDefault;

	[Header("Inventory")]
	public ItemHead Head;
	public ItemBody Body;
	public ItemShield Shield;
	public ItemShield ShieldTemp;
	public ItemWeapon Weapon;
	public ItemWeapon ShieldWeapon;
	public ItemRing Ring;
	public ItemRing Amulet;

	/// <summary>
	/// Pocket slots; Awake sizes this array from the bld_pockets level, so level 0 gives an empty
	/// array.
	/// </summary>
	public ItemUsable[] usables;

	/// <summary>
	/// Inventory capacity; AddItem compares inventory.Count against the integer value of this enum.
	/// </summary>
	public InventorySize invSize;
	public int usablesSize;

	public ItemsDataBase ItemsDB;

    [Header("Character")]
    public CharacterClasses charClass;
	public WeaponTypes weaponType;

    /// <summary>
    /// Progress within the current level; it goes back to zero on every level-up.
    /// </summary>
    public float xp_cur;
	/// <summary>
	/// XP needed for the next level; UpdateXPmax sets it to 150 plus 50 per level, e.g. 300 at
	/// level 3.
	/// </summary>
	public float xp_max = xp_max_normal;
	const float xp_max_normal = 150;
	/// <summary>
	/// XP still waiting to be moved into xp_cur by XPCoroutine.
	/// </summary>
	float xp_mod;
	int xp_dailyBonus;
	/// <summary>
	/// Stamina maximum captured in Start, after Awake has applied the building bonus.
	/// </summary>
	public float defaultMP;

	public string helpID;

	private CameraController CC;

	public List<Item> inventory = new List<Item>();
	public List<ItemEquip> equiped = new List<ItemEquip>();

	private float criticalChance = 1f;
	/// <summary>
	/// Base chance of 1 plus the equipped weapon's bonus.
	/// </summary>
	public float  CriticalChance{get
		{
			return criticalChance + (Weapon != null ? Weapon.CriticalChance : 0);
		}}

	/// <summary>
	/// Feeds the animator's speedAttack; a weapon SpeedAttack of 3 gives 1 + 3/3 = 2.
	/// </summary>
	public float AttackSpeed {get{
		return 1 + ((Weapon != null ? Weapon.SpeedAttack/3f : 0));
		}}

	/// <summary>
	/// damageMod is a fraction: attackDamage 20 with damageMod 0.5 gives 20 × 1.5 = 30.
	/// </summary>
	public override float Damage {get{
			return attackDamage * (1 + damageMod);
		}}

	/// <summary>
	/// Archers and berserkers add the second slot's armor to weapon damage; for arrow items built
	/// by ItemShield.Init, that armor is half a weapon's damage.
	/// </summary>
	public float WeaponDamage{
		get {
			return (Weapon != null ? Weapon.Damage : 0) +  (charClass == CharacterClasses.ARCHER || charClass == CharacterClasses.BERSERKER ? (Shield != null ? Shield.Armor : 0) : 0);
		}
	}

	/// <summary>
	/// Without a shield, blocking uses a fixed 0.7.
	/// </summary>
	public float BlockDefence{
		get {
			return (Shield!= null ? Shield.DamageDefence : 0.7f);	
		}
	}
		

	/// <summary>
	/// Level counts as armor: level 5 with body 10, shield 4 and head 3 gives 22.
	/// </summary>
	public float ArmorDefence{
		get {
			return lvl + (Body != null ? Body.Armor : 0) + (Shield != null ? Shield.Armor : 0) + (Head!= null ? Head.Armor : 0); 	
		}
	}

    /// <summary>
    /// Camera size PlayerController eases toward in normal movement. The helmet sets the base (4
    /// bare-headed), and the camera controller's zoom offset is added, or 0 before Start finds CC.
    /// </summary>
    public float FOV_normal
    {
        get {
            return (CC ? CC.zoomMod : 0f) + (Head != null ? Head.FOW_main : 4);
        }
    }
    /// <summary>
    /// Wider view used while blocking, in stealth or during the wizard special; 5 bare-headed.
    /// </summary>
    public float FOV_mod
    {
        get
        {
            return (CC ? CC.zoomMod : 0f) + (Head != null ? Head.FOW_mod : 5);
        }
    }
    
	/// <summary>
	/// Whether image effects may run; Awake loads it from PlayerPrefs, and it defaults to on.
	/// </summary>
	public bool ImEffects = true;

	private void Awake (){
		#region InvSize
		// Boat building levels 1 to 4 pick a larger inventory; any other value, including a
		// missing key, gives the small one.
		switch (PlayerPrefs.GetInt("bld_boat")) {
		case 1:
			invSize = InventorySize.middle;
			break;
		case 2:
			invSize = InventorySize.large;
			break;
		case 3:
			invSize = InventorySize.veryLarge;
			break;
		case 4:
			invSize = InventorySize.giant;
			break;
		default:
			invSize = InventorySize.small;
			break;
		}
		#endregion

		ImEffects = PlayerPrefs.GetInt("imEffects",1) == 1;

		xp_dailyBonus = PlayerPrefs.GetInt("dailyXP");

		usablesSize = PlayerPrefs.GetInt("bld_pockets");
		usables = new ItemUsable[usablesSize];

		// Level is stored per class under curPoints plus the class number, so charClass must
		// already be set on the object; UpdateXPmax then derives xp_max from it.
		lvl = PlayerPrefs.GetInt("curPoints" + (int)charClass, 0);
		UpdateXPmax ();

		// Each building level adds 3 %, so hospital level 5 gives HP_max × 1.15. This runs in
		// Awake, before Start copies ST_max into defaultMP.
		HP_max = HP_max * (1 + 0.03f * PlayerPrefs.GetInt("bld_hsptl"));
		ST_max = ST_max * (1 + 0.03f * PlayerPrefs.GetInt("bld_crit"));
		attackDamage = attackDamage * (1 + 0.03f * PlayerPrefs.GetInt("bld_fght"));

	
		// Strength achievements are checked against the boosted values. Each PlayerPrefs key is
		// set only when its report succeeds, so unsent ones are tried again on the next Awake.
		if (Social.localUser.authenticated){
			if (HP_max >= 200 && !PlayerPrefs.HasKey("iron1")) {
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_IRON1",100f, (bool success)=>{if(success)
						{
							PlayerPrefs.SetInt("iron1",1);
						}});
			}
			if (ST_max >= 200 && !PlayerPrefs.HasKey("iron2")) {
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_IRON2",100f, (bool success)=>{if(success)
						{
							PlayerPrefs.SetInt("iron2",1);
						}});
			}
			if (attackDamage >= 200 && !PlayerPrefs.HasKey("iron3")) {
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_IRON3",100f, (bool success)=>{if(success)
						{
							PlayerPrefs.SetInt("iron3",1);
						}});
			}
		}
	}

	void Start ()
    {
		// Creature setup runs before anything reads the stats or slots.
		Init ();

        defaultMP = ST_max;

		// Saved items are loaded only when FullHP is set.
		if (FullHP)
			LoadItems ();
		
        // Runs after loading, so equipped sprites stay and only empty slots get defaults.
        EquipCheckDefaults();

		if (FindObjectOfType<AdManager>()){
			FindObjectOfType<AdManager>().CacheInterstitial();
		}

        CC = FindObjectOfType<CameraController>();

	}

	/// <summary>
	/// Rebuilds the inventory from PlayerPrefs counts keyed by item name, using the ItemsDB prefab
	/// in Resources. A usable count n adds n − 1 copies, so 4 adds three. A passive item with a
	/// count above 1 applies its effect once, adds one copy and stores 1. For equipment, a value
	/// above 100 marks the item as worn: it fills the slot, its count drops by one and its sprite
	/// is shown. When several items qualify, the last one in the list holds the slot.
	/// </summary>
	private void LoadItems(){
		ItemsDB = (Resources.Load("ItemsDB") as GameObject).GetComponent<ItemsDataBase>();
		foreach (Item item in ItemsDB.usableItems) {
			for (int i = PlayerPrefs.GetInt (item.Name); i > 1; i--) {
				inventory.Add (item);
			}
		}

		foreach (ItemUsable item in ItemsDB.passiveItems) {
			int count = PlayerPrefs.GetInt (item.Name);
			if (count > 1) {
				UseEffect (item.effect);
				inventory.Add (item);
				count--;
				PlayerPrefs.SetInt (item.Name, 1);
			}
		}


		foreach (ItemHead item in ItemsDB.equipmentHead) {
			if (PlayerPrefs.GetInt (item.Name) > 100) {
				Head = item;
				PlayerPrefs.SetInt (item.Name, PlayerPrefs.GetInt (item.Name) -1);
				EquipItem (item);
			}
		}

		foreach (ItemBody item in ItemsDB.equipmentBody) {
			if (PlayerPrefs.GetInt (item.Name) > 100) {
				Body = item;
				PlayerPrefs.SetInt (item.Name, PlayerPrefs.GetInt (item.Name) -1);
				EquipItem (item);
			}
		}

        // The weapon and second-slot lists depend on class; berserkers load only a weapon.
        if (charClass == CharacterClasses.WARRIOR)
        {
            foreach (ItemWeapon item in ItemsDB.equipmentWeapon_WARRIOR)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Weapon = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }

            foreach (ItemShield item in ItemsDB.equipmentSecondWeapon_WARRIOR)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Shield = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }
        }
        else if (charClass == CharacterClasses.ARCHER)
        {
            foreach (ItemWeapon item in ItemsDB.equipmentWeapon_ARCHER)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Weapon = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }

            foreach (ItemShield item in ItemsDB.equipmentSecondWeapon_ARCHER)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Shield = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }
        }
        else if (charClass == CharacterClasses.WIZARD)
        {
            foreach (ItemWeapon item in ItemsDB.equipmentWeapon_WIZARD)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Weapon = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }

            foreach (ItemShield item in ItemsDB.equipmentSecondWeapon_WIZARD)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Shield = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }
        }
        else if (charClass == CharacterClasses.HUNTER)
        {
            foreach (ItemWeapon item in ItemsDB.equipmentWeapon_HUNTER)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Weapon = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }

            foreach (ItemShield item in ItemsDB.equipmentSecondWeapon_HUNTER)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Shield = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }
        }
        else if(charClass == CharacterClasses.BERSERKER)
        {
            foreach (ItemWeapon item in ItemsDB.equipmentWeapon_BERSERKER)
            {
                if (PlayerPrefs.GetInt(item.Name) > 100)
                {
                    Weapon = item;
                    PlayerPrefs.SetInt(item.Name, PlayerPrefs.GetInt(item.Name) - 1);
                    EquipItem(item);
                }
            }
        }
	}
		
	/// <summary>
	/// Takes the item out of the database's item list and lowers its saved count, never below 1.
	/// Items not in that list are left alone. ItemsDB is assigned in LoadItems.
	/// </summary>
	public void UseItemCharacter(ItemUsable item){
		if (ItemsDB.items.Contains (item)) {
			if (PlayerPrefs.GetInt (item.Name) > 1){
				PlayerPrefs.SetInt (item.Name, PlayerPrefs.GetInt (item.Name) -1);
			}
			ItemsDB.items.Remove(item);
		}

    }

	#region Stats

	/// <summary>
	/// Called on load and on each level-up. It also zeroes progress, so any excess over the old
	/// xp_max does not carry over.
	/// </summary>
	private void UpdateXPmax(){
        xp_cur = 0f;
		xp_max = xp_max_normal + 50 * lvl;
	}

	public void AddHP(float value){
		HP_cur += value;
        // Heal particles spawn just behind the player and are destroyed after one second.
        Destroy(Instantiate(GetComponent<PlayerController>().healParticles, transform.position - transform.forward, Quaternion.identity), 1);
		// The amount is truncated to an integer before F1 formatting, so 12.7 shows as +12.0HP.
		Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), 
			"+" + ((int)value).ToString("F1") + "HP", Color.green, 1);
        if (SFX && WizHealSound)
        {
            SFX.PlaySFX(WizHealSound, SFX.transform.position);
        }
	}
	public void AddXP(int value){
		// xpMod is a percentage: 100 XP with xpMod 20 becomes 120.
		value = (int)(value * (1 + xpMod / 100f));

		Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), 
			"+" + value.ToString() + "XP", Color.yellow, 2f);
		xp_mod += value;
		// Restarting by name makes the coroutine recompute its step from the whole pending amount.
		StopCoroutine ("XPCoroutine");
		StartCoroutine ("XPCoroutine");
	}

	private int XP_Bonus(int i){
		switch (i) {
		case 2:
			return 120;
		case 3:
			return 150;
		case 4:
			return 170;
		case 5:
			return 200;
		default:
			return 100;
		}
	}

	IEnumerator XPCoroutine(){
		// The step is fixed at a thirtieth of the pending XP, so the bar fills over about 30
		// frames; e.g. 90 pending moves 3 per frame.
		float step = xp_mod /30;
		while (xp_mod > 0f) {
			xp_cur += step; 
			xp_mod -= step;
			// Clamped so float rounding cannot leave a negative remainder.
			if (xp_mod < 0) xp_mod = 0f;
			// A level-up needs progress strictly above xp_max and happens at most once per frame.
			if (xp_cur > xp_max) {
				if (LevelUpSFX){
					SFX.PlaySFX(LevelUpSFX, SFX.transform.position);
				}
				lvl++;
				if (Social.localUser.authenticated){
					if (lvl >= 50 && !PlayerPrefs.HasKey("achievement_devourer_of_hearts")) {
						// Each key is saved only when its report succeeds, so a failed one is retried.
						Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DEVOURER_OF_HEARTS",100f, (bool success)=>{if (success) PlayerPrefs.SetInt("achievement_devourer_of_hearts",1);});
					}
					if (lvl >= 100 && !PlayerPrefs.HasKey("achievement_devourer_of_souls")) {
						Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DEVOURER_OF_SOULS",100f, (bool success)=>{if (success) PlayerPrefs.SetInt("achievement_devourer_of_souls",1);});
					}
					if (lvl >= 200 && !PlayerPrefs.HasKey("achievement_devourer_of_worlds")) {
						Social.ReportProgress("YOUR_ACHIEVEMENT_ID_DEVOURER_OF_WORLDS",100f, (bool success)=>{if (success) PlayerPrefs.SetInt("achievement_devourer_of_worlds",1);});
					}
				}
				Popup.CreatePopupText(Camera.main.WorldToScreenPoint (transform.position),
                    LanguageManager.Instance.GetTextValue("LEVEL_UP"), Color.yellow, Random.Range(2f, 3f));
                UpdateXPmax ();
				
				PlayerPrefs.SetInt("LvlUp",PlayerPrefs.GetInt("LvlUp")+1);
			}
			yield return null;
		}
	}

	#endregion Stats

	#region Inventory

	public void AddItem(Item item, AudioClip SFX_OnGet = null){
		// When the inventory is full, the item is dropped without any sound, popup or effect.
		if (inventory.Count < (int)invSize) {
			if (SFX && SFX_OnGet) {
				SFX.PlaySFX (SFX_OnGet, transform.position);
			}
			// Equipment is announced under item_ keys and sets the NewItem flag. Other items use
			// trash_ keys, and passive usables apply their effect at once.
			if (item is ItemEquip) {
				Popup.CreatePopupText (Camera.main.WorldToScreenPoint (transform.position), 
					LanguageManager.Instance.GetTextValue ("item_" + item.Name), Color.white, 2f);
				PlayerPrefs.SetInt ("NewItem", 1);
			} else {
				Popup.CreatePopupText (Camera.main.WorldToScreenPoint (transform.position), 
					LanguageManager.Instance.GetTextValue ("trash_" + item.Name), Color.white, 2f);
				if (item is ItemUsable && ((ItemUsable)item).passive)
					AddEffect (((ItemUsable)item).effect);
			}
			inventory.Add (item);
		}
	}

	/// <summary>
	/// Announces a recipe and applies a passive effect as AddItem does, but never adds to the
	/// inventory. It still does nothing when the inventory is full, and equipment gets no popup.
	/// </summary>
	public void AddRecipe(Item item, AudioClip SFX_OnGet = null){
		if (inventory.Count < (int)invSize) {
			if (SFX && SFX_OnGet) {
				SFX.PlaySFX (SFX_OnGet, transform.position);
			}
			if (!(item is ItemEquip)) {
				
					Popup.CreatePopupText (Camera.main.WorldToScreenPoint (transform.position), 
						LanguageManager.Instance.GetTextValue ("itemGetRecipe") + ": " + LanguageManager.Instance.GetTextValue ("trash_" + item.Name), new Color(0.6f,0.1f,0.8f), 2f);
				if (item is ItemUsable && ((ItemUsable)item).passive)
					AddEffect (((ItemUsable)item).effect);
			}
		}
	}

	/// <summary>
	/// Changes only the sprite on the matching body renderer; the caller sets the stat slot, as
	/// LoadItems does first. Null items, items without sprites, rings and amulets leave the sprites
	/// unchanged.
	/// </summary>
	public void EquipItem(ItemEquip item){
		if (item != null && item.EquipSprite != null) {
			switch (item.EquipSlot) {
			case EquipmentSlots.Head:
				HeadSprite.sprite = item.EquipSprite;
				break;
			case EquipmentSlots.Shield:
			case EquipmentSlots.Arrows:
			case EquipmentSlots.Book:
				RightHandSprite.sprite = item.EquipSprite;
				break;
			case EquipmentSlots.Body:
				BodySprite.sprite = item.EquipSprite;
				break;
			case EquipmentSlots.Weapon:
			case EquipmentSlots.Bow:
			case EquipmentSlots.Staff:
				LeftHandSprite.sprite = item.EquipSprite;
				break;
			case EquipmentSlots.Ring1:
				break;
			case EquipmentSlots.Amulet:
				break;
			default:
				break;
			}
		}
	}

    /// <summary>
    /// Hands always reset to their default. The other renderers reset only when their slot is empty
    /// or its item has no sprite.
    /// </summary>
    public void EquipCheckDefaults()
    {
        if(Head == null || Head.EquipSprite == null)
        {
            HeadSprite.sprite = HeadDefault;
        }
        if (Body == null || Body.EquipSprite == null)
        {
            BodySprite.sprite = BodyDefault;
        }
        HandsSprite.sprite = HandsDefault;
        if (Weapon == null || Weapon.EquipSprite == null)
        {
            LeftHandSprite.sprite = LeftHandDefault;
        }
        if (Shield == null || Shield.EquipSprite == null)
        {
            RightHandSprite.sprite = RightHandDefault;
        }
    }

	public void RemoveItem(Item item){
		// Removes the first matching entry and does nothing if the item is absent.
		inventory.Remove(item);
	}

	#endregion Inventory

	void FixedUpdate(){
		// Looked up on the first physics step and disabled so it starts off; a ContrastStretch
		// must exist in the scene.
		if (!contrStretch)
	    {
	        contrStretch = FindObjectOfType<ContrastStretch>();
	        contrStretch.enabled = false;
	    }
		if(ImEffects){
			// The enabled flag is changed only when it has to switch.
			if(debuffDamage <= 0f && contrStretch.enabled){
				contrStretch.enabled = false;
			}
			else if(debuffDamage > 0f && !contrStretch.enabled){
				contrStretch.enabled = true;
			}
		}
		else{
			contrStretch.enabled = false;
		}
	}
	#region raid
	/// <summary>
	/// Clears immortality and both specials, stops every coroutine (which also drops pending XP)
	/// and has GameManager reload the dungeon.
	/// </summary>
	public override void Death(){
		Immortal = false;
		ctrl.ArchSpecial (false);
		ctrl.WizSpecial (false);
		StopAllCoroutines ();
		FindObjectOfType<GameManager>().ReloadDungeon();
	}
	#endregion raid
}
