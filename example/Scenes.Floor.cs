// The host's scene table, part: the dungeon floors. See Scenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // The engine's layers: the hero, mobs, walls and the zones mobs don't wander into.
    public const int PlayerLayer = 8, EnemyLayer = 9, WallLayer = 10, NoMoveLayer = 11;

    // Each location's theme and size: the first ones small, the deeper ones larger.
    static void Floor(Locations location)
    {
        // Any location not named below, the boss locations among them, falls to the last arm and
        // gets a small catacombs floor; for example, Locations.waterDung gives (WATERDUNG, large).
        var (type, size) = location switch
        {
            Locations.crypt => (C.MapTypes.CRYPT, C.MapSizes.small), Locations.prison => (C.MapTypes.PRISON, C.MapSizes.middle),
            Locations.tomb => (C.MapTypes.TOMB, C.MapSizes.middle), Locations.waterDung => (C.MapTypes.WATERDUNG, C.MapSizes.large),
            Locations.ruins => (C.MapTypes.RUINs, C.MapSizes.large), Locations.town => (C.MapTypes.TOWN, C.MapSizes.small),
            _ => (C.MapTypes.CATACOMBS, C.MapSizes.small),
        };
        // Size is passed explicitly here, while callers that skip it get FloorParts' default of
        // small.
        FloorParts(location, type, size);
    }

    // What every dungeon scene holds: the GameController (managers and HUD), the generator with what it places (cells,
    // stairs, crates, a torch and a map table, a spawner, mobs, the hero of each class), the quests. Scenes built on it
    // change what they need through the GameManager it returns.
    public static GameManager FloorParts(Locations location, C.MapTypes mapType, C.MapSizes size = C.MapSizes.small)
    {
        // The item database is built only when Resources has nothing under "ItemsDB", so later
        // floors reuse the one the first floor registered.
        if (!Resources.Load("ItemsDB")) ItemsDatabase();
        var db = Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>();
        // Every Item under the database, inactive ones included (the true flag), is registered
        // under "Items/<name>", so a sword named "Sword" is kept as "Items/Sword".
        foreach (var it in db.GetComponentsInChildren<Item>(true)) Saved(it.gameObject, "Items/" + it.name);
        Canvas();
        // One object carries all the floor's managers, so each GetComponent below reads from this
        // single GameController.
        var gc = Obj("GameController", null, typeof(GameManager), typeof(PlayerInputManager), typeof(PopupTextManager),
            typeof(DungeonSaving), typeof(WorldGrid), typeof(AnalyticsManager));
        gc.tag = "GameController";
        // The grid's mask holds only the wall layer: 1 << 10 is 1024, the same mask the spawner,
        // shots, mobs and heroes use as obstacles further down.
        gc.GetComponent<WorldGrid>().layer = 1 << WallLayer;
        var gm = gc.GetComponent<GameManager>();
        var pim = gc.GetComponent<PlayerInputManager>();
        gm.location = location;
        // The HUD is a child Canvas of the controller; every panel, bar and button below hangs
        // under it.
        var hud = Obj("HUD", gc, typeof(Canvas));
        var popups = gc.GetComponent<PopupTextManager>();
        // Popups go into the HUD's transform, and each one is made from a prefab that holds a
        // Text.
        popups.canvas = hud.transform;
        popups.popupPrefab = Prefab("Popup", typeof(Text));

        // Bars, the target panel, the skill buttons, quick slots and effects.
        Image Bar(string name) => Add<Image>(name, Obj(name + "Bar", hud, typeof(RectTransform), typeof(Image)));
        (pim.HP_bar, pim.ST_bar, pim.XP_bar) = (Bar("HP"), Bar("ST"), Bar("XP"));
        (pim.HP_text, pim.ST_text, pim.XP_text, pim.LVL_text) = (Label("HPText", hud), Label("STText", hud), Label("XPText", hud), Label("Level", hud));
        // The target panel groups the chosen mob's name, class and two HP images under one parent.
        var target = Obj("TargetPanel", hud);
        (pim.mobStatsText, pim.mobClassText) = (Label("TargetName", target), Label("TargetClass", target));
        (pim.mobHp1, pim.mobHp2) = (Add<Image>("TargetHP", target), Add<Image>("TargetHPBack", target));
        // Three name colours in fixed order: grey at 0, white at 1, yellow at 2.
        pim.mobNameColor = new[] { Color.grey, Color.white, Color.yellow };
        // The order of this array is what the rest relies on: the joystick goes into input[0], the
        // arrows into input[1], the full skill buttons and quick slots into input[2], the small
        // skill buttons into input[3], and gm.inputGO keeps the same order.
        var input = new[] { "StickUI", "ArrowsUI", "ButtonsFull", "ButtonsMin" }.Select(n => Obj(n, hud)).ToArray();
        // The attack buttons are held in the game (pressed down, then let go): a press is a tap, the press and the release.
        Image Skill(string name, GameObject parent, UnityAction<bool> hold) =>
            Add<Image>(name, Obj(name + "Button", parent, typeof(Image), typeof(Button)).GetComponent<Button>().On(hold, true).On(hold, false).gameObject);
        (pim.SpeedAttack, pim.StrengthAttack, pim.SpecialAttack) = (Skill("SpeedAttack", input[2], pim.Attack), Skill("StrengthAttack", input[2], pim.AttackStr), Skill("SpecialAttack", input[2], pim.Block));
        (pim.SpeedAttackMin, pim.StrengthAttackMin, pim.SpecialAttackMin) = (Skill("SpeedAttackMin", input[3], pim.Attack), Skill("StrengthAttackMin", input[3], pim.AttackStr), Skill("SpecialAttackMin", input[3], pim.Block));
        // Nine blank sprites per class, named by prefix and index, so "war" gives "war0" to
        // "war8".
        Sprite[] Icons(string cls) => Enumerable.Range(0, 9).Select(i => Blank.Sprite(cls + i)).ToArray();
        (pim.warriorSkills, pim.archerSkills, pim.wizardSkills, pim.hunterSkills, pim.bersSkills) = (Icons("war"), Icons("arch"), Icons("wiz"), Icons("hunt"), Icons("bers"));
        // Four quick slots, Slot0 to Slot3; the button of each calls UseSlotButton with its own
        // index, 0 to 3.
        pim.usSlots = Enumerable.Range(0, 4).Select(i =>
        {
            var slot = Obj("Slot" + i, input[2], typeof(Image), typeof(Button));
            // The icon is a child of the slot, so the slot's Button and Image stay on the slot
            // itself.
            Add<Image>("SlotIcon" + i, slot);
            return slot.GetComponent<Button>().On(pim.UseSlotButton, i);
        }).ToArray();
        pim.Buff = Prefab("Buff", typeof(Image), typeof(EffectIcon));
        // The buff prefab's EffectIcon is given the Image on the same prefab, so each copy made
        // from it has its own.
        pim.Buff.GetComponent<EffectIcon>().image = pim.Buff.GetComponent<Image>();
        pim.buffsParent = Obj("Buffs", hud).transform;
        // The joystick sits under the stick input screen, input[0].
        pim.joystick = Obj("Joystick", input[0], typeof(Image), typeof(SensitiveJoystick)).GetComponent<SensitiveJoystick>();
        // The arrows sit under input[1]; nothing keeps a reference to them.
        Obj("MovementArrows", input[1], typeof(MovementArrows));
        Obj("RightPanel", hud, typeof(Image), typeof(RightPanel));
        // The four input screens are handed over in the order built above.
        gm.inputGO = input;

        // Money, messages, the mobs counter, the use, heal, door, pause and inventory buttons.
        var money = Obj("MoneyPanel", hud);
        // Money, its change and the messages are Text labels; the change and message labels each
        // get an Animator on their own object.
        gm.curMoneyText = Label("Money", money);
        gm.moneyModText = Label("MoneyMod", Obj("MoneyRow", money));
        gm.moneyModText.gameObject.AddComponent<Animator>();
        gm.messageText = Label("Message", hud);
        gm.messageText.gameObject.AddComponent<Animator>();
        gm.mobCountText = Label("MobsCount", hud);
        // The use button is kept as a Button, the heal button only as its GameObject; the door,
        // pause and inventory buttons are not kept at all.
        gm.UseButton = Button("UseButton", hud, null, "Use").On(gm.UseIUO);
        gm.UseButton.gameObject.AddComponent<Image>();
        gm.HealButton = Button("HealButton", hud, null, "Heal").On(gm.HealMe).gameObject;
        Button("DoorButton", hud, null, "Door").On(gm.OpenDoor);
        // Pause and inventory pass true to open; their close buttons further down pass false to
        // the same handlers.
        Button("PauseButton", hud, null, "II").On(gm.ShowPauseMenu, true);
        Button("InventoryButton", hud, null, "Bag").On(gm.ShowInventory, true);
        // The developers' cheat toggles sit in a panel that a player's build keeps hidden.
        var cheats = Obj("Cheats", hud);
        // The panel is inactive, so Host's press command finds imTog and opTog but answers "imTog
        // is hidden" rather than toggling them.
        cheats.SetActive(false);
        (gm.imTog, gm.opTog) = (Add<Toggle>("imTog", cheats), Add<Toggle>("opTog", cheats));

        // The right top bar: minimap (its zoom), logs, quests, chat; the full map.
        var bar = Obj("RightTopBar", hud, typeof(UI_RightTopBar)).GetComponent<UI_RightTopBar>();
        // Select's index ties each tab to its bar: TabMinimap calls ChangeTab(0), TabLogs 1,
        // TabQuests 2, TabChat 3, matching bars[0] to bars[3].
        bar.buttons = new[] { "Minimap", "Logs", "Quests", "Chat" }.Select((n, i) => Button("Tab" + n, bar.gameObject, null, n).On(bar.ChangeTab, i)).ToArray();
        foreach (var b in bar.buttons) b.gameObject.AddComponent<Image>();
        bar.bars = new[] { "MinimapBar", "LogsBar", "QuestsBar", "ChatBar" }.Select(n => Obj(n, bar.gameObject)).ToArray();
        // Zoom buttons live in the minimap bar, bars[0]; + passes true, - false.
        Button("ZoomIn", bar.bars[0], null, "+").On(bar.MinimapZoom, true);
        Button("ZoomOut", bar.bars[0], null, "-").On(bar.MinimapZoom, false);
        // The followed quests label goes in the quests bar, bars[2].
        bar.gameObject.AddComponent<QuestManagerUI>().questsText = Label("FollowedQuests", bar.bars[2]);
        bar.MapFullscreen = Obj("MapFullscreen", hud);
        // The fog object is a child of the full map, so it shows and hides with it.
        bar.FOW_go = Obj("MapFog", bar.MapFullscreen);
        Label("MapTitle", bar.MapFullscreen, null, "Map of the floor");
        // Closing the full map calls ShowMapScreen with false.
        Button("MapClose", bar.MapFullscreen, "ui_back").On(bar.ShowMapScreen, false);
        bar.MinimapPrefab = Prefab("Minimap", typeof(MinimapController));
        // The minimap prefab carries its own orthographic camera as a child.
        Obj("MinimapCamera", bar.MinimapPrefab, typeof(Camera)).GetComponent<Camera>().orthographic = true;

        // Pause, settings, text box, warnings, the death screen, the inventory.
        gm.PauseGO = Panel("Pause", hud, null, Button("ButtonContinue", null, null, "Continue").On(gm.Continue), Button("ButtonLeave", null, "ui_leave").On(gm.ButtonLeaveWarning, true),
            Button("ButtonSettings", null, null, "Settings").On(gm.ShowSettings, true));
        // The location name is a child of the pause panel.
        gm.locationName = Label("LocationName", gm.PauseGO);
        gm.ButtonExitAndSave = Button("ButtonExitAndSave", gm.PauseGO).On(gm.ButtonSaveAndExitWarning);
        gm.SettingsGO = Obj("Settings", hud);
        Button("SettingsBack", gm.SettingsGO, "ui_back").On(gm.ShowSettings, false);
        // The three input type buttons call ChangeInputType with 0, 1 and 2; the screens built
        // next follow the same order.
        gm.inputTypesButtons = new[] { "Stick", "Arrows", "Gamepad" }.Select((n, i) =>
        {
            var b = ImageButton("Input" + n, gm.SettingsGO, gm.ChangeInputType, i);
            Label("Input" + n + "Label", b.gameObject);
            return b;
        }).ToArray();
        gm.inputTypesScreens = new[] { "Stick", "Arrows", "Gamepad" }.Select(n => Obj("Input" + n + "Screen", gm.SettingsGO)).ToArray();
        // Buttons built with a null parent are passed to Panel along with it; the same is done for
        // the leave, save and destroy warnings.
        gm.TextBox = Panel("TextBox", hud, null, Button("TextBoxClose", null, "ui_ok").On(gm.HelpClose));
        // Yes leaves; No calls ButtonLeaveWarning with false, the pause button opens it with true.
        gm.LeaveWarning = Panel("LeaveWarning", hud, null, Button("LeaveYes", null, "ui_yes").On(gm.ButtonLeave), Button("LeaveNo", null, "ui_no").On(gm.ButtonLeaveWarning, false));
        gm.SaveWarning = Panel("SaveWarning", hud, null, Button("SaveYes", null, "ui_yes").On(gm.ButtonSaveAndExit), Button("SaveNo", null, "ui_no").On(gm.ButtonSaveAndExitCancel));
        // The death screen is driven through its Animator, stored on the GameManager.
        var death = Obj("DeathScreen", hud, typeof(Animator));
        Label("DeathText", death);
        Add<Image>("DeathFade", death);
        gm.DeathScreenAnim = death.GetComponent<Animator>();
        gm.locationNameDeath = Label("DeathLocation", death);
        // Five result rows, DeathRow0 to DeathRow4, each with its own Animator and a DeathResult
        // label inside.
        gm.deathResults = Enumerable.Range(0, 5).Select(i => Label("DeathResult" + i, Obj("DeathRow" + i, death, typeof(Animator)))).ToArray();
        // The score sound is a one-entry array.
        gm.ScoreSound = new[] { Blank.Clip("Score") };
        var deathButtons = Obj("DeathButtons", death);
        (gm.ButLeave, gm.ButRes) = (Button("ButLeave", deathButtons, "ui_leave").On(gm.ButtonLeave), Button("ButRes", deathButtons).On(gm.ButtonResurrect));
        // InventoryManager and InventoryTabs share one object, which FloorInventory reads back
        // with GetComponent.
        gm.InventoryGO = Obj("Inventory", hud, typeof(InventoryManager), typeof(InventoryTabs));
        gm.Inventory = gm.InventoryGO.GetComponent<InventoryManager>();
        Button("InventoryClose", gm.InventoryGO, "ui_back").On(gm.ShowInventory, false);
        var invScreen = FloorInventory(gm.Inventory);
        var bag = Obj("Bag", invScreen, typeof(RectTransform));
        gm.Inventory.invSizeRect = bag.GetComponent<RectTransform>();
        // The bag has 24 slot images, BagSlot0 to BagSlot23, each calling OnSlotDown with its
        // index; the bag's RectTransform is kept as invSizeRect.
        gm.Inventory.inventoryMain = Enumerable.Range(0, 24).Select(i => ImageButton("BagSlot" + i, bag, gm.Inventory.OnSlotDown, i)).ToArray();
        // Equip slots are indexed in this order: Ring 0, Head 1, Amulet 2, Shield 3, Body 4,
        // Weapon 5.
        gm.Inventory.equips = new[] { "Ring", "Head", "Amulet", "Shield", "Body", "Weapon" }.Select((n, i) => ImageButton("Equip" + n, invScreen, gm.Inventory.OnEquipDown, i)).ToArray();

        // The floor's drops and the stairs arrow.
        var drops = FloorDrops(db);
        gm.gemGo = drops["gem"];
        // The relic drop is the only entry in this floor's drop list.
        gm.dropOnThisFloor = new List<GameObject> { drops["relic"] };
        gm.StairsArrow = Prefab("StairsArrow", typeof(UIArrowToTarget));
        Obj("ArrowSprite", gm.StairsArrow, typeof(SpriteRenderer));

        // The generator and everything it places.
        var gen = Add<GenerationManager>("GenerationManager");
        (gen.mapType, gen.mapSize) = (mapType, size);
        // The wall prefab is on WallLayer and static; every obstacle mask in this file is 1 <<
        // WallLayer, so walls are what blocks shots, mobs and heroes.
        gen.walls = new[] { Prefab("Wall", typeof(SpriteRenderer), typeof(BoxCollider2D)) };
        (gen.walls[0].layer, gen.walls[0].isStatic) = (WallLayer, true);
        gen.floors = new[] { Prefab("Floor", typeof(SpriteRenderer)) };
        gen.stairs = FloorUsable("Stairs", typeof(UO_Stairs));
        // The stairs carry both UO_Stairs and Stairs.
        gen.stairs.AddComponent<Stairs>();
        // The crate is the generator's only container kind.
        gen.containers = new[] { FloorCrate(drops) };
        var torch = FloorUsable("Torch", typeof(UO_Torch)).GetComponent<UO_Torch>();
        torch.activeTorch = Obj("Flame", torch.gameObject, typeof(SpriteRenderer));
        torch.torchDrop = drops["torch"];
        // FloorTrash gives the torch drop an ItemTrash, so its trashItem is set and becomes the
        // torch's item.
        torch.torchItem = drops["torch"].GetComponent<ItemDrop>().trashItem;
        // Two usable object kinds: the torch and the map table.
        gen.usableObjects = new[] { torch.gameObject, FloorUsable("MapTable", typeof(UO_TableMap)) };
        var mobs = FloorMobs(drops);
        gen.mobs = mobs;
        // The spawner makes only the rat, mobs[1]: timer 8, range 2, chance 0.05, at most 2 at
        // once and 4 in all, blocked by walls.
        var spawner = Prefab("Spawner", typeof(Spawner)).GetComponent<Spawner>();
        (spawner.mobs, spawner.timer, spawner.range, spawner.spawnChance) = (new[] { mobs[1] }, 8, 2, 0.05f);
        (spawner.maxCreatures_OneTime, spawner.maxCreatures_All, spawner.obstacles) = (2, 4, 1 << WallLayer);
        gen.spawners = new[] { spawner.gameObject };
        // Heroes come in class order: warrior, archer, wizard, hunter, berserker.
        gen.players = FloorHeroes();

        var qm = Add<QuestManager>("QuestManager");
        // The quest manager knows only this floor's location.
        qm.locationsArray = new List<Locations> { location };
        Add<QuestList>("QuestList");
        FloorSettings(gm);
        return gm;
    }

    // The inventory's four tabs (the bag and equipment on the first, the hero's HP and stamina on the second), the chosen
    // item's lines and buttons, its quick slots and the destroy warning. Returns the first tab's screen.
    static GameObject FloorInventory(InventoryManager inv)
    {
        var tabs = inv.GetComponent<InventoryTabs>();
        // One names array builds both buttons and screens, so InvTabStats opens index 1 and so
        // does StatsScreen.
        string[] names = { "Inventory", "Stats", "Quests", "Bestiary" };
        // The buttons array holds the Animator added to each tab button, not the Button.
        tabs.buttons = names.Select((n, i) => Button("InvTab" + n, inv.gameObject, null, n).On(tabs.ChangeTab, i).gameObject.AddComponent<Animator>()).ToArray();
        tabs.inventoryScreens = names.Select(n => Obj(n + "Screen", inv.gameObject)).ToArray();
        var screen = tabs.inventoryScreens[0];
        // Each title is the screen's name minus "Screen": "BestiaryScreen" gives "Bestiary".
        foreach (var s in tabs.inventoryScreens) Label(s.name + "Title", s, null, s.name.Replace("Screen", ""));
        (inv.txt_HP, inv.txt_MP) = (Label("StatsHP", tabs.inventoryScreens[1]), Label("StatsST", tabs.inventoryScreens[1]));
        (inv.txt_Coins, inv.txt_Gems) = (Label("InvCoins", screen), Label("InvGems", screen));
        // Five quality colours in order: white, green, blue, purple and orange.
        inv.QualitiesColors = new[] { Color.white, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), new Color(1, 0.6f, 0) };
        var det = Obj("ItemDetails", screen);
        (inv.detTitle, inv.detClass, inv.detDetails) = (Label("ItemTitle", det), Label("ItemClass", det), Label("ItemText", det));
        (inv.detStats1, inv.detStats2, inv.detStats3) = (Label("ItemStats1", det), Label("ItemStats2", det), Label("ItemStats3", det));
        // A button's label is its own Text: the code relabels the buttons while they are hidden.
        Button B(string name) => Label(name, det).gameObject.AddComponent<Button>();
        (inv.butEquip, inv.butDrop, inv.butSell) = (B("ItemEquip").On(inv.EquipThisItemButton), B("ItemDrop").On(inv.DropItemButton), B("ItemSell").On(inv.SellThisButton));
        (inv.butUse, inv.butDestroy, inv.butDestroyAll) = (B("ItemUse").On(inv.UseItem), B("ItemDestroy").On(inv.DestroyWarningButton), B("ItemDestroyAll").On(inv.DestroyALL_WarningButton));
        // Four quick slot buttons, ItemQuickSlot0 to 3, call SetUsableSlotButton with their index,
        // each with an icon child.
        inv.usSlots = Enumerable.Range(0, 4).Select(i =>
        {
            var slot = Add<Button>("ItemQuickSlot" + i, det).On(inv.SetUsableSlotButton, i);
            Add<Image>("ItemQuickSlotIcon" + i, slot.gameObject);
            return slot;
        }).ToArray();
        // The destroy warning sits on the first tab's screen, beside the item details.
        inv.DestroyWarning = Panel("DestroyWarning", screen, null, Button("DestroyYes", null, "ui_yes").On(inv.DestroyWarningConfirm), Button("DestroyNo", null, "ui_no").On(inv.DestroyWarningCancel));
        // The first screen is returned so the caller adds the bag and equip slots to it.
        return screen;
    }

    // A slot or a choice drawn as an image that the player taps: its button calls the handler with the slot's index.
    static Image ImageButton(string name, GameObject parent, UnityAction<int> call, int index)
    {
        var image = Add<Image>(name, parent);
        // The Button sits on the image's own object, so tapping the image calls the handler with
        // the fixed index.
        image.gameObject.AddComponent<Button>().On(call, index);
        return image;
    }

    // A blood pool: no obstacle, its collider off until Creature turns it on for a mutant's.
    static GameObject FloorBlood()
    {
        var blood = Prefab("Blood", typeof(SpriteRenderer), typeof(CircleCollider2D));
        // Only the collider is switched off; the sprite and the collider stay on the prefab.
        blood.GetComponent<CircleCollider2D>().enabled = false;
        return blood;
    }

    // An object the hero uses when standing on it: its trigger, the UsableObject and the kind (an IUO).
    static GameObject FloorUsable(string name, Type kind)
    {
        var go = Prefab(name, typeof(BoxCollider2D), typeof(UsableObject), kind);
        // The collider is a trigger, so the hero walks onto the object rather than being stopped
        // by it.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        (go.GetComponent<UsableObject>().Icon, go.GetComponent<UsableObject>().SFX_OnTriggerEnter) = (Blank.Sprite(name), Blank.Clip(name + "Step"));
        return go;
    }

    // A drop: a sliding trigger that gives what its effect says when the hero touches it.
    static GameObject FloorDrop(string name, ItemDrop.dropEffect effect, int value, Item item = null)
    {
        var go = Prefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animation), typeof(ItemDrop));
        Obj("Sprite", go, typeof(SpriteRenderer));
        // Drag 6 lets a thrown drop slide to a stop instead of flying on.
        go.GetComponent<Rigidbody2D>().drag = 6;
        (go.GetComponent<CircleCollider2D>().radius, go.GetComponent<CircleCollider2D>().isTrigger) = (0.2f, true);
        var d = go.GetComponent<ItemDrop>();
        (d.effect, d.Value, d.PricePerUnit) = (effect, value, effect == ItemDrop.dropEffect.ADD_GOLD ? 1 : 5);
        (d.equipItem, d.trashItem, d.usableItem) = (item as ItemEquip, item as ItemTrash, item as ItemUsable);
        // The shop sells no rings or amulets, so their drops never turn into recipes (ItemDrop.Init).
        d.isPlayerDrop = item is ItemRing;
        // Each drop gets its own recipe prefab, with a Frame child holding an Icon.
        d.RecipeBackground = Prefab("Recipe");
        // An item already linked to a drop keeps it; only the first drop made for an item becomes
        // its dropObj.
        if (item) item.dropObj ??= go;
        Obj("Icon", Obj("Frame", d.RecipeBackground), typeof(SpriteRenderer));
        return go;
    }

    /// <summary>
    /// A trash item with class Trash, saved under "Items/&lt;name&gt;": Bone costs 20 and is kept
    /// as "Items/Bone".
    /// </summary>
    static ItemTrash FloorTrash(string name, int price)
    {
        var t = Prefab(name, typeof(ItemTrash)).GetComponent<ItemTrash>();
        (t.Name, t.Price, t.itemClass) = (name, price, ItemsClasses.Trash);
        Saved(t.gameObject, "Items/" + name);
        return t;
    }

    // A ring or an amulet (Character keeps both as ItemRing), as a mob may carry one.
    static ItemRing FloorJewel(string name, ItemsClasses cls, EquipmentSlots slot)
    {
        // Every jewel costs 200 and lasts 20, whatever its slot.
        var j = Prefab(name, typeof(ItemRing)).GetComponent<ItemRing>();
        (j.Name, j.Price, j.itemClass, j.EquipSlot, j.maxDurability) = (name, 200, cls, slot, 20);
        Saved(j.gameObject, "Items/" + name);
        return j;
    }

    /// <summary>
    /// Each entry builds its own prefab; the keys are how FloorParts, the crate and the mobs pick
    /// drops.
    /// </summary>
    static Dictionary<string, GameObject> FloorDrops(ItemsDataBase db) => new Dictionary<string, GameObject>
    {
        ["coin"] = FloorDrop("Coin", ItemDrop.dropEffect.ADD_GOLD, 3), ["coins"] = FloorDrop("Coins", ItemDrop.dropEffect.ADD_GOLD, 10),
        ["gem"] = FloorDrop("Gem", ItemDrop.dropEffect.ADD_CRYSTALL, 1), ["hp"] = FloorDrop("HealthPotion", ItemDrop.dropEffect.ADD_HP, 15),
        ["st"] = FloorDrop("StaminaPotion", ItemDrop.dropEffect.ADD_ST, 15), ["cap"] = FloorDrop("CapDrop", ItemDrop.dropEffect.ADD_ITEM, 1, db.equipmentHead[0]),
        ["potion"] = FloorDrop("PotionDrop", ItemDrop.dropEffect.ADD_ITEM, 1, db.usableItems[0]), ["bone"] = FloorDrop("Bone", ItemDrop.dropEffect.ADD_ITEM, 1, FloorTrash("Bone", 20)),
        ["ring"] = FloorDrop("RingDrop", ItemDrop.dropEffect.ADD_ITEM, 1, FloorJewel("Ring", ItemsClasses.Ring, EquipmentSlots.Ring1)),
        ["amulet"] = FloorDrop("AmuletDrop", ItemDrop.dropEffect.ADD_ITEM, 1, FloorJewel("Amulet", ItemsClasses.Amulet, EquipmentSlots.Amulet)),
        ["axe"] = FloorDrop("AxeDrop", ItemDrop.dropEffect.ADD_ITEM, 1, db.equipmentWeapon_BERSERKER[0]),
        ["relic"] = FloorDrop("RelicDrop", ItemDrop.dropEffect.EVENT, 1, FloorTrash("Relic", 500)), ["torch"] = FloorDrop("TorchDrop", ItemDrop.dropEffect.ADD_ITEM, 1, FloorTrash("Torch", 5)),
    };

    static GameObject FloorCrate(Dictionary<string, GameObject> drops)
    {
        var go = Prefab("Crate", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Container));
        // The crate's box is 0.8 by 0.8, just under one cell.
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // A crate picks one of its drops at random: the common ones twice, so about one crate in eight holds a ring and
        // one in eight an amulet.
        var common = new[] { drops["coin"], drops["coins"], drops["hp"], drops["st"], drops["bone"] };
        // The array has 12 entries: five common drops twice, then the ring and amulet once, so
        // each common drop fills 2 in 12 and each jewel 1 in 12.
        go.GetComponent<Container>().drop = common.Concat(common).Concat(new[] { drops["ring"], drops["amulet"] }).ToArray();
        // The crate is saved under "Objects/Crate".
        return Saved(go, "Objects/Crate");
    }

    static Debuff FloorStun()
    {
        // A new stun asset per call, so each mob and hero gets its own.
        var s = ScriptableObject.CreateInstance<Debuff>();
        (s.debuffType, s.time, s.icon) = (DebuffTypes.Stun, 1.5f, Blank.Sprite("stun"));
        return s;
    }

    // A projectile: a trigger flying on its rigidbody, stopped by walls.
    static GameObject FloorShot(string name, float speed, bool blast = false)
    {
        var go = Prefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(ArrowController));
        Obj("Sprite", go, typeof(SpriteRenderer));
        (go.GetComponent<CircleCollider2D>().radius, go.GetComponent<CircleCollider2D>().isTrigger) = (0.1f, true);
        var a = go.GetComponent<ArrowController>();
        (a.obstacles, a.speedMod) = (1 << WallLayer, speed);
        // Only blasting shots get a blast prefab named from the shot, such as "FireballBlast".
        if (blast) a.explParticles = Prefab(name + "Blast", typeof(SpriteRenderer));
        return go;
    }

    // A creature's body: a solid circle on its rigidbody, the Animator, the sprite first among its children.
    static GameObject FloorBody(string name, int layer, params Type[] kinds)
    {
        // Rigidbody, circle and Animator come first, then the given kinds.
        var go = Prefab(name, new[] { typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator) }.Concat(kinds).ToArray());
        go.layer = layer;
        // Frozen rotation keeps the body upright when it is pushed.
        go.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        go.GetComponent<CircleCollider2D>().radius = 0.3f;
        // The sprite is added before any other child, so Hero's GetChild(0) finds it.
        Obj("Sprite", go, typeof(SpriteRenderer));
        return go;
    }

    // The mobs: a skeleton and a rat (trash: no loot) who fight close, a skeleton archer who shoots. A mob may carry gear
    // of up to four times its price (Mob.GenerateLoot), three drops at most, and small or large coin piles (the large ones
    // the likelier, the higher its price).
    static GameObject[] FloorMobs(Dictionary<string, GameObject> drops)
    {
        GameObject MobPrefab(string id, Mob.MobClassess cls, float hp, float dmg, int price, int xp, float speed, GameObject arrow, params AIController.BEHAVIORS[] ai)
        {
            var go = FloorBody(id, EnemyLayer, typeof(Mob), typeof(AIController));
            // A 4.5 trigger circle on its own child marks how far the mob notices.
            var range = Obj("Range", go, typeof(CircleCollider2D), typeof(RangeTrigger)).GetComponent<CircleCollider2D>();
            (range.radius, range.isTrigger) = (4.5f, true);
            // Mobs are saved as "Mobs/<id>", such as "Mobs/rat".
            Saved(go, "Mobs/" + id);
            var m = go.GetComponent<Mob>();
            (m.creatureID, m.mobClass, m.mobPriority, m.faction, m.normalLvl) = (id, cls, price > 0 ? global::Mob.MobPriority.normal : global::Mob.MobPriority.trash, C.Factions.Monster, 1);
            (m.HP_max, m.ST_max, m.attackDamage, m.attackCD, m.mobPrice, m.XP_price, m.maxLoot) = (hp, 10, dmg, 1.2f, price, xp, 3);
            (m.attackDistance, m.attackRange, m.stuning, m.bloodGo) = (0.4f, 0.5f, FloorStun(), FloorBlood());
            (m.Coin1, m.Coin2, m.Coin3, m.Coin4, m.Coin5) = (drops["coin"], drops["coin"], drops["coins"], drops["coins"], drops["coins"]);
            (m.drop, m.dropTrash, m.dropItems) = (new[] { drops["hp"], drops["st"], drops["potion"] }, new[] { drops["bone"] }, new List<GameObject> { drops["cap"], drops["ring"], drops["amulet"], drops["axe"] });
            var c = go.GetComponent<AIController>();
            (c.behaviorsList, c.speed_move, c.arrowGo) = (ai.ToList(), speed, arrow);
            (c.targets, c.obstaclesLayer, c.NotMovementZone) = (1 << PlayerLayer, 1 << WallLayer, 1 << NoMoveLayer);
            return go;
        }
        // One behaviour list serves both close fighters, the skeleton and the rat.
        var melee = new[] { AIController.BEHAVIORS.COMBAT_MELEE, AIController.BEHAVIORS.WALKABLE };
        // Index order matters: the spawner takes mobs[1], the rat, and Arena takes mobs[0] for
        // loot and mobs[1] for the slime.
        return new[] {
            MobPrefab("skeleton", global::Mob.MobClassess.undead, 20, 2, 150, 40, 1.5f, null, melee),
            MobPrefab("rat", global::Mob.MobClassess.animal, 10, 1, 0, 20, 2.2f, null, melee),
            MobPrefab("skeletonArcher", global::Mob.MobClassess.undead, 15, 2, 160, 45, 1.4f, FloorShot("MobArrow", 1), AIController.BEHAVIORS.COMBAT_DISTANCE, AIController.BEHAVIORS.WALKABLE) };
    }

    // The hero of each class (GenerationManager.players, by "curChar"): warrior, archer, wizard, hunter, berserker.
    static GameObject[] FloorHeroes()
    {
        GameObject Hero(string name, CharacterClasses cls, float hp, float st, float dmg, float cd, GameObject shot)
        {
            var go = FloorBody(name, PlayerLayer, typeof(Character), typeof(PlayerController));
            // Heroes carry the Player tag and are on PlayerLayer.
            go.tag = "Player";
            var sprite = go.transform.GetChild(0).gameObject;
            var ch = go.GetComponent<Character>();
            SpriteRenderer Part(string n) => Obj(n, sprite, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            (ch.HeadSprite, ch.BodySprite, ch.HandsSprite, ch.RightHandSprite, ch.LeftHandSprite) = (Part("Head"), Part("Body"), Part("Hands"), Part("RightHand"), Part("LeftHand"));
            (ch.charClass, ch.weaponType, ch.faction, ch.HP_max, ch.ST_max) = (cls, (WeaponTypes)(int)cls, C.Factions.Human, hp, st);
            (ch.attackDamage, ch.attackCD, ch.attackSTPrice, ch.attackDistance, ch.attackRange, ch.stuning) = (dmg, cd, 4, 0.6f, 0.8f, FloorStun());
            (ch.bloodGo, ch.bloodParticle) = (FloorBlood(), Prefab("BloodSplash", typeof(SpriteRenderer)));
            var pc = go.GetComponent<PlayerController>();
            (pc.speed_move, pc.arrowGo, pc.targets, pc.obstaclesLayer) = (2.5f, shot, 1 << EnemyLayer, 1 << WallLayer);
            pc.wizShield = Obj("WizShield", go, typeof(SpriteRenderer));
            pc.healParticles = Prefab("HealParticles", typeof(SpriteRenderer));
            // The berserker's second weapon goes in the shield slot through a shield made from it.
            if (cls == CharacterClasses.BERSERKER) (ch.ShieldTemp = Obj("ShieldTemp", go, typeof(ItemShield)).GetComponent<ItemShield>()).EquipSlot = EquipmentSlots.Shield;
            return go;
        }
        // Order follows the classes: warrior 120 HP, archer 90, wizard 80, hunter 100, berserker
        // 140.
        return new[] {
            Hero("Warrior", CharacterClasses.WARRIOR, 120, 40, 6, 0.5f, null),
            Hero("Archer", CharacterClasses.ARCHER, 90, 40, 5, 0.6f, FloorShot("Arrow", 1)),
            Hero("Wizard", CharacterClasses.WIZARD, 80, 50, 6, 0.7f, FloorShot("Fireball", 0.8f, true)),
            Hero("Hunter", CharacterClasses.HUNTER, 100, 40, 5, 0.6f, FloorShot("Bolt", 1.3f)),
            Hero("Berserker", CharacterClasses.BERSERKER, 140, 35, 7, 0.5f, null) };
    }
}
