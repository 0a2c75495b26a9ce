// The host's scene table, part: the hero screen (characters). See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Index c of this array is the class throughout Characters: the class button, the points
    /// label, the skill group, the skill array and the SelectClass(c) argument. The order matches
    /// SkillIds' rows and cm.buildingNames.
    /// </summary>
    static readonly string[] HeroClasses = { "Warrior", "Archer", "Wizard", "Hunter", "Berserker" };

    // Skill ids per class in slot order: speed 0-2, strength 3-5, special 6-8 (the enums' order; the
    // warrior's specials are the "skill_block*" keys Creature reads).
    public static readonly string[][] SkillIds = Array.ConvertAll(new[] {
        "speedWarMain speedWarStun speedWarVampire strengthWarMain strengthWarWide strengthWarStun block blockIron blockWalkable",
        "speedArchMain speedArchNoStunAttack MultiArchAttack strengthArchMain stealthArchAttack througArchAttack stealth roll explosion",
        "speedWizMain speedWizLight speedWizMulti strengthWizMain strengthWizLight strengthWizPierce wizShield wizHeal wizControl",
        "speedHuntPike speedHuntPikeStun speedHuntBolt strengthHuntPike strengthHuntSniper strengthHuntMulti hunterSign hunterNet hunterPoison",
        "bersAtckStun bersAtckDefence bersAtckBloodMP bersStrRotate bersStrRandom bersStrRangeOnce bersSpecAngry bersSpecMad bersSpecBloodHP" },
        s => s.Split(' '));

    // The stats of the skills whose level the game reads (Creature: block modes and the wizard's shield).
    static UpgradeClass SkillRow(string id, float def, float per, bool notInt = false) =>
        new UpgradeClass { id = id, valueDefault = def, valuePerLvl = per, percents = true, notInt = notInt };
    /// <summary>
    /// Only these four ids get upgrade rows; every other Skill keeps whatever upgrades it has. All
    /// rows are percentages, and blockWalkable's, with a step of -3.5, is the one marked notInt.
    /// </summary>
    static readonly Dictionary<string, UpgradeClass[]> SkillRows = new Dictionary<string, UpgradeClass[]>
    {
        ["block"] = new[] { SkillRow("skillUpg_dmgTaken", 75, -3) },
        ["blockIron"] = new[] { SkillRow("skillUpg_dmgTaken", 55, -2) },
        ["blockWalkable"] = new[] { SkillRow("skillUpg_dmgTaken", 90, -3.5f, true) },
        ["wizShield"] = new[] { SkillRow("skillUpg_absorb", 15, 10), SkillRow("skillUpg_stCost", 120, -2) },
    };

    /// <summary>
    /// Builds the hero screen: the class buttons with nine skills each, the chosen skill's details,
    /// the equipment and inventory slots, the shop tabs and rows, and the crystal shop. Each button
    /// is wired to ChoseCharsManager, ItemsShopManager or the store.
    /// </summary>
    static void Characters()
    {
        // ItemsDatabase registers the prefab under "ItemsDB", and the scene gets an instance of
        // it.
        UnityEngine.Object.Instantiate(ItemsDatabase());
        var canvas = Canvas();
        // HelpWindow builds the help window on the canvas; the "?" button calls its HelpShow with
        // "tutorial_baseChars".
        Button("ButtonHelp", canvas, null, "?").On(HelpWindow(canvas).HelpShow, "tutorial_baseChars");
        var sm = Add<ItemsShopManager>("ItemsShopManager", canvas);
        var cm = Add<ChoseCharsManager>("ChoseCharsManager", canvas);
        cm.CoinsText = Label("Coins", canvas);
        cm.GemsText = Label("Gems", canvas);

        // Classes: a button, a points panel and a group of 9 skill buttons each.
        cm.buildingNames = new[] { "bld_war", "bld_arch", "bld_wzrd", "bld_hunt", "bld_bers" };
        cm.SkillsGoDb = new GameObject[5];
        var skills = new Skill[5][];
        var buttons = new Button[5];
        var points = new Text[5];
        // Five classes, each with its own button, points panel and skill group.
        for (int c = 0; c < 5; c++)
        {
            // The button text is the class name upper-cased, for example "WARRIOR"; clicking calls
            // SelectClass(c).
            buttons[c] = Button(HeroClasses[c] + "Button", canvas, HeroClasses[c].ToUpper()).On(cm.SelectClass, c);
            points[c] = Label(HeroClasses[c] + "Points", Add<Image>(HeroClasses[c] + "PointsPanel", canvas).gameObject);
            cm.SkillsGoDb[c] = Obj(HeroClasses[c] + "Skills", canvas);
            skills[c] = new Skill[9];
            for (int i = 0; i < 9; i++)
            {
                // The skill object is named by its id, stored in skills[c][i] and placed under the
                // class group; c = 0, i = 6 gives "block".
                var s = skills[c][i] = Obj(SkillIds[c][i], cm.SkillsGoDb[c], typeof(Image), typeof(Button), typeof(Skill)).GetComponent<Skill>();
                Add<Image>("Icon", s.gameObject);
                Label("Lvl_" + SkillIds[c][i], s.gameObject);
                // ChoseSkillButton gets only the slot index, 0 to 8, which is the same for every
                // class.
                s.GetComponent<Button>().On(cm.ChoseSkillButton, i);
                s.id = SkillIds[c][i];
                // Slots 0, 3 and 6, the first of the speed, strength and special groups, are the
                // default ones.
                s._default = i % 3 == 0;
                // A skill whose id is missing from SkillRows keeps its upgrades unchanged.
                if (SkillRows.TryGetValue(s.id, out var rows)) s.upgrades = rows;
            }
        }
        (cm.skillsWarrior, cm.skillsArcher, cm.skillsWizard, cm.skillsHunter, cm.skillsBerserker) = (skills[0], skills[1], skills[2], skills[3], skills[4]);
        (cm.WarriorButton, cm.ArcherButton, cm.WizardButton, cm.HunterButton, cm.BerserkerButton) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        (cm.warPoints, cm.archPoints, cm.wizPoints, cm.huntPoints, cm.bersPoints) = (points[0], points[1], points[2], points[3], points[4]);

        // The chosen skill's details.
        cm.icon = Add<Image>("SkillIcon", canvas);
        cm.title = Label("SkillTitle", canvas);
        cm.description = Label("SkillDescription", canvas);
        cm.upgrade = Label("SkillUpgrade", canvas);
        cm.BuyButton = Button("BuySkill", canvas).On(cm.BuySkillButton);
        cm.SelectButton = Button("SelectSkill", canvas).On(cm.SelectSkill);
        cm.NextButton = Button("ButtonNext", canvas, "ui_next").On(cm.ButNext);
        Button("ButtonBack", canvas, "ui_back").On(cm.ButBack);
        // WarningWindow has no text key; its only button calls WarningCancel.
        cm.WarningWindow = Panel("WarningWindow", canvas, null, Button("WarningOk", null, "ui_ok").On(cm.WarningCancel));

        // The equipment slots (icon, durability, "new" mark, default icon; redrawn in every tab) and the 8 item slots.
        sm.EquipmentShopScreen = Obj("EquipmentShopScreen", canvas);
        var equip = Obj("EquipmentSlots", canvas);
        // Builds one equipment slot under EquipmentSlots: a button calling ShowEquipmentShop(tab),
        // an Icon, a durability label, a "new" label keyed ui_new, and a default icon handed back
        // through defaultIcon.
        GameObject Slot(string name, int tab, out GameObject defaultIcon)
        {
            var slot = Obj(name, equip, typeof(Image), typeof(Button));
            slot.GetComponent<Button>().On(sm.ShowEquipmentShop, tab);
            Add<Image>("Icon", slot);
            Label(name + "Durability", slot);
            Label(name + "New", slot, "ui_new");
            defaultIcon = Add<Image>(name + "Default", slot).gameObject;
            return slot;
        }
        // The four slots pass tabs 0 to 3 in the order head, body, weapon, second weapon, and
        // write their default icons straight into ItemsShopManager's fields.
        sm.HeadButton = Slot("Head", 0, out sm.HeadDefaultIcon);
        sm.BodyButton = Slot("Body", 1, out sm.BodyDefaultIcon);
        sm.WeaponButton = Slot("Weapon", 2, out sm.WeaponDefaultIcon);
        sm.SecondWeaponButton = Slot("SecondWeapon", 3, out sm.SecondDefaultIcon);
        sm.InventorySlotsScreen = Obj("InventorySlotsScreen", canvas);
        sm.slots = new Button[8];
        // Slot i is stored in sm.slots[i] inside the expression and calls SlotBut(i); its Icon
        // image is a child.
        for (int i = 0; i < 8; i++) Add<Image>("Icon", (sm.slots[i] = Add<Button>("Slot" + i, sm.InventorySlotsScreen).On(sm.SlotBut, i)).gameObject);
        sm.NewUsables = Label("NewUsables", canvas, "ui_new");
        sm.BuyGemsAdsWarn = Label("ShopInfo", Obj("ShopInfoBar", canvas));

        // The tabs (equipment slots, usables or passives in the 8 slots, crystal shop), the shop window
        // with its rows (BuyButton prefab).
        string[] tabKeys = { "ui_shopEquipment", "ui_shopUsables", "ui_shopPassives", null, "ui_gemsCaps" };
        // Tab i is an Image with an added Button that calls TabButton(i), plus a label keyed by
        // tabKeys[i]; tab 3's key is null.
        sm.tabs = new Image[5];
        for (int i = 0; i < 5; i++) Label("Tab" + i + "Label", (sm.tabs[i] = Add<Image>("Tab" + i, canvas)).gameObject.AddComponent<Button>().On(sm.TabButton, i).gameObject, tabKeys[i]);
        var shop = sm.Shop = Obj("Shop", canvas);
        sm.Title = Label("ShopTitle", shop);
        sm.ScrollContentTransform = Add<RectTransform>("ShopRows", shop);
        // The row prefab for the shop. Its four labels and two images are children named Title,
        // Description, Price, State, Icon and GemsIcon.
        var row = Prefab("BuyButton", typeof(Image), typeof(Button), typeof(BuyButton));
        var bb = row.GetComponent<BuyButton>();
        (bb.Title, bb.Description, bb.Price, bb.EquipState) = (Label("Title", row), Label("Description", row), Label("Price", row), Label("State", row));
        (bb.Icon, bb.GemsIcon) = (Add<Image>("Icon", row), Add<Image>("GemsIcon", row));
        sm.BuyButtonGO = row;
        // Every No button of the three buy windows calls CloseWarning. GoldToGemsYes calls
        // BuyGemsByGold, and the gold-for-gems window starts hidden.
        sm.BuyWarning = Panel("BuyWarning", canvas, null, Button("BuyWarningYes", null, "ui_yes").On(sm.WarningComplete), Button("BuyWarningNo", null, "ui_no").On(sm.CloseWarning));
        sm.BuyGoldWarning = Panel("BuyGoldWarning", canvas, "ui_buyGoldAsk", Button("BuyGoldYes", null, "ui_yes").On(sm.BuyGold), Button("BuyGoldNo", null, "ui_no").On(sm.CloseWarning));
        sm.BuyGoldByGemsWarning = Panel("BuyGoldByGemsWarning", canvas, null, Button("GoldToGemsYes", null, "ui_yes").On(sm.BuyGemsByGold), Button("GoldToGemsNo", null, "ui_no").On(sm.CloseWarning));
        sm.BuyGoldByGemsWarning.SetActive(false);

        // The crystal shop: gem packs (the store), the rewarded video, gold for gems.
        var crystal = sm.CrystalShop = Obj("CrystalShop", canvas);
        var store = Add<PurchaseManager>("Store", crystal);
        sm.CrystalsContentTransform = Add<RectTransform>("Packs", crystal);
        // Each pack button is named "gems_pack_" plus its id, shows the gem count as its text, and
        // passes that same name to BuyConsumable: "gems_pack_small" shows 300.
        foreach (var (id, gems) in new[] { ("small", "300"), ("middle", "1000"), ("large", "3500"), ("giant", "15000"), ("giant_max", "50000") })
            Button("gems_pack_" + id, sm.CrystalsContentTransform.gameObject, null, gems).On(store.BuyConsumable, "gems_pack_" + id);
        // The video button holds the free, gems and off labels and the off-gems object as
        // children; its click calls ShowRewardedVideo.
        var video = sm.rewardedCompleted = Add<Button>("RewardedVideo", crystal).On(sm.ShowRewardedVideo);
        sm.FreeText = Label("VideoFree", video.gameObject, "ui_videoFree").gameObject;
        sm.FreeGemsText = Label("VideoGems", video.gameObject, "ui_videoGems").gameObject;
        sm.DisabledText = Label("VideoOff", video.gameObject, "ui_videoOff").gameObject;
        sm.DisabledGemsText = Obj("VideoOffGems", video.gameObject);
        sm.DiscountText = Obj("Discount", crystal);
        // The texts "15000" and "80" are literal, not keys.
        sm.goldButton = Button("BuyGoldButton", crystal, null, "15000").On(sm.BuyGoldButton);
        sm.goldToGemsButton = Button("GoldToGemsButton", crystal, null, "80").On(sm.BuyGemsByGoldButton);
    }

    // The "ItemsDB" asset (Resources.Load in Character and SavingData); the characters scene holds a
    // copy. A few items of each kind per class, plain stats; the found ones are its defaultItems.
    public static GameObject ItemsDatabase()
    {
        // Each call builds a fresh ItemsDB prefab; every item is a child object of it.
        var go = Prefab("ItemsDB", typeof(ItemsDataBase));
        var db = go.GetComponent<ItemsDataBase>();
        var found = new List<Item>();
        // Names the item and sets its price and class, adds it to found when isFound, and makes a
        // floor drop named by the name plus "Drop" that adds the item.
        T Make<T>(string name, int price, ItemsClasses cls, bool isFound) where T : Item
        {
            var it = Obj(name, go, typeof(T)).GetComponent<T>();
            (it.Name, it.Price, it.itemClass) = (name, price, cls);
            if (isFound) found.Add(it);
            FloorDrop(name + "Drop", ItemDrop.dropEffect.ADD_ITEM, 1, it);
            return it;
        }
        T Equip<T>(string name, int price, ItemsClasses cls, EquipmentSlots slot, bool isFound) where T : ItemEquip
        {
            // Every equipment piece gets a maximum durability of 20.
            var it = Make<T>(name, price, cls, isFound);
            (it.EquipSlot, it.maxDurability) = (slot, 20);
            return it;
        }
        // Head sets the armor and FOW_main from view; Body sets the armor and Speed, where Mail
        // has -10.
        ItemHead Head(string n, int p, int armor, float view, bool f) { var h = Equip<ItemHead>(n, p, ItemsClasses.Helmet, EquipmentSlots.Head, f); (h.Armor, h.FOW_main) = (armor, view); return h; }
        ItemBody Body(string n, int p, int armor, float speed, bool f) { var b = Equip<ItemBody>(n, p, ItemsClasses.Armor, EquipmentSlots.Body, f); (b.Armor, b.Speed) = (armor, speed); return b; }
        ItemWeapon Weapon(string n, int c, int p, int dmg, bool f)
        {
            // c is the HeroClasses index: 0 (Warrior) and 4 (Berserker) get Melee, the rest get
            // Distance. characterClass and weaponType take the enum members whose value is c, so
            // those enums must follow the same order. Every weapon has CriticalChance 5.
            var w = Equip<ItemWeapon>(n, p, c == 0 || c == 4 ? ItemsClasses.Melee : ItemsClasses.Distance, EquipmentSlots.Weapon, f);
            (w.Damage, w.CriticalChance, w.characterClass, w.weaponType) = (dmg, 5, (CharacterClasses)c, (WeaponTypes)c);
            return w;
        }
        ItemShield Second(string n, int c, int p, int armor, bool f)
        {
            // c picks from four-entry arrays: 0 shield, 1 and 3 arrows, 2 book. c = 4 would be out
            // of range, and no berserker second weapon is made. Each one has DamageDefence 0.2.
            var s = Equip<ItemShield>(n, p, new[] { ItemsClasses.Shield, ItemsClasses.Arrow, ItemsClasses.Book, ItemsClasses.Arrow }[c],
                new[] { EquipmentSlots.Shield, EquipmentSlots.Arrows, EquipmentSlots.Book, EquipmentSlots.Arrows }[c], f);
            (s.Armor, s.DamageDefence, s.characterClass) = (armor, 0.2f, (CharacterClasses)c);
            return s;
        }
        ItemUsable Usable(string n, int p, ItemsClasses cls, BuffTypes? buff, bool passive, bool f)
        {
            var u = Make<ItemUsable>(n, p, cls, f);
            u.passive = passive;
            // With no buff the item gets no effect; otherwise it gets a new Buff of value 20 and
            // time 10.
            if (buff != null) { u.effect = ScriptableObject.CreateInstance<Buff>(); (u.effect.buffType, u.effect.value, u.effect.time) = (buff.Value, 20, 10); }
            return u;
        }
        // The last bool marks an item as found, which puts it in defaultItems: Cap and Helm are
        // found, Crown is not.
        db.equipmentHead = new[] { Head("Cap", 500, 2, 4, true), Head("Helm", 1500, 5, 3, true), Head("Crown", 3000, 8, 4, false) };
        db.equipmentBody = new[] { Body("Tunic", 400, 3, 0, true), Body("Mail", 2000, 8, -10, false) };
        db.equipmentWeapon_WARRIOR = new[] { Weapon("Sword", 0, 600, 5, true), Weapon("Broadsword", 0, 2500, 9, false) };
        db.equipmentWeapon_ARCHER = new[] { Weapon("Bow", 1, 600, 4, true), Weapon("Longbow", 1, 2500, 8, false) };
        db.equipmentWeapon_WIZARD = new[] { Weapon("Staff", 2, 600, 4, true), Weapon("Scepter", 2, 2500, 8, false) };
        db.equipmentWeapon_HUNTER = new[] { Weapon("Crossbow", 3, 600, 5, true), Weapon("Arbalest", 3, 2500, 9, false) };
        db.equipmentWeapon_BERSERKER = new[] { Weapon("Axe", 4, 600, 6, true), Weapon("Greataxe", 4, 2500, 10, false) };
        db.equipmentSecondWeapon_WARRIOR = new[] { Second("Buckler", 0, 500, 3, true), Second("Towershield", 0, 2000, 7, false) };
        db.equipmentSecondWeapon_ARCHER = new[] { Second("Arrows", 1, 500, 2, true), Second("FireArrows", 1, 2000, 5, false) };
        db.equipmentSecondWeapon_WIZARD = new[] { Second("Tome", 2, 500, 10, true), Second("Grimoire", 2, 2000, 25, false) };
        db.equipmentSecondWeapon_HUNTER = new[] { Second("Bolts", 3, 500, 2, true), Second("HeavyBolts", 3, 2000, 5, false) };
        // Potion and Elixir come first, and these two are what QuestManager's Take(2) in Base
        // picks up.
        db.usableItems = new[] {
            Usable("Potion", 300, ItemsClasses.Usable, BuffTypes.HP_add, false, true), Usable("Elixir", 600, ItemsClasses.Usable, BuffTypes.HP_reg, false, false),
            Usable("Forget", 50, ItemsClasses._OBLIVION, null, false, true), Usable("ForgetGreat", 150, ItemsClasses._OBLIVIONGREAT, null, false, true),
            Usable("Insight", 30, ItemsClasses._ADD_XP, null, false, true), Usable("InsightGreat", 250, ItemsClasses._ADD_XP_GREAT, null, false, true) };
        db.passiveItems = new[] { Usable("Charm", 500, ItemsClasses.Usable, BuffTypes.HP_mod, true, true), Usable("Talisman", 800, ItemsClasses.Usable, BuffTypes.damageMod, true, false),
            Usable("Phoenix", 500, ItemsClasses.Usable, BuffTypes.Ressurection, true, true) };
        // defaultItems holds the found items in creation order.
        db.defaultItems = found.ToArray();
        // Registered so that Resources.Load of "ItemsDB" finds it. Base and Characters each call
        // this method, and each call registers a new prefab.
        Resources.Register("ItemsDB", go);
        return go;
    }
}
