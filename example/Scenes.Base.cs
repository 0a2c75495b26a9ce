// The host's scene table, part: the base. See Scenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // A building of the base: its id, kind, level count, coin price per level step, and the gems of a first purchase.
    static Building Bld(GameObject parent, string id, Building.UpdTypes type, int count, int price, int gems = 0)
    {
        // One object per building, holding Image, Button and Building; the label below is its
        // child, named by the id plus "Lvl".
        var b = Obj("Building_" + id, parent, typeof(Image), typeof(Button), typeof(Building)).GetComponent<Building>();
        Label(id + "Lvl", b.gameObject);
        (b.nameID, b.updType, b.FirstByGems) = (id, type, gems > 0);
        // Level i costs price * (i + 1) coins, and only level 0 carries the gems. Bld(map, "bers",
        // C, 25, 900, 150) gives 900 coins and 150 gems for level 0, 1800 coins for level 1, up to
        // 22500 for level 24; a price of 0 makes every level free.
        b.levels = Enumerable.Range(0, count).Select(i => new Building.BuildingLvl { price = price * (i + 1), gems = i == 0 ? gems : 0 }).ToArray();
        return b;
    }

    /// <summary>
    /// Builds the base scene: the item and save data, the canvas with the shop labels, the
    /// buildings, the tutorial and the quest manager, then the BaseManager and every window, tab
    /// and control it drives, each button wired to its handler.
    /// </summary>
    static void Base()
    {
        // ItemsDatabase builds and registers a fresh ItemsDB prefab; only its component is used
        // here, for the quest items below.
        var db = ItemsDatabase().GetComponent<ItemsDataBase>();
        // The "Save" asset names the skills it saves (a new Host's Engine.Reset drops the registered one: register it again).
        if (!Resources.Load<SavingData>("Save")) Resources.Register("Save", ScriptableObject.CreateInstance<SavingData>());
        // The 45 ids of SkillIds, nine per class, class by class in HeroClasses order.
        Resources.Load<SavingData>("Save").skillIDs = SkillIds.SelectMany(s => s).ToArray();
        var canvas = Canvas();
        HelpWindow(canvas);
        var shop = Add<ShopManager>("ShopManager", canvas);
        (shop.moneyText, shop.gemsText) = (Label("Money", canvas), Label("Gems", canvas));

        // The buildings come before the manager: their Awake loads the levels its Awake reads. [0] pays the hourly gold.
        var map = Obj("Buildings", canvas);
        // Short names for the three kinds. From here on, C in Base names this local, not the type
        // C used in Arena.
        var A = Building.UpdTypes.auto;
        var M = Building.UpdTypes.manual;
        var C = Building.UpdTypes.character;
        // The list order is each building's index. buildingsDB holds this list and the wiring
        // below passes the same index, so inserting an entry moves every later index.
        var blds = new List<Building> {
            Bld(map, "base", M, 10, 1000), Bld(map, "war", C, 25, 500), Bld(map, "arch", C, 25, 600), Bld(map, "wzrd", C, 25, 700),
            Bld(map, "hunt", C, 25, 800), Bld(map, "bers", C, 25, 900, 150), Bld(map, "boat", M, 4, 1500), Bld(map, "pockets", M, 4, 1000),
            Bld(map, "hsptl", A, 100, 0), Bld(map, "crit", A, 100, 0), Bld(map, "fght", A, 100, 0), Bld(map, "shop", M, 5, 800),
            Bld(map, "trader", M, 5, 1200), Bld(map, "map", M, 1, 2000) };
        // The guild hall's card shows first; the others open on the map once the hall stands.
        foreach (var b in blds.Skip(1)) b.Parent = blds[0];

        var tutor = Obj("Tutorial", canvas, typeof(Animator), typeof(TutorialManager)).GetComponent<TutorialManager>();
        // An animation event on the "Update" clip calls ChangeText.
        tutor.GetComponent<Animator>().AddEvent("Update", "ChangeText");
        // A tap on the tip's text (the raycast target that UpdateRaycast switches) goes on to the next tip.
        tutor.tutorialTextObj = Label("TutorialText", tutor.gameObject);
        tutor.tutorialTextObj.gameObject.AddComponent<Button>().On(tutor.TutorialTap);
        // One tutorial, "FirstBuild", with two tip texts.
        tutor.tuts = new[] { new Tutorial { tutID = "FirstBuild", tutTexts = new[] {
            "Монет хватает на постройку! Нажмите на здание базы, чтобы узнать, что оно даёт.",
            "Нажмите «Купить», чтобы построить его. Здания делают сильнее всех ваших героев." } } };
        tutor.show = true;

        var qm = Add<QuestManager>("QuestManager");
        // What quests can ask for: every head and body piece plus the first two usables (Potion
        // and Elixir in ItemsDatabase), 3 + 2 + 2 = 7 items. Concat<Item> turns the head array
        // into the Item sequence the others join.
        qm.itemsArray = db.equipmentHead.Concat<Item>(db.equipmentBody).Concat(db.usableItems.Take(2)).ToList();
        qm.mobClasses = new List<Mob.MobClassess> { Mob.MobClassess.undead, Mob.MobClassess.animal };
        qm.locationsArray = new List<Locations> { Locations.catacombs, Locations.crypt, Locations.prison, Locations.tomb, Locations.waterDung, Locations.ruins };
        qm.mobsNames = QuestMobs();

        var bm = Add<BaseManager>("BaseManager", canvas);
        bm.buildingsDB = blds;
        // Button i calls ButtBuilding(i), the index of that building in buildingsDB.
        for (int i = 0; i < blds.Count; i++) blds[i].GetComponent<Button>().On(bm.ButtBuilding, i);
        bm.canvasGO = canvas;
        bm.Tutor = tutor;
        // Built with a null key and the literal text "ULTIMATE"; the field keeps only its
        // GameObject.
        bm.UltimateButton = Button("UltimateButton", canvas, null, "ULTIMATE").On(bm.ShowUltimateInvite).gameObject;
        bm.Button_NextScreen = Button("ButtonNext", canvas, "ui_next").On(bm.ButNext).gameObject;

        // The card of the chosen building.
        var card = Obj("Card", canvas);
        bm.nameText = Label("BuildingName", card);
        bm.descText = Label("BuildingDescription", card);
        bm.updText = Label("BuildingNext", card);
        bm.iconImage = Add<Image>("BuildingIcon", card);
        // BuyText is a child of the ButBuy button, which calls ButBuy; the price text sits beside
        // it on the card.
        bm.butBuyText = Label("BuyText", Add<Button>("ButBuy", card).On(bm.ButBuy).gameObject);
        bm.butPriceText = Label("BuyPrice", card);

        // The gold store.
        bm.btnGold = Obj("GoldButton", canvas, typeof(Image), typeof(Button), typeof(Animator)).GetComponent<Button>().On(bm.GetCurGold);
        // The fill image and the text are children of the gold button.
        bm.imgGold = Add<Image>("GoldFill", bm.btnGold.gameObject);
        bm.txtGold = Label("GoldText", bm.btnGold.gameObject);
        // The coin prefab. The gem prefab below has the same pair of components with gem set.
        bm.goldGo = Prefab("Coin", typeof(Image), typeof(BaseCoinsUpper));

        // Daily quests: the list, its rows (prefab) and the button with the count of today's quests.
        var quests = Obj("DailyQuests", canvas);
        bm.QuestsListObject = quests.transform;
        bm.EverydayQuestsText = Label("DailyQuestsTitle", quests);
        bm.QuestsContainer = Obj("QuestsContainer", quests).transform;
        bm.CompleteGo = Label("QuestsDone", quests, "base_questsDone").gameObject;
        // Both quest buttons call ShowDailyQuests: AcceptQuests passes false and the canvas
        // QuestsButton passes true.
        bm.Button_AcceptQuests = Button("AcceptQuests", quests, "ui_next").On(bm.ShowDailyQuests, false).gameObject;
        // NewQuests is a child of the QuestsButton, and the QuestsCount label sits under
        // NewQuests.
        bm.NewQuestGo = Obj("NewQuests", Button("QuestsButton", canvas).On(bm.ShowDailyQuests, true).gameObject);
        Label("QuestsCount", bm.NewQuestGo);
        var row = Prefab("QuestRow", typeof(QuestBaseMenuButton));
        var qb = row.GetComponent<QuestBaseMenuButton>();
        qb.checkmark = Add<Image>("Done", row).gameObject;
        qb.questDescription = Label("QuestDescription", row);
        qb.rewardValue = Label("QuestReward", row);
        // The reward button carries its own RectTransform, Image and Button; its click calls
        // GetReward on the row's QuestBaseMenuButton.
        qb.getRewardButton = Obj("GetReward", row, typeof(RectTransform), typeof(Image), typeof(Button));
        qb.getRewardButton.GetComponent<Button>().On(qb.GetReward);
        Label("GetRewardLabel", qb.getRewardButton, "base_getReward");
        // Marked as a gem, which tells it apart from the coin prefab at goldGo.
        var gem = Prefab("Gem", typeof(Image), typeof(BaseCoinsUpper));
        gem.GetComponent<BaseCoinsUpper>().gem = true;
        qb.FloatGemPREFAB = gem;
        // The row itself is the prefab; its children are the checkmark, the texts and the reward
        // button built above.
        bm.QuestGO_Prefab = row;

        // Windows: each holds its Text first, then its buttons. A Text the code writes is named by its key instead (Awake's
        // UpdateTranslation fills it), so that no LocalizedText overwrites it when the window first opens.
        GameObject Win(string name, string key, params Button[] buttons)
        {
            var p = Panel(name, canvas, null, buttons);
            // With no key the text is named after the window. Win("LoadGameWarning", null, ...)
            // names it "LoadGameWarningText", while Win("SaveGameComplete", "base_saved", ...)
            // names it "base_saved".
            p.transform.GetChild(0).name = key ?? name + "Text";
            return p;
        }
        // Each window's buttons are named by the window: ResetYes, ResetNo, ...
        Button Ok(string window) => Button(window + "Ok", null, "ui_ok");
        // Built with no parent and handed to Panel, each with its ui_ key.
        Button Yes(string window) => Button(window + "Yes", null, "ui_yes");
        Button No(string window) => Button(window + "No", null, "ui_no");
        // ButResetWarning takes a flag: No passes false here, while ResetAll in the settings
        // passes true.
        bm.Warning = Panel("ResetWarning", canvas, "base_resetAsk", Yes("Reset").On(bm.ButResetAll), No("Reset").On(bm.ButResetWarning, false));
        bm.ExitWindow = Panel("ExitWindow", canvas, "base_exitAsk", Yes("Exit").On(bm.ExitButton), No("Exit").On(bm.ExitCancel));
        bm.InviteWindow = Panel("InviteWindow", canvas, "base_invite", Yes("Invite").On(bm.InviteContinue), No("Invite").On(bm.InviteCancel));
        bm.InviteRateWindow = Panel("InviteRateWindow", canvas, "base_inviteRate", Yes("InviteRate").On(bm.InviteRateContinue), No("InviteRate").On(bm.InviteRateCancel));
        // The site button passes 0 to ComunityConfirm; the window starts hidden.
        bm.SetComunityScreen = Panel("Community", canvas, "base_community", Button("CommunitySite", null, "base_site").On(bm.ComunityConfirm, 0), No("Community").On(bm.ComunityClose));
        bm.SetComunityScreen.SetActive(false);
        bm.InviteUltimate = Panel("UltimateInvite", canvas, "base_ultimate", Yes("Ultimate").On(bm.GoToGooglePlayUltimate), No("Ultimate").On(bm.CloseUltimateInvite));
        // The three load and save windows all close through CloseLoadWarning; only
        // LoadGameWarning's Yes goes on, to LoadComplete.
        bm.LoadGameWarning = Win("LoadGameWarning", null, Yes("LoadGameWarning").On(bm.LoadComplete), No("LoadGameWarning").On(bm.CloseLoadWarning));
        bm.LoadGameNotFoundWarning = Win("LoadGameNotFound", "cloudSave_LoadNotFound", Ok("LoadGameNotFound").On(bm.CloseLoadWarning));
        bm.SaveGameCompleteWarning = Win("SaveGameComplete", "base_saved", Ok("SaveGameComplete").On(bm.CloseLoadWarning));
        bm.LockScreen = Obj("LockScreen", canvas);
        bm.DailyXP_go = Obj("DailyXP", canvas);
        // DailyXP starts hidden, as Community does above.
        bm.DailyXP_go.SetActive(false);

        // Settings: a window with three tab buttons (main, input, sound) and their screens; each toggle and slider calls
        // the handler that writes its pref.
        bm.SettingsGO = Obj("Settings", canvas);
        // Opens the settings through ShowSettings(true).
        Button("SettingsButton", canvas).On(bm.ShowSettings, true);
        var set = Obj("SettingsTabs", bm.SettingsGO);
        string[] tabs = { "Main", "Input", "Sound" };
        // Tab i calls ChangeSetState(i). settinsButtons keeps the Animator added to each tab, not
        // the Button. The tabs are children of SettingsGO, and their screens are children of
        // SettingsTabs.
        bm.settinsButtons = tabs.Select((t, i) => Add<Button>("Tab" + t, bm.SettingsGO).On(bm.ChangeSetState, i).gameObject.AddComponent<Animator>()).ToArray();
        bm.settinsScreens = tabs.Select(t => Obj(t + "Screen", set)).ToArray();
        // The screens are in tab order, so indices 0, 1 and 2 match ChangeSetState's argument.
        GameObject main = bm.settinsScreens[0], input = bm.settinsScreens[1], sound = bm.settinsScreens[2];
        (bm.ButENGLISH, bm.ButRUSSIAN) = (ImageButton("English", main, bm.ChangeLang, 0), ImageButton("Russian", main, bm.ChangeLang, 1));
        // Five plain buttons on the main screen, each calling its handler with no argument.
        foreach (var (name, handler) in new (string, UnityAction)[] { ("LocalSave", bm.LocalSave), ("LocalLoad", bm.LocalLoad), ("CloudSave", bm.CloudSave), ("CloudLoad", bm.CloudLoad), ("CommunityButton", bm.Comunity) })
            Button(name, main).On(handler);
        Button("ResetAll", main).On(bm.ButResetWarning, true);
        bm.brightnessSlider = Add<Slider>("Brightness", main);
        bm.togVibr = SetToggle("Vibration", main, true, bm.OnChangeVibration);
        bm.toggleShowFPS = SetToggle("ShowFPS", main, false, bm.ChangeFPS);
        bm.toggleImEffects = SetToggle("ImageEffects", main, true, bm.ChangeImEffects);
        bm.togglePopups = SetToggle("Popups", main, true, bm.ChangePopups);
        bm.togglePushes = SetToggle("Pushes", main, true, bm.ChangePushes);
        bm.toggleLoadAds = SetToggle("LoadAds", main, true, bm.ChangeLoadAds);
        // The confirm window for LoadAds sits on the canvas, outside the settings screens.
        bm.loadAdsWarning = Panel("LoadAdsWarning", canvas, "base_loadAdsOff", Yes("LoadAds").On(bm.LoadAdsDisableConfirm), No("LoadAds").On(bm.LoadAdsDisableCancel));
        bm.togAutosave = SetToggle("Autosave", main, true, bm.OnChangeAutosave);
        string[] inputs = { "Stick", "Arrows", "Gamepad" };
        // The input buttons pass 0, 1 and 2 to ChangeInputType in the order Stick, Arrows,
        // Gamepad, and each gets a label named after its type. The screens follow the same order,
        // which the indices below rely on.
        bm.inputTypesButtons = inputs.Select((i, n) => { var b = ImageButton("Input" + i, input, bm.ChangeInputType, n); Label(i + "Label", b.gameObject); return b; }).ToArray();
        bm.inputTypesScreens = inputs.Select(i => Obj(i + "Screen", input)).ToArray();
        bm.togStick = SetToggle("StickFloating", bm.inputTypesScreens[0], true, bm.OnChangeMoveVJ);
        bm.togStickRun = SetToggle("StickRun", bm.inputTypesScreens[0], false, bm.OnChangeStickRun);
        bm.sliderSensivity = SetSlider("Sensitivity", bm.inputTypesScreens[0], 10, 100, 70, bm.ChangeSensivity);
        bm.sliderArrowsSize = SetSlider("ArrowsSize", bm.inputTypesScreens[1], 0.5f, 1.5f, 1, bm.ChangeArrowsSize);
        bm.toggleHideUI = SetToggle("HideUI", bm.inputTypesScreens[2], false, bm.GamepadUI_hide);
        bm.toggleMinUI = SetToggle("MinimizeUI", bm.inputTypesScreens[2], false, bm.GamepadUI_min);
        // DirectionArrow and MobsCounter sit on the input tab itself, outside the three input
        // screens.
        bm.toggleDirArrow = SetToggle("DirectionArrow", input, true, bm.ChangeDirArrow);
        bm.toggleMobsCounter = SetToggle("MobsCounter", input, false, bm.ChangeMobsCounter);
        // These three go on the third screen, the one named SoundScreen.
        bm.toggleCamOffset = SetToggle("SmartCamera", sound, true, bm.ChangeSmartCamera);
        bm.sliderCamSmooth = SetSlider("CameraSmooth", sound, 0, 0.2f, 0.085f, bm.ChangeSmooth);
        bm.toggleFPS_limit = SetToggle("FPSLimit", sound, true, bm.ChangeFPS_limit);

        var log = Add<BaseChangelog>("BaseChangelog", canvas);
        log.version = "1.13";
        // The Okay button is made with no parent and placed in the changelog panel. BaseManager
        // gets the same GameObject as Button_AcceptChangeLog, so the changelog and the base
        // manager refer to one button.
        var okay = Button("Okay", null, "ui_ok").On(log.Okay);
        log.ChangelogOBJ = Panel("Changelog", log.gameObject, "base_changelog", okay);
        log.title = Label("ChangelogTitle", log.ChangelogOBJ);
        // The version label sits on the canvas, not in the changelog panel.
        log.versionText = Label("Version", canvas);
        bm.Button_AcceptChangeLog = okay.gameObject;
    }

    // The mobs daily hunts name (QuestManager.mobsNames): the floors' mobs (Scenes.Floor.cs), by id, class, level and rank.
    static List<Mob> QuestMobs() => new[] { ("skeleton", Mob.MobClassess.undead, Mob.MobPriority.normal), ("rat", Mob.MobClassess.animal, Mob.MobPriority.trash),
        ("skeletonArcher", Mob.MobClassess.undead, Mob.MobPriority.normal) }
        .Select(m => { var mob = Prefab(m.Item1, typeof(Mob)).GetComponent<Mob>(); (mob.creatureID, mob.mobClass, mob.mobPriority, mob.normalLvl) = (m.Item1, m.Item2, m.Item3, 1); return mob; }).ToList();
}
