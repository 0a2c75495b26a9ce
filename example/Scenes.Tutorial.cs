// The host's scene table, part: the tutorial and the side rooms. See Scenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    // A menu scene's help window (Help): a "?" button calls HelpShow with a key, the window's button HelpClose.
    public static Help HelpWindow(GameObject canvas)
    {
        // Help goes under the given canvas, and its TextBox is a panel whose only button calls
        // back into the same Help component.
        var help = Add<Help>("Help", canvas);
        // The panel's "HelpBoxText" label has no key, so code must write its text; only the close
        // button's label is localized, with "ui_back".
        help.TextBox = Panel("HelpBox", canvas, null, Button("HelpClose", null, "ui_back").On(help.HelpClose));
        return help;
    }

    // A floor's settings window (GameManager.SettingsGO): main, input and camera tabs whose toggles and sliders call the
    // handlers that write their prefs; the stick layout window, and the skill buttons StickSettings lets the player move.
    public static void FloorSettings(GameManager gm)
    {
        // The GameManager's object must already carry a PlayerInputManager, because the pim fields
        // below are written through this reference.
        var pim = gm.GetComponent<PlayerInputManager>();
        string[] tabs = { "main", "input", "camera" };
        // Each tab gets an object with a Button and an Animator under SettingsGO, and its button
        // passes the tab's index to ChangeSetState (main 0, input 1, camera 2). A key-less label
        // named "settings_<tab>" goes on the tab, and GetComponentInParent, starting from that
        // label, reaches the tab's Animator, which is what settinsButtons stores.
        gm.settinsButtons = tabs.Select((t, i) => Label("settings_" + t, Obj("Tab_" + t, gm.SettingsGO, typeof(Button), typeof(Animator)).GetComponent<Button>().On(gm.ChangeSetState, i).gameObject).GetComponentInParent<Animator>()).ToArray();
        // The screens are built in the same order as the tabs, so index i in settinsButtons and in
        // settinsScreens refers to the same tab.
        gm.settinsScreens = tabs.Select(t => Obj(t + "Screen", gm.SettingsGO)).ToArray();
        // inputTypesScreens is only read here, so gm must already hold at least three of them: 0
        // for the stick, 1 for the arrows and 2 for the gamepad UI.
        GameObject main = gm.settinsScreens[0], input = gm.settinsScreens[1], cam = gm.settinsScreens[2], stick = gm.inputTypesScreens[0];
        (gm.ButENGLISH, gm.ButRUSSIAN) = (ImageButton("English", main, gm.ChangeLang, 0), ImageButton("Russian", main, gm.ChangeLang, 1));
        // Brightness runs from 0.5 to 1.5 and starts at 1; SetSlider adds a no-argument listener,
        // so the handler gets no value from the event.
        gm.brightnessSlider = SetSlider("Brightness", main, 0.5f, 1.5f, 1, gm.ChangeBrightness);
        gm.toggleShowFPS = SetToggle("ShowFPS", main, false, gm.ChangeFPS);
        gm.toggleImEffects = SetToggle("ImageEffects", main, true, gm.ChangeImEffects);
        gm.togglePopups = SetToggle("Popups", main, true, gm.ChangePopups);
        gm.toggleFloats = SetToggle("PopupsFloat", main, true, gm.ChangeFloatValues);
        // The vibration and stick toggles go to the PlayerInputManager's handlers; every other
        // control here goes to the GameManager's.
        pim.togVibr = SetToggle("Vibration", main, true, pim.OnChangeVibration);
        pim.togStick = SetToggle("StickFloating", stick, true, pim.OnChangeMoveVJ);
        pim.togStickRun = SetToggle("StickRun", stick, false, pim.OnChangeStickRun);
        // Stick sensitivity runs from 10 to 100 and starts at 65.
        gm.sliderSensivity = SetSlider("Sensitivity", stick, 10, 100, 65, gm.ChangeSensivity);
        // Layout passes true to StickSettings, and the StickDone button below passes false to the
        // same handler.
        Button("StickLayout", stick, null, "Layout").On(gm.StickSettings, true);
        gm.sliderArrowsSize = SetSlider("ArrowsSize", gm.inputTypesScreens[1], 0.5f, 1.5f, 1, gm.ChangeArrowsSize);
        gm.toggleHideUI = SetToggle("HideUI", gm.inputTypesScreens[2], false, gm.GamepadUI_hide);
        gm.toggleMinUI = SetToggle("MinimizeUI", gm.inputTypesScreens[2], false, gm.GamepadUI_min);
        gm.toggleDirArrow = SetToggle("DirectionArrow", input, true, gm.ChangeDirArrow);
        gm.toggleMobsCounter = SetToggle("MobsCounter", input, false, gm.ChangeMobsCounter);
        gm.toggleCamOffset = SetToggle("SmartCamera", cam, true, gm.ChangeSmartCamera);
        // Camera smoothing runs from 0 to 0.2 and starts at 0.085.
        gm.sliderCamSmooth = SetSlider("CameraSmooth", cam, 0, 0.2f, 0.085f, gm.ChangeSmooth);
        gm.toggleCamShake = SetToggle("CameraShake", cam, true, gm.ChangeCameraShake);
        gm.toggleFPS_limit = SetToggle("FPSLimit", cam, true, gm.ChangeFPS_limit);

        // The stick layout panel is parented to the GameManager's "HUD" child, which must exist;
        // its Reset button has the literal label "Reset" rather than a key.
        gm.stickSetComplete = Panel("StickSettings", gm.transform.Find("HUD").gameObject, null, Button("StickDone", null, "ui_ok").On(gm.StickSettings, false),
            Button("StickReset", null, null, "Reset").On(gm.StickSettingsReset));
        // The size and alpha sliders both call ButtonsSkillsChange, and their starting values (1
        // and 0.7) match the defaults set just below.
        gm.skillsButtonsSize = SetSlider("SkillsSize", gm.stickSetComplete, 0.5f, 1.5f, 1, gm.ButtonsSkillsChange);
        gm.skillsButtonsAlpha = SetSlider("SkillsAlpha", gm.stickSetComplete, 0.2f, 1, 0.7f, gm.ButtonsSkillsChange);
        (gm.skillsButtonsSizeText, gm.skillsButtonsAlphaText) = (Label("SkillsSizeValue", gm.stickSetComplete), Label("SkillsAlphaValue", gm.stickSetComplete));
        (gm.defaultSkillScale, gm.defaultSkillAlpha) = (1, 0.7f);
        // The order is speed, strength, special, and the index i in the Select below follows it.
        gm.skillsButtonsIcons = new[] { pim.SpeedAttack, pim.StrengthAttack, pim.SpecialAttack };
        gm.skillsButtons = gm.skillsButtonsIcons.Select((icon, i) =>
        {
            // Each icon's parent is the frame the player moves, so every icon must have a parent
            // object.
            var frame = icon.transform.parent.gameObject;
            frame.AddComponent<RectTransform>();
            var m = frame.AddComponent<UI_move>();
            (m.defaultPosition, m.clampPositionMin, m.clampPositionMax) = (new Vector2(1100 - 120 * i, 120 + 60 * i), Vector2.zero, new Vector2(1280, 800));
            // skillsButtons holds each frame's Image, so the frames must already carry one.
            return frame.GetComponent<Image>();
        }).ToArray();
    }

    // A hand-made room on the floor's parts: the hero starts at (5, 5).
    static GameManager RoomParts(Locations location, C.MapTypes type)
    {
        // A GenerationManager must be in the scene once FloorParts returns, and its playerStart is
        // replaced with a new root object.
        var gm = FloorParts(location, type);
        var gen = Object.FindObjectOfType<GenerationManager>();
        gen.playerStart = Obj("PlayerStart", null).transform;
        gen.playerStart.position = new Vector3(5, 5);
        return gm;
    }

    // One of the generator's usable objects, or a new one, placed in the scene.
    static T RoomPlace<T>(GameObject prefab, float x, float y) where T : Component =>
        Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity).GetComponent<T>();

    // An object the hero uses standing on it: its trigger, the UsableObject and its kind.
    static GameObject RoomUsable(string name, Type kind)
    {
        var go = Prefab(name, typeof(BoxCollider2D), typeof(UsableObject), kind);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Stairs are clones of the generator's stairs prefab, placed in the scene.
    /// </summary>
    static UO_Stairs RoomStairs(float x, float y) => RoomPlace<UO_Stairs>(Object.FindObjectOfType<GenerationManager>().stairs, x, y);

    static DialogueNode DlgNode(string en, string ru, params DialogueAnswerNode[] answers)
    {
        // DialogueNode is a ScriptableObject, so it comes from CreateInstance; answers are copied
        // into a new list, which is empty when none are passed.
        var n = ScriptableObject.CreateInstance<DialogueNode>();
        (n.dialogueEN, n.dialogueRU, n.answersList) = (en, ru, new List<DialogueAnswerNode>(answers));
        return n;
    }

    /// <summary>
    /// A null next leaves the answer with no node after it.
    /// </summary>
    static DialogueAnswerNode DlgAnswer(string en, string ru, DialogueNode next = null) => new DialogueAnswerNode { answerEN = en, answerRU = ru, nextNode = next };

    static NPC RoomNpc(string name, float x, float y, params DialogueNode[] nodes)
    {
        // The NPC sits at the scene root with its collider and Controller, and its sprite goes on
        // a child object.
        var npc = Obj(name, null, typeof(CircleCollider2D), typeof(Controller), typeof(NPC)).GetComponent<NPC>();
        Obj("Sprite", npc.gameObject, typeof(SpriteRenderer));
        npc.transform.position = new Vector3(x, y);
        (npc.Nodes, npc.faction, npc.HP_max) = (nodes, C.Factions.Human, 100);
        return npc;
    }

    // A door (Door or UO_Door) shows its Opened or Closed child: closed, as the scene holds it.
    static void RoomDoor(GameObject door, out GameObject opened, out GameObject closed)
    {
        // Opened starts inactive while Closed stays active, so the door is built closed.
        opened = Obj("Opened", door, typeof(SpriteRenderer));
        opened.SetActive(false);
        closed = Obj("Closed", door, typeof(SpriteRenderer));
    }

    static void Tutorial()
    {
        var gm = RoomParts(Locations.tutorial, C.MapTypes.TUTORIAL);
        gm.isTutorial = true;
        var hud = gm.transform.Find("HUD").gameObject;

        // Tips: English pages from "tuts_<id><page>", Russian ones inline; the page turns in the clip's event. The hint
        // buttons show them, a tap on the text turns the page.
        var tutor = Obj("Tutorial", hud, typeof(Animator), typeof(TutorialManager)).GetComponent<TutorialManager>();
        // The event named "ChangeText" is added to the Animator's "Update" clip, so the tip's page
        // turns when that clip reaches the event.
        tutor.GetComponent<Animator>().AddEvent("Update", "ChangeText");
        tutor.tutorialTextObj = Label("TutorialText", tutor.gameObject);
        // The text object itself gets a Button, and a tap on it calls TutorialTap.
        tutor.tutorialTextObj.gameObject.AddComponent<Button>().On(tutor.TutorialTap);
        Button("HintMove", hud, null, "?").On(tutor.ShowTutorial, "tutorialMove");
        Button("HintAttack", hud, null, "?").On(tutor.ShowTutorial, "tutorialAttack");
        // Only the Russian pages are inline here; the English ones come from the "tuts_" keys.
        tutor.tuts = new[] {
            new Tutorial { tutID = "tutorialMove", tutTexts = new[] { "Двигайтесь стиком слева.", "Встаньте на предмет и нажмите кнопку, чтобы использовать его." } },
            new Tutorial { tutID = "tutorialAttack", tutTexts = new[] { "Кнопки справа — быстрая и сильная атаки." } } };
        tutor.show = true;
        gm.Tutor = tutor;

        var ds = Add<DialogueSystem>("DialogueSystem", hud);
        ds.dialogueWindow = Obj("Dialogue", hud);
        ds.dialogueText = Label("DialogueText", ds.dialogueWindow);
        // There are exactly three answer buttons, and each passes its own index (0 to 2) to
        // Answer.
        ds.answerButtons = new Button[3];
        for (int i = 0; i < 3; i++) ds.answerButtons[i] = Button("Answer" + i, ds.dialogueWindow).On(ds.Answer, i);
        // The dialogue window starts hidden.
        ds.dialogueWindow.SetActive(false);

        var lm = Add<LocationManager_Tutorial>("LocationManager");
        var strong = DlgNode("Hold the strong attack button to hit hard. Come back when you have tried it.",
            "Удерживайте кнопку сильной атаки, чтобы ударить мощно. Возвращайтесь, когда попробуете.", DlgAnswer("I will.", "Хорошо."));
        // The strong-attack node carries a condition on key "tutorialAttack" with value 1, and the
        // only way to reach it is the trainer's first answer.
        strong.condition = new SerializedVarialbe { key = "tutorialAttack", value = 1 };
        // The mentor stands at (5, 7), two units above the hero's start, and the trainer stands
        // beside him at (7, 7).
        lm.NPC_Mentor = RoomNpc("Mentor", 5, 7, DlgNode("Welcome, recruit. The dungeon under the camp is no place for the unready.",
            "Добро пожаловать, новобранец. Подземелье под лагерем не место для неготовых.",
            DlgAnswer("What should I do?", "Что мне делать?", DlgNode("Learn to fight with the trainer, then take the stairs down.",
                "Поучитесь у тренера, а потом спускайтесь по лестнице.", DlgAnswer("Understood.", "Понятно."))),
            DlgAnswer("Goodbye.", "Прощайте.")));
        lm.NPC_Trainer = RoomNpc("Trainer", 7, 7, DlgNode("Ready for a lesson?", "Готовы к уроку?",
            DlgAnswer("Teach me the strong attack.", "Научите сильной атаке.", strong), DlgAnswer("Later.", "Позже.")));
        Button("TalkMentor", hud, null, "Talk").On(lm.StartDialogue_Mentor);
        Button("TalkTrainer", hud, null, "Talk").On(lm.StartDialogue_Trainer);

        // A table with no entry of its own shows one of the loading screen's tips.
        RoomPlace<UO_TableTutorial>(RoomUsable("Table", typeof(UO_TableTutorial)), 7, 5).randomTutorials = new[] { "tip_1", "tip_2", "tip_3", "tip_4", "tip_5", "tip_6" };

        // The gate at (3, 5) has its own trigger collider and a Door, whose Opened and Closed
        // children come from RoomDoor.
        var door = Obj("Gate", null, typeof(BoxCollider2D), typeof(Door)).GetComponent<Door>();
        door.GetComponent<BoxCollider2D>().isTrigger = true;
        door.transform.position = new Vector3(3, 5);
        RoomDoor(door.gameObject, out door.Opened, out door.Closed);
        // The stairs sit at (5, 3), two units below the hero's start.
        RoomStairs(5, 3);
    }

    static void Shop()
    {
        var gm = RoomParts(Locations._shop, C.MapTypes._SHOP);
        // The shop room uses the camp's location manager, whose TraderObj is the trader below.
        var camp = Add<LocationManager_Camp>("LocationManager");
        // The trader gets no dialogue nodes.
        var trader = RoomNpc("Trader", 7, 5);
        camp.TraderObj = trader.gameObject;
        var range = Obj("ShopRange", trader.gameObject, typeof(CircleCollider2D), typeof(ShopTrigger));
        (range.GetComponent<CircleCollider2D>().radius, range.GetComponent<CircleCollider2D>().isTrigger) = (1.5f, true);
        // The sell button sits on the HUD, calls DisplaySell and starts inactive.
        range.GetComponent<ShopTrigger>().ShopButton = Button("ShopButton", gm.transform.Find("HUD").gameObject, "itemStats_sell").On(gm.DisplaySell).gameObject;
        range.GetComponent<ShopTrigger>().ShopButton.SetActive(false);
        RoomStairs(3, 5);
    }

    // The ambush: an arena whose spawner sets three skeletons round the hero at once.
    static void Ambush()
    {
        var gm = RoomParts(Locations._ambush, C.MapTypes._AMBUSH);
        (gm.BossArena, gm.bossArenaGridSize) = (true, new Vector2(12, 12));
        var spawner = Add<Spawner>("AmbushSpawner");
        spawner.transform.position = new Vector3(5, 5);
        (spawner.mobs, spawner.range, spawner.spawnChance) = (new[] { Object.FindObjectOfType<GenerationManager>().mobs[0] }, 2, 1);
        (spawner.maxCreatures_All, spawner.obstacles) = (3, 1 << WallLayer);
        RoomStairs(2, 5);
    }

    static void Treasury()
    {
        var hud = RoomParts(Locations._treasury, C.MapTypes._TREASURY).transform.Find("HUD").gameObject;
        var lm = Add<LM_TreasuryManager>("LocationManager");
        UO_Door Gate(float x)
        {
            // Both doors sit at y 7, at x 3 and x 7, and each needs a key.
            var d = RoomPlace<UO_Door>(RoomUsable("Door", typeof(UO_Door)), x, 7);
            d.needKey = true;
            RoomDoor(d.gameObject, out d.Opened, out d.Closed);
            return d;
        }
        (lm.doorLeft, lm.doorRight) = (Gate(3), Gate(7));
        Button("OpenDoorLeft", hud, null, "Unlock").On(lm.OpenDoorLeft);
        Button("OpenDoorRight", hud, null, "Unlock").On(lm.OpenDoorRight);
        // Both torches are clones of the generator's first usable object: the left one has an
        // activate chance of 1, the right one 0.
        var torch = Object.FindObjectOfType<GenerationManager>().usableObjects[0];
        RoomPlace<UO_Torch>(torch, 3, 5).activateChance = 1;
        RoomPlace<UO_Torch>(torch, 7, 5).activateChance = 0;
        RoomStairs(5, 3);
    }
}
