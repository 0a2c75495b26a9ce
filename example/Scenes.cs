// The host's scene table: what each scene that the code loads holds (its managers, the objects and prefabs they
// reference), as Unity's scene files would. Only what a job needs to be particular is set; Blank fills the rest.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["mainMenu"] = MainMenu,
        ["_loadingScreen"] = LoadingScreen,
    };

    // Unity's "Save" asset and the other assets Resources.Load finds.
    static Scenes() => Resources.Register("Save", ScriptableObject.CreateInstance<SavingData>());

    public static void Build(string name)
    {
        if (Table.TryGetValue(name, out var build)) build();
        else Console.WriteLine("(the host has no scene " + name + ")");
        foreach (var go in Engine.AllObjects) Blank.Fill(go);
    }

    // ---- building blocks ----
    public static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    // A prefab: an asset hierarchy, out of the scene until Instantiate clones it.
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = Engine.Asset(new GameObject(name, components));
        return go;
    }

    public static Text Label(string name, GameObject parent, string key = null, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        if (key != null) t.gameObject.AddComponent<LocalizedText>().localizedKey = key;
        return t;
    }

    public static Button Button(string name, GameObject parent, string key = null, string text = "")
    {
        var b = Add<Button>(name, parent);
        Label(name + "Label", b.gameObject, key, text);
        return b;
    }

    // A panel holding a Text that the code writes, and its buttons.
    public static GameObject Panel(string name, GameObject parent, string key, params Button[] buttons)
    {
        var p = Obj(name, parent);
        Label(name + "Text", p, key);
        foreach (var b in buttons) b.transform.SetParent(p.transform, false);
        return p;
    }

    // Every scene has a Fading (Fading.LoadScene goes through its Instance) and an EventSystem.
    static GameObject Canvas()
    {
        Add<EventSystem>("EventSystem");
        var canvas = Obj("Canvas", null, typeof(Canvas));
        var fading = Add<Fading>("Fading", canvas);
        fading.duration = 1;
        fading.fadeImage = Add<Image>("FadeImage", canvas);
        return canvas;
    }

    // The persistent camera MainMenuManager instantiates: camera, music and sound.
    static GameObject CameraPrefab()
    {
        var cam = Prefab("CAMERA", typeof(Camera), typeof(CameraController));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographic = true;
        var music = Obj("Music", cam, typeof(AudioSource), typeof(MusicController)).GetComponent<MusicController>();
        foreach (var list in new[] { music.musicList_MENU, music.musicList_DUNGEON, music.musicList_DUNGEON_EVENT, music.musicList_BOSS, music.musicList_CAMP })
            list.Add(Blank.Clip("music"));
        Obj("SFX", cam, typeof(AudioSource), typeof(SFXController));
        return cam;
    }

    // ---- the scenes ----
    static void MainMenu()
    {
        var canvas = Canvas();
        var mm = Add<MainMenuManager>("MainMenuManager");
        mm.ULTIMATE = false;
        mm.CAMERA = CameraPrefab();
        mm.AD_MANAGER = Prefab("AD_MANAGER", typeof(AdManager));
        var lang = Obj("LangChange", canvas, typeof(Animator));
        mm.LangChange = lang.GetComponent<Animator>();
        Button("English", lang, null, "English");
        Button("Russian", lang, null, "Русский");
        mm.LoadAsk = Panel("LoadAsk", canvas, null, Button("Yes", null, "ui_yes"), Button("No", null, "ui_no"));
        mm.LoadWarning = Panel("LoadWarning", canvas, null, Button("Yes", null, "ui_yes"), Button("No", null, "ui_no"));
        mm.LoadAskFail = Panel("LoadAskFail", canvas, "cloudSave_LoadNotFound", Button("NewGame", null, "ui_newGame"));
        mm.LoadDungWarn = Panel("LoadDungWarn", canvas, null, Button("Yes", null, "ui_yes"), Button("No", null, "ui_no"));
        mm.LoadTutorial = Panel("LoadTutorial", canvas, null, Button("Yes", null, "ui_yes"), Button("No", null, "ui_no"));
        mm.gems = Label("Gems", canvas);
    }

    static void LoadingScreen()
    {
        var canvas = Canvas();
        var lm = Add<LoadingManager>("LoadingManager", canvas);
        lm.ProgressBar = Add<Image>("ProgressBar", canvas);
        lm.loadingText = Label("LoadingText", canvas);
        lm.loadingTextProgress = Label("LoadingProgress", canvas);
        lm.TipsArrayText = Label("Tip", canvas);
        lm.TipsArrayString = new[] { "tip_1", "tip_2", "tip_3", "tip_4", "tip_5", "tip_6" };
    }
}
