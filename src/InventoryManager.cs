/*
 * Drives the inventory screen for the scene's Character. It draws the bag slots and six equipment
 * slots as child images and shows the selected item's details in a side panel. It also performs
 * equip, unequip, drop, sell, use, quick-slot assignment and destroy actions on the character's
 * fields and lists. All actions share selectedIndex: a value of 0 or more is a bag index, and -1
 * to -6 stand for the Ring, Head, Amulet, Shield, Body and Weapon slots. The character is looked
 * up lazily by the first DisplayInventory call, and button handlers assume that has already
 * happened. After each change the handlers call DisplayInventory, which redraws everything and
 * empties the details panel.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Public fields are wired in the Unity Inspector. The private references to the character, sound
/// and game manager are filled at run time by Init or EquipItem.
/// </summary>
public class InventoryManager : MonoBehaviour {
    #region [ Vars ]

    [Header("Slots")]
    public Image[] inventoryMain;

    /// <summary>
    /// Scroll content whose height Init sets from the bag size.
    /// </summary>
    public RectTransform invSizeRect;

    public Sprite defaultSprite;
    [Header("Equip")]
    public Image[] equips;

    /// <summary>
    /// Indexed by an equipment item's Quality cast to int, so it needs an entry for every Quality
    /// value used.
    /// </summary>
    public Color[] QualitiesColors = new Color[5];

    [Header("Details")]
    public Image detImage;

    public Text detTitle;
    public Text detClass;
    public Text detStats1;
    public Text detStats2;
    public Text detStats3;
    public Text detDetails;
    public Button butEquip;
    public Button butDrop;
    public Button butSell;
    public Button butUse;
    public Button butDestroy;
    public Button butDestroyAll;
    /// <summary>
    /// Quick-use slot buttons: button i mirrors character.usables[i]. The icon image sits under the
    /// button's first child, and only buttons below character.usablesSize are shown.
    /// </summary>
    public Button[] usSlots;

    /// <summary>
    /// Set by the two destroy-warning buttons and read by DestroyWarningConfirm to choose between
    /// destroying one item and destroying every same-named one.
    /// </summary>
    private bool destroyAll;

    /// <summary>
    /// Placeholder icons shown only while the matching equipment field is empty.
    /// </summary>
    public Image DefaultHeadIcon;
    public Image DefaultBodyIcon;
    public Image DefaultLeftHandIcon;
    public Image DefaultRightHandIcon;

    /// <summary>
    /// Confirmation panel for destroying. It is hidden on every redraw and every new slot
    /// selection.
    /// </summary>
    public GameObject DestroyWarning;

    [Header("Advanced Stats")]
    public Image bar_HP;
    public Image bar_MP;
    public Text txt_HP;
    public Text txt_MP;
    public Text txt_Coins;
    public Text txt_Gems;
    /// <summary>
    /// These animators receive the "UP" trigger after money changes.
    /// </summary>
    public Animator anim_Coins;
    public Animator anim_Gems;

    [Header("Audio")]
    public AudioClip InvOpenSound;

    public AudioClip InvCloseSound;
    public AudioClip EquipItemSound;
    public AudioClip UnequipItemSound;
    public AudioClip SelectItemSound;
    public AudioClip SellSound;

    /// <summary>
    /// Found by Init. SFX is null-checked before each sound, while GM is used without a check.
    /// </summary>
    private SFXController SFX;
    private GameManager GM;

    /// <summary>
    /// Selection code shared by every action. Its initial value of -1 is the same code as the ring
    /// slot.
    /// </summary>
    public int selectedIndex = -1;
    int curItemsCount;

    /// <summary>
    /// Null until Init or EquipItem fills it. DisplayInventory treats null as a sign that Init has
    /// not run yet.
    /// </summary>
    private Character character;

    /// <summary>
    /// When true, the details panel offers a sell button for sellable items.
    /// </summary>
    public bool sell;

    #endregion [ Vars ]

    /// <summary>
    /// Finds the scene objects and sizes the bag view. It runs once, from the first
    /// DisplayInventory while character is null.
    /// </summary>
    void Init() {
        character = FindObjectOfType<Character>();
        // Four slots per row and 140 units per row: invSize 12 gives 12/4*140 = 420. Integer
        // division drops a partial row, so invSize 10 gives 280.
        invSizeRect.sizeDelta = new Vector2(0, (int)character.invSize / 4 * 140);
        // Walks from the last slot down to invSize. With 16 slots and invSize 12, slots 15 to 12
        // are hidden.
        for (int i = inventoryMain.Length - 1; i >= (int)character.invSize; i--) {
            inventoryMain[i].gameObject.SetActive(false);
        }
        invSizeRect.position = Vector3.zero;
        SFX = FindObjectOfType<SFXController>();
        GM = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Refreshes the HP and stamina bars and the money and gem counters. It needs Init to have set
    /// character and GM.
    /// </summary>
    public void UpdateStats() {
        // Image.fillAmount clamps the current/max ratio to 0–1.
        bar_HP.fillAmount = character.HP_cur / character.HP_max;
        bar_MP.fillAmount = character.ST_cur / character.ST_max;
        // Values are rounded up for display, so 12.2 HP out of 50 shows "13/50".
        txt_HP.text = Mathf.CeilToInt(character.HP_cur) + "/" + Mathf.CeilToInt(character.HP_max);
        txt_MP.text = Mathf.CeilToInt(character.ST_cur) + "/" + Mathf.CeilToInt(character.ST_max);
        // Coins shown are curMoney plus moneyMod, and gems are gemsDefault plus curGems.
        txt_Coins.text = (GM.curMoney + GM.moneyMod).ToString();
        txt_Gems.text = (GM.gemsDefault + GM.curGems).ToString();
    }

    #region [ Display Inventory ]

    /// <summary>
    /// Redraws the equipment and bag slots and then empties the details panel. Equipment comes from
    /// the character's fields, and the bag comes from itemsList.
    /// </summary>
    public void DisplayInventory(List<Item> itemsList) {
        if (character == null) {
            Init();
        }
        // The last argument gives equipment images the wider 25-unit inset when the child image is
        // first created.
        CreateChildImage(equips[0].transform, character.Ring ? character.Ring.Icon : null, true);
        CreateChildImage(equips[1].transform, character.Head ? character.Head.Icon : null, true);
        CreateChildImage(equips[2].transform, character.Amulet ? character.Amulet.Icon : null, true);
        CreateChildImage(equips[3].transform, character.Shield ? character.Shield.Icon : null, true);
        CreateChildImage(equips[4].transform, character.Body ? character.Body.Icon : null, true);
        CreateChildImage(equips[5].transform, character.Weapon ? character.Weapon.Icon : null, true);
        // The Unity object bool test shows each placeholder only when its slot field is null.
        DefaultHeadIcon.gameObject.SetActive(!character.Head);
        DefaultBodyIcon.gameObject.SetActive(!character.Body);
        DefaultLeftHandIcon.gameObject.SetActive(!character.Shield);
        DefaultRightHandIcon.gameObject.SetActive(!character.Weapon);
        DestroyWarning.SetActive(false);
        // The loop is bounded by invSize rather than the list length, so unused slots get an empty
        // image.
        for (int i = 0; i<(int)character.invSize; i++){
            // Positions past the list end, and null entries, are drawn as empty slots.
            if(itemsList.Count > i && itemsList[i])
                CreateChildImage(inventoryMain[i].transform, itemsList[i].Icon, false);
            else
                CreateChildImage(inventoryMain[i].transform, null, false);
        }
        // Empties the details panel but leaves selectedIndex unchanged.
        DisplayItemDetails(null);
    }
    
    /// <summary>
    /// Handles a click on bag slot index. It plays the select sound, records the selection and
    /// shows the item. An empty slot only empties the panel and keeps the previous selection.
    /// </summary>
    public void OnSlotDown(int index) {
        // Resets the shared equip button label, which OnEquipDown switches to "unequip".
        butEquip.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemEquip");
        DestroyWarning.SetActive(false);
        if (character.inventory.Count > index) {
            if (SFX) {
                SFX.PlaySFX(SelectItemSound, SFX.transform.position);
            }
            selectedIndex = index;

            DisplayItemDetails(character.inventory[index]);
        }
        else if (character.inventory.Count <= index) {
            DisplayItemDetails(null);
        }
    }

    /// <summary>
    /// Handles a click on equipment slot 0–5 and maps it to selection codes -1 to -6. An index
    /// outside 0–5 leaves the selection and panel as they were.
    /// </summary>
    public void OnEquipDown(int index) {
        switch (index) {
            case 0:
                // DisplayItemDetails runs before selectedIndex changes, so its destroy-all check
                // still sees the previous selection.
                DisplayItemDetails(character.Ring);
                selectedIndex = -1;
                break;
            case 1:
                DisplayItemDetails(character.Head);
                selectedIndex = -2;
                break;
            case 2:
                DisplayItemDetails(character.Amulet);
                selectedIndex = -3;
                break;
            case 3:
                DisplayItemDetails(character.Shield);
                selectedIndex = -4;
                break;
            case 4:
                DisplayItemDetails(character.Body);
                selectedIndex = -5;
                break;
            case 5:
                DisplayItemDetails(character.Weapon);
                selectedIndex = -6;
                break;
        }
        DestroyWarning.SetActive(false);
        // Hidden explicitly because DisplayItemDetails decided this button's visibility from the
        // old selectedIndex, and an equipped item never offers destroy-all.
        butDestroyAll.gameObject.SetActive(false);
        butEquip.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemUnequip");
    }

    /// <summary>
    /// Fills the details panel for item, or hides the panel and its buttons for null. Texts and
    /// quick-use slots are reset first, then common buttons are set, and then the item class switch
    /// adds stat lines and overrides buttons. It reads selectedIndex, so callers set the selection
    /// before calling it.
    /// </summary>
    public void DisplayItemDetails(Item item) {
        detTitle.text = string.Empty;
        detClass.text = string.Empty;
        detStats1.text = string.Empty;
        detStats2.text = string.Empty;
        detStats3.text = string.Empty;
        detDetails.text = string.Empty;
        foreach (Button usSlot in usSlots) {
            usSlot.gameObject.SetActive(false);
        }
        if (item != null) {
            detImage.gameObject.SetActive(true);
            CreateChildImage(detImage.transform, item.Icon);
            // The stored "lang" preference picks the text: 0 selects DescriptionEN and any other
            // value selects DescriptionRU. The chosen one may still be empty.
            if (!string.IsNullOrEmpty(item.DescriptionRU) ||
                !string.IsNullOrEmpty(item.DescriptionEN)) {
                    detDetails.text = PlayerPrefs.GetInt("lang") == 0 ? item.DescriptionEN : item.DescriptionRU;
            }

            if (item is ItemEquip) {
                // Equipment titles use "item_" keys and other items use "trash_" keys.
                detTitle.text = LanguageManager.Instance.GetTextValue("item_" + item.Name);
                detTitle.color = QualitiesColors[(int)((ItemEquip)item).Quality];
                detClass.text = LanguageManager.Instance.GetTextValue("itemClass") + ": " +
                                LanguageManager.Instance.GetTextValue("itemClass_" + item.itemClass);
            }
            else {
                detTitle.text = LanguageManager.Instance.GetTextValue("trash_" + item.Name);
            }

            butEquip.gameObject.SetActive(true);
            butDrop.gameObject.SetActive(true);
            // Unique items never get a destroy button.
            butDestroy.gameObject.SetActive(!item.unique);
            butDestroyAll.gameObject.SetActive(false);
            // Counts bag items whose Name matches, including the selected one. Three identical
            // potions give 3.
            var itemsInInvCount = 0;
            foreach (Item i in character.inventory){
                if(i.Name == item.Name){
                    itemsInInvCount++;
                }
            }
            // Destroy-all appears only for a bag selection with at least two same-named items,
            // which DestroyALL_WarningButton relies on.
            butDestroyAll.gameObject.SetActive(selectedIndex >= 0 && itemsInInvCount > 1);
            butSell.gameObject.SetActive(false);
            butUse.gameObject.SetActive(false);
            butDestroy.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_itemDestroy");
            butDestroyAll.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_itemDestroyAll");

            // For equipment the class line ends up showing ItemPrice, because this assignment
            // comes after the class text set above.
            if (item is ItemEquip) {
                detClass.text = ((ItemEquip)item).ItemPrice;
            }

            switch (item.itemClass) {
                // Usable items can never be equipped or destroyed from here. Only non-passive ones
                // get a price line, a use button and the quick-use slot picker.
                case ItemsClasses.Usable:
                    butEquip.gameObject.SetActive(false);
                    butDestroy.gameObject.SetActive(false);
                    butDestroyAll.gameObject.SetActive(false);
                    if (!((ItemUsable)item).passive) {
                        detClass.text = LanguageManager.Instance.GetTextValue("ui_price") +
                                        ": " + item.Price + " " + LanguageManager.Instance.GetTextValue("ui_coins");
                    }
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemUsable_type") +
                        ": " + LanguageManager.Instance.GetTextValue("itemUsableTypes_" + ((ItemUsable)item).effect.buffType);
                    detStats2.text = LanguageManager.Instance.GetTextValue("itemUsable_value") + ": +" + ((ItemUsable)item).effect.value;
                    // Passive items show a localized "passive" word in place of the effect time.
                    detStats3.text = LanguageManager.Instance.GetTextValue("itemUsable_time") + ": " +
                        (((ItemUsable)item).passive
                            ? LanguageManager.Instance.GetTextValue("itemUsable_timePassive")
                            : ((ItemUsable)item).effect.time.ToString());
                    if (!((ItemUsable)item).passive) {
                        butUse.gameObject.SetActive(true);
                        butUse.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemUsable_use");
                        // Shows the first usablesSize slot buttons, so character.usables needs at
                        // least that many entries. Assigned slots get a white-tinted icon, and
                        // empty ones are made transparent.
                        for (int i = 0; i < usSlots.Length; i++) {
                            usSlots[i].gameObject.SetActive(i < character.usablesSize);
                            // activeInHierarchy is false when a parent is inactive, so slots are
                            // refreshed only while the panel is visible.
                            if (usSlots[i].gameObject.activeInHierarchy) {
                                if (character.usables[i] != null) {
                                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.white;
                                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().sprite =
                                        character.usables[i].Icon;
                                } else
                                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.clear;
                            }
                        }
                    }

                    break;
                case ItemsClasses.Melee:
                case ItemsClasses.Distance:
                    // Melee and distance weapons must be ItemWeapon instances for these casts.
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_weaponDamage") +
                                     ": +" + ((ItemWeapon)item).Damage;

                    // Speed is shown as SpeedAttack × 50 percent: 0.4 gives "+20%" and -0.2 gives
                    // "-10%". When speed is zero, the critical chance moves up to the second line.
                    if (((ItemWeapon)item).SpeedAttack != 0) {
                        detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_weaponSpeed") + ": " +
                                          (((ItemWeapon)item).SpeedAttack > 0 ? "+" : string.Empty) +
                                          ((ItemWeapon)item).SpeedAttack * 50f + "%";
                        if (((ItemWeapon)item).CriticalChance != 0) {
                            detStats3.text = LanguageManager.Instance.GetTextValue("itemStats_critical") +
                                             ": " + ((ItemWeapon)item).CriticalChance + "%";
                        }
                    }
                    else if (((ItemWeapon)item).CriticalChance != 0) {
                        detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_critical") +
                                         ": " + ((ItemWeapon)item).CriticalChance + "%";
                    }

                    // Selling needs the sell flag and a stored "bld_trader" value of at least 3.
                    // The shown tenth of Price matches what SellThisButton pays for equipment.
                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                            " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                case ItemsClasses.Shield:
                    // Armor appears only for the Shield slot. Block is DamageDefence × 100, so
                    // 0.35 shows "+35%".
                    if (((ItemEquip)item).EquipSlot == EquipmentSlots.Shield) {
                        detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") +
                                     ": +" + ((ItemShield)item).Armor;
                    }
                    detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_shieldDamageDefence") +
                                     ": +" + (((ItemShield)item).DamageDefence * 100).ToString() + "%";

                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                            " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                case ItemsClasses.Arrow:
                    // A berserker holding a second weapon has the class line replaced with that
                    // weapon's price.
                    if (character.charClass == CharacterClasses.BERSERKER && character.ShieldWeapon) {
                        detClass.text = character.ShieldWeapon.ItemPrice;
                    }
                    // Arrow items are read through an ItemShield cast, so their damage value lives
                    // in Armor.
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_weaponDamage") +
                                 ": +" + ((ItemShield)item).Armor;
                                 
                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                            " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                case ItemsClasses.Book:
                    // Books are also read as ItemShield: Armor shows as max mana and DamageDefence
                    // as a percentage reduction, so 0.2 shows "-20%".
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_maxMana") +
                                    ": +" + ((ItemShield)item).Armor;
                    detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_manaMod") + ": -" +
                                          (((ItemShield)item).DamageDefence * 100).ToString() + "%";

                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                            " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                case ItemsClasses.Armor:
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") +
                                    ": +" + ((ItemBody)item).Armor;
                    // Body Speed is printed as stored, followed by a percent sign.
                    detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_weaponSpeed") +
                        ": " + ((ItemBody)item).Speed + "%";
                     
                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                                                        " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                case ItemsClasses.Helmet:
                    detStats1.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") +
                                    ": +" + ((ItemHead)item).Armor;
                    // View is FOW_main / 4 × 100 percent: a FOW_main of 3 shows 75% and 5 shows
                    // 125%.
                    detStats2.text = LanguageManager.Instance.GetTextValue("itemStats_helmetView") +
                                     ": " + ((ItemHead)item).FOW_main / 4f * 100f + "%";
                    if (sell && PlayerPrefs.GetInt("bld_trader") >= 3) {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                                                        " (" + item.Price / 10 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                // Amulets and rings show only the common title, description and buttons.
                case ItemsClasses.Amulet:
                    break;
                case ItemsClasses.Ring:
                    break;
                // Trash can be sold whenever the sell flag is on, with no trader check. The shown
                // half of Price matches SellThisButton.
                case ItemsClasses.Trash:
                    detClass.text = ((ItemTrash)item).ItemPrice;
                    butEquip.gameObject.SetActive(false);
                    if (sell)
                    {
                        butSell.gameObject.SetActive(true);
                        butSell.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemStats_sell") +
                                                        " (" + item.Price / 2 + " " + LanguageManager.Instance.GetTextValue("ui_coins") + ")";
                    }
                    break;
                default:
                    break;
            }
            butDrop.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("itemDrop");
        }
        else {
            // Makes the icon transparent before the image object is hidden.
            CreateChildImage(detImage.transform, null);
            butEquip.gameObject.SetActive(false);
            butDrop.gameObject.SetActive(false);
            butSell.gameObject.SetActive(false);
            butUse.gameObject.SetActive(false);
            butDestroy.gameObject.SetActive(false);
            butDestroyAll.gameObject.SetActive(false);
            detImage.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Turns a speed value into a localized word. Each band's lower bound is inclusive: -1 is slow,
    /// 2.5 is fast.
    /// </summary>
    string StatsSpeed(float value) {
        if (value < -2.5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_speedVerySlow");
        }
        else if (value < 0) {
            return LanguageManager.Instance.GetTextValue("itemStats_speedSlow");
        }
        else if (value < 2.5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_speedNormal");
        }
        else
            return LanguageManager.Instance.GetTextValue("itemStats_speedFast");
    }

    /// <summary>
    /// View bands: below 2.5 little, below 5 normal, below 7.5 large, otherwise giant. Exactly 5
    /// counts as large.
    /// </summary>
    string StatsView(float value) {
        if (value < 2.5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_viewLittle");
        }
        else if (value < 5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_viewNormal");
        }
        else if (value < 7.5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_viewLarge");
        }
        else
            return LanguageManager.Instance.GetTextValue("itemStats_viewGiant");
    }

    /// <summary>
    /// Block bands: below 0.5 low, below 0.7 middle, below 0.85 high, otherwise very high. Exactly
    /// 0.5 counts as middle.
    /// </summary>
    string StatsBlock(float value) {
        if (value < 0.5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_blockLow");
        }
        else if (value < 0.7f) {
            return LanguageManager.Instance.GetTextValue("itemStats_blockMiddle");
        }
        else if (value < 0.85f) {
            return LanguageManager.Instance.GetTextValue("itemStats_blockHight");
        }
        else
            return LanguageManager.Instance.GetTextValue("itemStats_blockVeryHight");
    }

    /// <summary>
    /// Critical bands: below 2 very low, below 5 low, below 8 normal, below 12 high, otherwise very
    /// high. Exactly 8 counts as high.
    /// </summary>
    string StatsCritical(float value) {
        if (value < 2f) {
            return LanguageManager.Instance.GetTextValue("itemStats_critVeryLow");
        }
        else if (value < 5f) {
            return LanguageManager.Instance.GetTextValue("itemStats_critLow");
        }
        else if (value < 8f) {
            return LanguageManager.Instance.GetTextValue("itemStats_critNormal");
        }
        else if (value < 12f) {
            return LanguageManager.Instance.GetTextValue("itemStats_critHight");
        }
        else
            return LanguageManager.Instance.GetTextValue("itemStats_critVeryHight");
    }

    /// <summary>
    /// Shows icon in a child image of parent, creating that child the first time. Later calls reuse
    /// the first child, so the inset chosen by mainEquip takes effect only at creation. Any child
    /// already on parent must carry an Image.
    /// </summary>
    void CreateChildImage(Transform parent, Sprite icon, bool mainEquip = false) {
        GameObject g;
        if (parent.childCount == 0) {
            g = new GameObject();
            g.transform.SetParent(parent);

            // Adding a RectTransform replaces the plain Transform, so the anchors and offsets
            // below can be set.
            g.AddComponent<RectTransform>();
            g.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            g.GetComponent<RectTransform>().anchorMax = Vector2.one;
            if (mainEquip) {
                // Stretch anchors with these offsets keep the icon 25 units (equipment) or 12
                // units (bag) inside each edge of the slot.
                g.GetComponent<RectTransform>().offsetMin = new Vector2(25, 25);
                g.GetComponent<RectTransform>().offsetMax = new Vector2(-25, -25);
            }
            else {
                g.GetComponent<RectTransform>().offsetMin = new Vector2(12, 12);
                g.GetComponent<RectTransform>().offsetMax = new Vector2(-12, -12);
            }

            g.AddComponent<Image>();
            g.AddComponent<Outline>();
        }
        else {
            g = parent.GetChild(0).gameObject;
        }

        if (icon == null) {
            // An empty slot keeps its old sprite and only becomes fully transparent.
            g.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        }
        else {
            // Icons are drawn with a grey tint.
            g.GetComponent<Image>().color = Color.grey;
            g.GetComponent<Image>().sprite = icon;
        }
    }

    #endregion[ Display Inventory ]

    #region [ Buttons ]

    /// <summary>
    /// Drops the selected bag item when the index is in range, or otherwise whatever the selected
    /// equipment slot holds.
    /// </summary>
    public void DropItemButton() {
        if (selectedIndex >= 0) {
            if (character.inventory.Count > selectedIndex) {
                Drop(character.inventory[selectedIndex]);
            }
        }
        else {
            switch (selectedIndex) {
                case -1:
                    Drop(character.Ring);
                    break;
                case -2:
                    Drop(character.Head);
                    break;
                case -3:
                    Drop(character.Amulet);
                    break;
                case -4:
                    Drop(character.Shield);
                    break;
                case -5:
                    Drop(character.Body);
                    break;
                case -6:
                    Drop(character.Weapon);
                    break;
            }
        }
    }

    /// <summary>
    /// Sells the selected bag item: trash pays half of Price, equipment a tenth, and any other item
    /// is removed without payment. Counters refresh and the coin animation plays even when nothing
    /// was sold.
    /// </summary>
    public void SellThisButton() {
        if (selectedIndex >= 0 && character.inventory.Count > selectedIndex) {
            if (character.inventory[selectedIndex] is ItemTrash) {
                GM.AddMoney(character.inventory[selectedIndex].Price / 2);
            }
            else if (character.inventory[selectedIndex] is ItemEquip) {
                GM.AddMoney(character.inventory[selectedIndex].Price / 10);
            }

            // The bag entry is removed after payment and before the redraw that renumbers the
            // slots.
            character.inventory.RemoveAt(selectedIndex);
            this.DisplayInventory(character.inventory);

            if (SFX && SellSound) {
                SFX.PlaySFX(SellSound, SFX.transform.position);
            }
        }
        UpdateStats();
        anim_Coins.SetTrigger("UP");
    }

    /// <summary>
    /// Spawns item's drop object at the character and takes the item away from wherever it was,
    /// then redraws. It uses selectedIndex to tell a bag item from an equipped one, so callers must
    /// leave the selection pointing at the item's source.
    /// </summary>
    private void Drop(Item item) {
        GameObject g = Instantiate(item.dropObj, character.transform.position, Quaternion.identity);
        if(item is ItemUsable){
            // A passive usable's effect is removed, while an active one loses every quick-use slot
            // that references it.
            if(((ItemUsable)item).passive){
                character.RemoveEffect(((ItemUsable)item).effect);
            }
            else{
                for(int i = 0; i<character.usables.Length; i++){
                    if(character.usables[i] == item){
                    character.usables[i] = null;
                    }
                }
            }
        }  
        // List.Remove takes out the first matching entry.
        if (selectedIndex >= 0) 
            character.inventory.Remove(item);
        else if (item == character.Ring){
            character.Ring = null;
        }
        else if (item is ItemHead){
            character.Head = null;
        }
        else if (item == character.Amulet){
            character.Amulet = null;
        }
        else if (item is ItemShield){
            character.Shield = null;
            character.ShieldWeapon = null;
        }
        else if (item is ItemBody){
            character.Body = null;
        }
        else if (item is ItemWeapon){
            character.Weapon = null;
        }

        // The drop object must carry an ItemDrop component.
        g.GetComponent<ItemDrop>().isPlayerDrop = true;
        g.GetComponent<ItemDrop>().Init(1f);
        // The coroutine runs on this manager, and Unity stops it if this object is deactivated or
        // destroyed.
        StartCoroutine(g.GetComponent<ItemDrop>().NotActive());

        character.EquipCheckDefaults();
        DisplayInventory(character.inventory);
    }

    /// <summary>
    /// Uses the selected bag item, which must be an ItemUsable. It applies the effect, plays the
    /// item's sound, updates a stored counter, clears one quick-use reference and removes the item
    /// from the bag.
    /// </summary>
    public void UseItem() {
        if (selectedIndex >= 0) {
            character.AddEffect(((ItemUsable)character.inventory[selectedIndex]).effect);
            if (SFX && ((ItemUsable)character.inventory[selectedIndex]).useSound) {
                SFX.PlaySFX(((ItemUsable)character.inventory[selectedIndex]).useSound, SFX.transform.position);
            }
            // The counter keyed by the item's Name drops by one only while above 1: 3 becomes 2,
            // and 1 stays 1.
            if (PlayerPrefs.GetInt(character.inventory[selectedIndex].Name) > 1)
                PlayerPrefs.SetInt(character.inventory[selectedIndex].Name, PlayerPrefs.GetInt(character.inventory[selectedIndex].Name) - 1);
            if (character.usables.Length > 0) {
                for (int i = 0; i < character.usables.Length; i++) {
                    // The loop breaks at the first match, so only one quick-use slot is cleared.
                    if (character.usables[i] == (ItemUsable)character.inventory[selectedIndex]) {
                        character.usables[i] = null;
                        break;
                    }
                }
            }
            character.inventory.RemoveAt(selectedIndex);
            DisplayInventory(character.inventory);
            UpdateStats();
        }
    }

    /// <summary>
    /// Toggles the selected bag usable in quick-use slot index. Clicking the slot that already
    /// holds it empties that slot. Otherwise the item is moved there from any other slot, so it
    /// occupies at most one slot. It needs a valid bag selection.
    /// </summary>
    public void SetUsableSlotButton(int index) {
        if(character.usables[index] == character.inventory[selectedIndex]){
            character.usables[index] = null;
            usSlots[index].transform.GetChild(0).GetComponent<Image>().color = Color.clear;
        }
        else{
            for (int i = 0; i < usSlots.Length; i++) {
                // Slot buttons past the usables array are skipped.
                if (i < character.usables.Length) {
                    if (character.usables[i] == (ItemUsable)character.inventory[selectedIndex]) {
                        character.usables[i] = null;
                    }
                }
            }
            character.usables[index] = (ItemUsable)character.inventory[selectedIndex];
            // Only the sprite is set here. The refresh loop below sets the tint.
            usSlots[index].transform.GetChild(0).GetComponent<Image>().sprite = character.inventory[selectedIndex].Icon;
        }
        // Same refresh as in DisplayItemDetails: visible slots show their usable in white, and
        // empty ones are transparent.
        for (int i = 0; i < usSlots.Length; i++) {
            usSlots[i].gameObject.SetActive(i < character.usablesSize);
            if (usSlots[i].gameObject.activeInHierarchy) {
                if (character.usables[i] != null) {
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.white;
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().sprite =
                        character.usables[i].Icon;
                } else
                    usSlots[i].transform.GetChild(0).GetComponentInChildren<Image>().color = Color.clear;
            }
        }
    }

    /// <summary>
    /// Unequips the given slot by setting the matching negative selection code, running
    /// EquipThisItemButton and restoring the caller's selection. Shield, Arrows and Book share code
    /// -4, and Weapon, Bow and Staff share -6. A slot not listed keeps the current selection, so
    /// the call then acts on it.
    /// </summary>
    public void UnequipItem(EquipmentSlots slot) {
        var oldSelectedIndex = selectedIndex;
        switch (slot) {
            case EquipmentSlots.Ring1:
                selectedIndex = -1;
                break;
            case EquipmentSlots.Head:
                selectedIndex = -2;
                break;
            case EquipmentSlots.Amulet:
                selectedIndex = -3;
                break;
            case EquipmentSlots.Shield:
            case EquipmentSlots.Arrows:
            case EquipmentSlots.Book:
                selectedIndex = -4;
                break;
            case EquipmentSlots.Body:
                selectedIndex = -5;
                break;
            case EquipmentSlots.Weapon:
            case EquipmentSlots.Bow:
            case EquipmentSlots.Staff:
                selectedIndex = -6;
                break;
        }
        EquipThisItemButton();
        selectedIndex = oldSelectedIndex;
    }

    /// <summary>
    /// Equips item directly by adding it to the bag, selecting its new last index and running the
    /// equip path, then restores the selection.
    /// </summary>
    public void EquipItem(ItemEquip item) {
        var oldSelectedIndex = selectedIndex;
        if (character == null) {
            // Used when the inventory was never displayed, so the character is found through the
            // PlayerController.
            character = FindObjectOfType<PlayerController>().GetComponent<Character>();
        }
        character.inventory.Add(item);
        selectedIndex = character.inventory.Count - 1;
        print(selectedIndex);

        EquipThisItemButton();
        // GM is still null when Init never ran. Clearing character makes the next DisplayInventory
        // run Init.
        if(GM == null){
        character = null;

        }
        selectedIndex = oldSelectedIndex;
    }


    /// <summary>
    /// With a bag selection, equips that item. If the slot was occupied, the old item swaps into
    /// the same bag index, so the bag count stays the same; otherwise the item leaves the bag. With
    /// a negative code, the equipped item goes back to the bag if there is room, or is dropped if
    /// not. Both paths end with the default check and a redraw.
    /// </summary>
    public void EquipThisItemButton() {
        if (selectedIndex >= 0) {
            // The character is told about the incoming item before the slot fields change.
            character.EquipItem((ItemEquip)character.inventory[selectedIndex]);

            switch (((ItemEquip)character.inventory[selectedIndex]).EquipSlot) {
                case EquipmentSlots.Head:
                    if (character.Head) {
                        ItemHead itemOld = character.Head;
                        // Swap example: bag [A, B] with B a helmet selected and H worn gives Head
                        // = B and bag [A, H].
                        character.Head = (ItemHead)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory[selectedIndex] = itemOld;
                    }
                    else {
                        character.Head = (ItemHead)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
                case EquipmentSlots.Ring1:
                    if (character.Ring) {
                        ItemRing itemOld = character.Ring;
                        character.Ring = (ItemRing)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory[selectedIndex] = itemOld;
                    }
                    else {
                        character.Ring = (ItemRing)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
                // Amulets are stored and cast as ItemRing.
                case EquipmentSlots.Amulet:
                    if (character.Amulet) {
                        ItemRing itemOld = character.Amulet;
                        character.Amulet = (ItemRing)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory[selectedIndex] = itemOld;
                    }
                    else {
                        character.Amulet = (ItemRing)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
                case EquipmentSlots.Weapon:
                case EquipmentSlots.Bow:
                case EquipmentSlots.Staff:
                    // A berserker who already holds a weapon puts the new one in the second hand
                    // through ShieldTemp, which is initialised from it. ShieldWeapon keeps the
                    // real weapon. Other classes swap the main weapon.
                    if (character.Weapon) {
                        if (character.charClass == CharacterClasses.BERSERKER) {
                            print("Если Берсерк пытается взять оружие, когда в правой руке уже есть одно");
                            if (character.Shield) {
                                // An ordinary shield in that hand goes back to the bag as it is.
                                ItemEquip itemOld = character.ShieldWeapon ? (ItemEquip)character.ShieldWeapon : character.Shield;
                                character.ShieldWeapon = (ItemWeapon)character.inventory[selectedIndex];
                                // ShieldTemp is reused for each second-hand weapon and is
                                // re-initialised from the new one.
                                character.ShieldTemp.Init((ItemWeapon)character.inventory[selectedIndex]);

                                character.Shield = character.ShieldTemp;
                                character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                                character.inventory[selectedIndex] = itemOld;

                                print("...и вторая рука занята, то оно заменяется");
                            }
                            else {
                                character.ShieldTemp.Init((ItemWeapon)character.inventory[selectedIndex]);
                                character.ShieldWeapon = (ItemWeapon)character.inventory[selectedIndex];
                                character.Shield = character.ShieldTemp;
                                character.equiped.Add(character.ShieldTemp);
                                character.inventory.RemoveAt(selectedIndex);

                                print("...вторая рука свободна, и создается клон этого оружия с половиной урона");
                            }

                            // Both hands are re-announced to the character after the change.
                            character.EquipItem(character.Weapon);
                            character.EquipItem(character.ShieldTemp);
                        }
                        else {
                            print("...основная рука свободная и оружие берется как обычно");

                            ItemWeapon itemOld = character.Weapon;
                            character.Weapon = (ItemWeapon)character.inventory[selectedIndex];
                            character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                            character.inventory[selectedIndex] = itemOld;
                        }
                    }
                    else {
                        // An empty main hand takes the weapon for any class.
                        character.Weapon = (ItemWeapon)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
                case EquipmentSlots.Body:
                    if (character.Body) {
                        ItemBody itemOld = character.Body;
                        character.Body = (ItemBody)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory[selectedIndex] = itemOld;
                    }
                    else {
                        character.Body = (ItemBody)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
                // Shields, arrows and books all use the Shield field and must be ItemShield
                // instances.
                case EquipmentSlots.Shield:
                case EquipmentSlots.Arrows:
                case EquipmentSlots.Book:
                    if (character.Shield) {
                        // A berserker's second weapon goes back to the bag as the weapon it is.
                        ItemEquip itemOld = character.ShieldWeapon ? (ItemEquip)character.ShieldWeapon : character.Shield;
                        // Cleared because a plain shield, arrows or a book now fills that hand.
                        character.ShieldWeapon = null;
                        character.Shield = (ItemShield)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory[selectedIndex] = itemOld;
                    }
                    else {
                        character.Shield = (ItemShield)character.inventory[selectedIndex];
                        character.equiped.Add((ItemEquip)character.inventory[selectedIndex]);
                        character.inventory.RemoveAt(selectedIndex);
                    }
                    break;
            }
        }
        else {
            switch (selectedIndex) {
                case -1:
                    // Unequipping needs a free bag slot. With invSize 12 and 12 items, the item is
                    // dropped on the ground.
                    if (character.inventory.Count < (int)character.invSize) {
                        character.inventory.Add(character.Ring);
                        character.equiped.Remove(character.Ring);
                        character.Ring = null;
                    }
                    else {
                        Drop(character.Ring);
                    }
                    break;
                case -2:
                    if (character.inventory.Count < (int)character.invSize) {
                        character.inventory.Add(character.Head);
                        character.equiped.Remove(character.Head);
                        character.Head = null;
                    }
                    else {
                        Drop(character.Head);
                    }
                    break;
                case -3:
                    if (character.inventory.Count < (int)character.invSize) {
                        character.inventory.Add(character.Amulet);
                        character.equiped.Remove(character.Amulet);
                        character.Amulet = null;
                    }
                    else {
                        Drop(character.Amulet);
                    }
                    break;
                case -4:
                    if (character.inventory.Count < (int)character.invSize) {
                        // For a berserker's second weapon the real weapon in ShieldWeapon goes back
                        // to the bag, not ShieldTemp. Both fields are then cleared.
                        if (character.charClass == CharacterClasses.BERSERKER && character.ShieldWeapon) {
                            character.inventory.Add(character.ShieldWeapon);
                            character.equiped.Remove(character.Shield);
                            character.ShieldWeapon = null;
                            character.Shield = null;
                        }
                        else {
                            character.inventory.Add(character.Shield);
                            character.equiped.Remove(character.Shield);
                            character.Shield = null;
                        }
                    }
                    else {
                        Drop(character.Shield);
                    }
                    break;
                case -5:
                    if (character.inventory.Count < (int)character.invSize) {
                        character.inventory.Add(character.Body);
                        character.equiped.Remove(character.Body);
                        character.Body = null;
                    }
                    else {
                        Drop(character.Body);
                    }
                    break;
                case -6:
                    if (character.inventory.Count < (int)character.invSize) {
                        character.inventory.Add(character.Weapon);
                        character.equiped.Remove(character.Weapon);
                        character.Weapon = null;
                    }
                    else {
                        Drop(character.Weapon);
                    }
                    break;
            }
            // Called once with null after any unequip.
            character.EquipItem(null);
        }

        character.EquipCheckDefaults();
        this.DisplayInventory(character.inventory);
    }

    /// <summary>
    /// Resolves the selection as GetItem does and returns every bag item with the same Name,
    /// including the selected one. The selection must resolve to an item, because its Name is read.
    /// </summary>
    List<Item> GetItemsALL() {
        Item item = null;

        if (selectedIndex >= 0) {
            if (character.inventory.Count > selectedIndex) {
                item = character.inventory[selectedIndex];
            }
        }
        else {
            switch (selectedIndex) {
                case -1:
                    item = character.Ring;
                    break;
                case -2:
                    item = character.Head;
                    break;
                case -3:
                    item = character.Amulet;
                    break;
                case -4:
                    item = character.Shield;
                    break;
                case -5:
                    item = character.Body;
                    break;
                case -6:
                    item = character.Weapon;
                    break;
            }
        }
        List<Item> items = new List<Item>();
        foreach (Item i in character.inventory) {
            if (i.Name == item.Name) {
                items.Add(i);
            }
        }
        return items;
    }

    /// <summary>
    /// Returns the selected bag item, or the selected equipment field's item, or null for an
    /// out-of-range index or an unknown code.
    /// </summary>
    Item GetItem() {
        Item item = null;

        if (selectedIndex >= 0) {
            if (character.inventory.Count > selectedIndex) {
                item = character.inventory[selectedIndex];
            }
        }
        else {
            switch (selectedIndex) {
                case -1:
                    item = character.Ring;
                    break;
                case -2:
                    item = character.Head;
                    break;
                case -3:
                    item = character.Amulet;
                    break;
                case -4:
                    item = character.Shield;
                    break;
                case -5:
                    item = character.Body;
                    break;
                case -6:
                    item = character.Weapon;
                    break;
            }
        }
        return item;
    }

    /// <summary>
    /// Opens the warning for one item and shows the refund range DestroyThis will draw from. For
    /// equipment that is Price/5 × 0.05 to Price/5 × 0.3, so a Price of 1000 gives 10 to 60. For
    /// other items it is Price × 0.05 to Price × 0.3, so a Price of 100 gives 5 to 30.
    /// </summary>
    public void DestroyWarningButton() {
        DestroyWarning.SetActive(true);
        destroyAll = false;
        Item item = GetItem();
        if(item is ItemEquip){
            DestroyWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy1") + " " +(int)((item.Price / 5) * 0.05f) + " " + LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy2") + " " + (int)((item.Price / 5) * 0.3f) + " " + LanguageManager.Instance.GetTextValue("ui_coins");
        }
        else {
            DestroyWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy1")+ " "  +(int)(item.Price * 0.05f) + " " + LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy2") + " " + (int)(item.Price * 0.3f) + " " + LanguageManager.Instance.GetTextValue("ui_coins");
        }
    }

    /// <summary>
    /// Opens the warning for all same-named bag items. The first item's type picks the formula for
    /// all of them, and the per-item bounds are summed before truncation. The button is shown only
    /// when at least two such items exist, so items[0] is present.
    /// </summary>
    public void DestroyALL_WarningButton() {
        DestroyWarning.SetActive(true);
        destroyAll = true;
        List<Item> items = GetItemsALL();
        float min = 0f; float max = 0f;
        if(items[0] is ItemEquip){
            foreach(Item item in items){
                min += (item.Price / 5) * 0.05f;
                max += (item.Price / 5) * 0.3f;
            }
        }
        else{
            foreach(Item item in items){
                min += item.Price * 0.05f;
                max += item.Price * 0.3f;
            }
        }
        DestroyWarning.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy1ALL") + " " +(int)min + " " + LanguageManager.Instance.GetTextValue("ui_doYouWantDestroy2ALL") + " " + (int)max + " " + LanguageManager.Instance.GetTextValue("ui_coins");
    }

    /// <summary>
    /// Runs the destroy the warning was opened for, then re-checks defaults, redraws and plays the
    /// sell sound.
    /// </summary>
    public void DestroyWarningConfirm() {
        if(destroyAll){
            List<Item> items = GetItemsALL();
            foreach(Item item in items){
                // IndexOf is looked up again for each item because every removal shifts the later
                // ones. For items at 1, 3 and 4, removing index 1 moves the others to 2 and 3.
                DestroyThis(item, character.inventory.IndexOf(item));
            }
        }
        else{
            Item item = GetItem();
            // A negative selection passes its slot code, so DestroyThis clears that equipment
            // field.
            DestroyThis(item, selectedIndex);
        }
        character.EquipCheckDefaults();
        DisplayInventory(character.inventory);
        if (SFX && SellSound) {
            SFX.PlaySFX(SellSound, SFX.transform.position);
        }
    }

    /// <summary>
    /// Pays a random refund truncated to an int, using the same ranges as the warning texts. It
    /// then removes the bag entry at index, or clears the equipment field for codes -1 to -6.
    /// Counters and the coin animation update once per item, so destroying several items triggers
    /// them several times.
    /// </summary>
    void DestroyThis(Item item, int index){
        if(item is ItemEquip){
            GM.AddMoney((int)Random.Range((item.Price / 5) * 0.05f , (item.Price / 5) * 0.3f));
        }
        else{
            GM.AddMoney((int)Random.Range(item.Price * 0.05f , item.Price * 0.3f));
        }

        if (index >= 0) {
            if (character.inventory.Count > index) {
                character.inventory.RemoveAt(index);
            }
        }
        else {
            switch (index) {
                case -1:
                    character.Ring = null;
                    break;
                case -2:
                    character.Head = null;
                    break;
                case -3:
                    character.Amulet = null;
                    break;
                case -4:
                    // For a berserker, clearing the second hand also clears the real weapon kept
                    // in ShieldWeapon.
                    if (character.charClass == CharacterClasses.BERSERKER && character.Shield != null) {
                        character.ShieldWeapon = null;
                    }
                    character.Shield = null;
                    break;
                case -5:
                    character.Body = null;
                    break;
                case -6:
                    character.Weapon = null;
                    break;
            }
        }
        UpdateStats();
        anim_Coins.SetTrigger("UP");
        
    }

    /// <summary>
    /// Cancelling only redraws, which hides the warning and empties the details panel.
    /// </summary>
    public void DestroyWarningCancel() {
        DisplayInventory(character.inventory);
    }

    #endregion [ Buttons ]
}
