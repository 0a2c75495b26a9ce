// The host's scene table: what each scene that the code loads holds (its managers, the objects and prefabs they
// reference), as Unity's scene files would. Only what a job needs to be particular is set; Blank fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization.Editor;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>
    {
        ["mainMenu"] = MainMenu,
        ["_loadingScreen"] = LoadingScreen,
        ["base"] = Base,
        ["characters"] = Characters,
        ["world"] = World,
        ["_tutorial_light"] = Tutorial,
        ["_shop"] = Shop,
        ["_ambush"] = Ambush,
        ["_treasury1"] = Treasury,
    };

    public static void Build(string name)
    {
        // Unity's "Save" asset, which Resources.Load finds.
        if (!Resources.Load("Save"))
        {
            var save = ScriptableObject.CreateInstance<SavingData>();
            save.skillIDs = SkillIds.SelectMany(c => c).ToArray();
            Resources.Register("Save", save);
        }
        if (Table.TryGetValue(name, out var build)) build();
        else if (name.StartsWith("floor_") && Enum.TryParse<Locations>(name.Substring(6), out var loc))
        {
            if (loc.ToString().EndsWith("Boss")) Arena(loc); else Floor(loc);
        }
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
        var go = Engine.Asset(new GameObject(name));
        foreach (var t in components) go.AddComponent(t);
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

    // A button's handler as the scene file holds it (a persistent call, with its fixed argument): a button cloned from a
    // prefab calls its own copy's.
    public static Button On(this Button b, UnityAction call) { UnityEventTools.AddPersistentListener(b.onClick, call); return b; }
    public static Button On(this Button b, UnityAction<int> call, int arg) { UnityEventTools.AddIntPersistentListener(b.onClick, call, arg); return b; }
    public static Button On(this Button b, UnityAction<bool> call, bool arg) { UnityEventTools.AddBoolPersistentListener(b.onClick, call, arg); return b; }
    public static Button On(this Button b, UnityAction<string> call, string arg) { UnityEventTools.AddStringPersistentListener(b.onClick, call, arg); return b; }

    // A settings toggle or slider as the scene file holds it: its starting value, then its handler.
    static Toggle SetToggle(string name, GameObject parent, bool on, UnityAction changed)
    {
        var t = Add<Toggle>(name, parent);
        t.isOn = on;
        UnityEventTools.AddVoidPersistentListener(t.onValueChanged, changed);
        return t;
    }

    static Slider SetSlider(string name, GameObject parent, float min, float max, float value, UnityAction changed)
    {
        var s = Add<Slider>(name, parent);
        (s.minValue, s.maxValue, s.value) = (min, max, value);
        UnityEventTools.AddVoidPersistentListener(s.onValueChanged, changed);
        return s;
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
    public static GameObject Canvas()
    {
        Add<EventSystem>("EventSystem");
        var canvas = Obj("Canvas", null, typeof(Canvas));
        var fading = Add<Fading>("Fading", canvas);
        fading.duration = 1;
        fading.fadeImage = Add<Image>("FadeImage", canvas);
        return canvas;
    }

    // The persistent camera MainMenuManager instantiates: camera, music and sound.
    public static GameObject CameraPrefab()
    {
        var cam = Prefab("CAMERA", typeof(Camera), typeof(CameraController), typeof(UnityStandardAssets.ImageEffects.ContrastStretch));
        cam.tag = "MainCamera";
        cam.GetComponent<Camera>().orthographic = true;
        // The halls' camera bounds, inside their walls: the ambush's is 12x12, the boss lairs' 14x14.
        cam.GetComponent<CameraController>().cameraDefaults = new[] { Locations.catacombsBoss, Locations.prisonBoss, Locations.waterDungBoss, Locations.altarBoss, Locations._ambush }
            .Select(l => new CameraCustomSettings { location = l, minPosition = Vector2.one, maxPosition = Vector2.one * (l == Locations._ambush ? 10 : 12) }).ToList();
        var music = Obj("Music", cam, typeof(AudioSource), typeof(MusicController)).GetComponent<MusicController>();
        foreach (var list in new[] { music.musicList_MENU, music.musicList_DUNGEON, music.musicList_DUNGEON_EVENT, music.musicList_BOSS, music.musicList_CAMP })
            list.Add(Blank.Clip("music"));
        var sfx = Obj("SFX", cam, typeof(AudioSource), typeof(SFXController)).GetComponent<SFXController>();
        // The volume sliders, in the prefab with the music and sound they set.
        var musicVolume = Add<Slider>("MusicVolume", cam);
        musicVolume.value = 0.75f;
        UnityEventTools.AddPersistentListener(musicVolume.onValueChanged, music.ChangeVolumeMusic);
        var soundVolume = Add<Slider>("SoundVolume", cam);
        soundVolume.value = 0.8f;
        UnityEventTools.AddPersistentListener(soundVolume.onValueChanged, sfx.ChangeVolumeSound);
        return cam;
    }
}
