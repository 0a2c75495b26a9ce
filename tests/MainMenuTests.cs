/*
 * Checks the main menu from start-up to the scene it leads to: the prefs it writes, the language
 * picker, new game, continue, a cloud load, and the detour Fading.LoadScene may take. Each test
 * sets prefs through Start, presses menu buttons, and waits out timed scene changes. It then reads
 * host.Do("screen"), whose lines name the active scene and the text of visible labels.
 */
using SmartLocalization;
using UnityEngine;
using Xunit;

public class MainMenuTests : Game
{
    [Fact]
    public void StartWritesUltimateFromTheBuildAndStartsTheMenuMusic()
    {
        Start("mainMenu", ("Ultimate", 1), ("lang", 1));
        // Start-up writes Ultimate as 0 although the prefs held 1, and lang 1 loads the ru-RU
        // culture.
        Assert.Equal(0, PlayerPrefs.GetInt("Ultimate"));
        Assert.Equal("ru-RU", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal(MusicController.MUSIC_STATE.MAIN_MENU, Find<MusicController>().MusicState);
        Assert.Contains("scene: mainMenu", host.Do("screen"));
    }

    [Fact]
    public void FirstRunShowsTheLanguagePickerAndRussianAsksToLoad()
    {
        Start("mainMenu");
        Assert.True(Find<MainMenuManager>().LangChange.GetBool("Show"));
        // While the picker is open the tutorial prompt is hidden; host.Do is used because Do would
        // fail on that reply.
        Assert.Contains("TutorialYes is hidden", host.Do("press TutorialYes"));
        Do("press Russian");
        Assert.False(Find<MainMenuManager>().LangChange.GetBool("Show"));
        Assert.Contains("LoadAskText: Загрузить прогресс из облака?", host.Do("screen"));
        Assert.Contains("LoadAskYesLabel: Да", host.Do("screen"));
    }

    [Fact]
    public void NewGameWritesTheStartAndGoesThroughTheLoadingScreenToTheTutorial()
    {
        Start("mainMenu");
        Do("press English");
        Do("press LoadAskNo");
        // Declining the cloud load writes the new game's start prefs, with year set to the
        // previous year.
        foreach (var (k, v) in new[] { ("bld_war", 1), ("bld_base", 1), ("catacombs", 1), ("gems", 50), ("tutorialCheck", 1), ("year", System.DateTime.Now.Year - 1) })
            Assert.Equal(v, PlayerPrefs.GetInt(k));
        // After 2.2 s the menu is in the loading screen. Its tip must be translated text, not a
        // raw tip_ key.
        host.Do("wait 2.2");
        var screen = host.Do("screen");
        Assert.Contains("scene: _loadingScreen", screen);
        Assert.Contains("  Tip: ", screen);
        Assert.DoesNotContain("tip_", screen);
        host.Do("wait 1");
        Assert.Contains("scene: _tutorial_light", host.Do("screen"));
    }

    [Fact]
    public void ContinueGoesToBaseOnceTheTutorialIsComplete()
    {
        // With the tutorial complete, the menu moves to base by itself within 3 s.
        Start("mainMenu", ("bld_war", 1), ("tutorialComplete", 1));
        host.Do("wait 3");
        Assert.Contains("scene: base", host.Do("screen"));
    }

    [Fact]
    public void ContinueWithAnEndlessRecordAsksAboutTheTutorialAndSkipGoesToBase()
    {
        // An endless record makes the menu ask about the tutorial, and answering No sets
        // tutorialCheck to 1.
        Start("mainMenu", ("bld_war", 1), ("cryptEndless", 7));
        Assert.Contains("LoadTutorialText: Play the tutorial first?", host.Do("screen"));
        Do("press TutorialNo");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialCheck"));
        host.Do("wait 3");
        Assert.Contains("scene: base", host.Do("screen"));
    }

    [Fact]
    public void ASavedDungeonIsNotOfferedWithoutUltimate()
    {
        // Ultimate is reset to 0 at start, so the stored SeedJSON raises no dungeon warning and
        // the menu goes on to base.
        Start("mainMenu", ("Ultimate", 1), ("bld_war", 1), ("tutorialCheck", 1), ("SeedJSON", 1));
        Assert.False(Find<MainMenuManager>().LoadDungWarn.activeSelf);
        host.Do("wait 3");
        Assert.Contains("scene: base", host.Do("screen"));
    }

    [Fact]
    public void AFirstRunLoadsTheSaveFromTheCloudAndGoesToBase()
    {
        Start("mainMenu");
        // An earlier device's progress, saved as the base saves it: a local snapshot and a cloud copy.
        foreach (var (k, v) in new[] { ("bld_war", 1), ("bld_base", 3), ("gems", 120), ("prison", 1), ("tutorialComplete", 1) }) PlayerPrefs.SetInt(k, v);
        Scenes.ItemsDatabase();
        var save = Resources.Load<SavingData>("Save");
        save.CreateSave();
        save.SaveDataCloud();
        // Prefs are cleared and a new host opens without Start, so the save folder survives as it
        // would for a fresh install.
        PlayerPrefs.DeleteAll();
        host = new Host("mainMenu");
        Do("press English");
        Do("press LoadAskYes");
        host.Do("wait 0.2");
        // Guild level 3 in the warning matches bld_base 3 in the saved prefs.
        Assert.Matches(@"LoadWarningText: Found a cloud save from \d+/\d+/\d+ \d+:\d\d /  \(guild level: 3\)", host.Do("screen"));
        Do("press LoadWarningYes");
        Assert.Equal(120, PlayerPrefs.GetInt("gems"));
        Assert.Equal(1, PlayerPrefs.GetInt("prison"));
        host.Do("wait 3");
        Assert.Contains("scene: base", host.Do("screen"));
    }

    [Fact]
    public void WithNoSaveTheLoadFailsAfterTwoTries()
    {
        Start("mainMenu");
        Do("press English");
        Do("press LoadAskYes");
        // Eight seconds in, the prompt still waits. By fifteen seconds the failure text has
        // replaced it.
        host.Do("wait 8");
        Assert.Contains("LoadAskText: Please wait...", host.Do("screen"));
        host.Do("wait 7");
        var screen = host.Do("screen");
        Assert.Contains("LoadAskFailText: No saved game found.", screen);
        Assert.DoesNotContain("LoadAskText", screen);
    }

    // Fading.LoadScene from the world map with a GameManager added (null: none); the seed makes the first roll a trader's.
    string DetourFor(bool? bossArena)
    {
        Start("world");
        if (bossArena != null)
        {
            var go = new GameObject("GameManager");
            // The object stays inactive while the GameManager is added and filled, so Unity runs
            // its Awake only on activation, with BossArena already set.
            go.SetActive(false);
            go.AddComponent<GameManager>().BossArena = bossArena.Value;
            Blank.Fill(go);
            go.SetActive(true);
        }
        int seed = 0;
        // Tries seeds 1, 2, 3 and so on until the first Random.value is below 0.05, then reseeds
        // so the first roll in LoadScene gets that value.
        do Random.InitState(++seed); while (Random.value >= 0.05f);
        Random.InitState(seed);
        Fading.LoadScene("floor_prison");
        host.Do("wait 2.2");
        // loc records the requested floor in every case; sceneName is what loads next.
        Assert.Equal("floor_prison", PlayerPrefs.GetString("loc"));
        return PlayerPrefs.GetString("sceneName");
    }

    [Fact]
    public void LoadSceneDetoursOnlyFromAFloorThatIsNotABossArena()
    {
        // With no GameManager, or on a boss arena, the roll is ignored; only BossArena false sends
        // the load to _shop.
        Assert.Equal("floor_prison", DetourFor(null));
        Assert.Equal("floor_prison", DetourFor(true));
        Assert.Equal("_shop", DetourFor(false));
        host.Do("wait 1");
        Assert.Contains("scene: _shop", host.Do("screen"));
    }
}
