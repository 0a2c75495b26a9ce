// The host's scene table, part: the main menu and the loading screen. See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // ---- the scenes ----
    static void MainMenu()
    {
        // Canvas also adds the scene's EventSystem and its Fading with a fade image, so the menu's
        // buttons get input and Fading.LoadScene finds an instance.
        var canvas = Canvas();
        var mm = Add<MainMenuManager>("MainMenuManager");
        mm.ULTIMATE = false;
        mm.CAMERA = CameraPrefab();
        // AD_MANAGER is a prefab asset holding only an AdManager; it stays out of the scene until
        // something instantiates it.
        mm.AD_MANAGER = Prefab("AD_MANAGER", typeof(AdManager));
        var lang = Obj("LangChange", canvas, typeof(Animator));
        mm.LangChange = lang.GetComponent<Animator>();
        // The language index is stored in the persistent call: English passes 0 to LangButton,
        // Russian passes 1.
        Button("English", lang, null, "English").On(mm.LangButton, 0);
        Button("Russian", lang, null, "Русский").On(mm.LangButton, 1);
        mm.LoadAsk = Panel("LoadAsk", canvas, null, Button("LoadAskYes", null, "ui_yes").On(mm.TryLoadFromCloud), Button("LoadAskNo", null, "ui_no").On(mm.NewGameButton));
        mm.LoadWarning = Panel("LoadWarning", canvas, null, Button("LoadWarningYes", null, "ui_yes").On(mm.LoadComplete), Button("LoadWarningNo", null, "ui_no").On(mm.ShowLoadWarning, false));
        mm.LoadAskFail = Panel("LoadAskFail", canvas, "cloudSave_LoadNotFound", Button("NewGame", null, "ui_newGame").On(mm.NewGameStart));
        mm.LoadDungWarn = Panel("LoadDungWarn", canvas, null, Button("LoadDungYes", null, "ui_yes").On(mm.LoadDungConfirm), Button("LoadDungNo", null, "ui_no").On(mm.LoadDungCancel));
        mm.LoadTutorial = Panel("LoadTutorial", canvas, "ui_tutorialAsk", Button("TutorialYes", null, "ui_yes").On(mm.ButtonStartTutorial), Button("TutorialNo", null, "ui_no").On(mm.ButtonSkipTutorial));
        // Of the five panels built here, only LoadTutorial is set inactive; the others stay active
        // as built.
        mm.LoadTutorial.SetActive(false);
        mm.gems = Label("Gems", canvas);
    }

    static void LoadingScreen()
    {
        var canvas = Canvas();
        // Unlike MainMenuManager, which sits at the scene root, LoadingManager is parented under
        // the canvas.
        var lm = Add<LoadingManager>("LoadingManager", canvas);
        lm.ProgressBar = Add<Image>("ProgressBar", canvas);
        lm.loadingText = Label("LoadingText", canvas);
        lm.loadingTextProgress = Label("LoadingProgress", canvas);
        lm.TipsArrayText = Label("Tip", canvas);
        // These are the same six keys that the tutorial room's table gets as randomTutorials.
        lm.TipsArrayString = new[] { "tip_1", "tip_2", "tip_3", "tip_4", "tip_5", "tip_6" };
    }
}
