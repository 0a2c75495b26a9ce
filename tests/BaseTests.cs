/*
 * Drives the guild base scene through the host's press, wait and key commands, then checks the
 * PlayerPrefs and labels each action leaves. Base starts the scene with a level-1 guild hall, a
 * level-1 warrior hall and a year-old gold clock, then adds the test's own prefs. Those come later
 * in the array, and the bld_war test shows that a later value wins. Text reads a label by object
 * name, and Shown tells whether an active object of that name exists. Most tests read both after
 * each Do to see the result on screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BaseTests : Game
{
    // A player with a guild hall and a warrior, and the gold clock a year old (a full store).
    Host Base(params (string, int)[] prefs) =>
        Start("base", new[] { ("bld_base", 1), ("bld_war", 1), ("year", DateTime.Now.Year - 1) }.Concat(prefs).ToArray());

    /// <summary>
    /// First throws when no Text has that name, so a missing label fails the test instead of
    /// reading as empty.
    /// </summary>
    static string Text(string name) => UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden window counts as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void BuildingCardShowsThePriceAndAPurchasePaysAndRaisesTheLevel()
    {
        Base(("money", 1000));
        Do("press Building_arch");
        Assert.Equal("Archery Range", Text("BuildingName"));
        Assert.Equal("600 COINS", Text("BuyPrice"));
        // 1000 coins less the 600 price leaves 400, and bld_arch goes from 0 to 1. After the
        // purchase the card's name carries the new level.
        Do("press ButBuy");
        Assert.Equal((400, 1), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("bld_arch")));
        Assert.Equal("Archery Range (1 lvl)", Text("BuildingName"));
        Assert.Equal("400", Text("Money"));

        Do("press Building_boat");
        // With 400 left the boat's buy button is not interactable: host.Do reports the press as
        // greyed out, and neither money nor bld_boat changes.
        Assert.Contains("ButBuy is greyed out", host.Do("press ButBuy"));
        Assert.Equal((400, 0), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("bld_boat")));
    }

    [Fact]
    public void TheBerserkersHallIsBoughtWithGems()
    {
        Base(("money", 5000), ("gems", 150));
        Do("press Building_bers");
        // The price is in gems here. The purchase takes gems from 150 to 0 and leaves the 5000
        // coins untouched.
        Assert.Equal("150 GEMS", Text("BuyPrice"));
        Do("press ButBuy");
        Assert.Equal((0, 5000, 1), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("bld_bers")));
    }

    [Fact]
    public void CollectedGoldIsPaidByTheCoinsAndOpensTheFirstBuildTip()
    {
        Base(("money", 200));
        // Because the clock is a year back, the store is full and offers +400.
        Assert.Equal("+400", Text("GoldText"));
        Do("press GoldButton");
        // The press alone pays nothing; the coins arrive during the wait. 200 + 400 gives the 600
        // checked next, and the first-collect prefs are set then.
        Assert.Equal(200, PlayerPrefs.GetInt("money"));
        Do("wait 2");
        Assert.Equal((600, 1, 1), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("FirstMoneyTime"), PlayerPrefs.GetInt("FirstBuild")));
        Assert.Equal("600", Text("Money"));
        Assert.StartsWith("You have enough coins", Text("TutorialText"));
        // The tip pauses the game. Two presses step through its texts, and the second press
        // restores timeScale 1 and sets FirstBuild to 1.
        Assert.Equal(0, Time.timeScale);
        Do("press TutorialText");
        Assert.StartsWith("Press Buy", Text("TutorialText"));
        Do("press TutorialText");
        Assert.Equal((1, 1), (Time.timeScale, PlayerPrefs.GetInt("FirstBuild")));
    }

    [Fact]
    public void DailyQuestsAreKeptAndAReadyOnePaysItsGems()
    {
        Base(("maxRaids", 6));
        // Today's quest IDs are joined with '*'. Exactly three pieces means exactly two
        // separators, and each ID keeps a positive pref of its own.
        var ids = PlayerPrefs.GetString("radiantToday").Split('*');
        Assert.Equal(3, ids.Length);
        Assert.All(ids, id => Assert.True(PlayerPrefs.GetInt(id) > 0));
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<QuestBaseMenuButton>().Length);

        // The first quest done (as a raid would leave it): the list opened again shows its reward button.
        Find<BaseManager>().CompleteQuests(false);
        Do("press AcceptQuests");
        Do("press QuestsButton");
        // The reward is read before the press because collecting it deletes the quest's keys, as
        // the checks below show.
        int reward = PlayerPrefs.GetInt(ids[0] + "_reward");
        Do("press GetReward");
        Do("wait 4");
        // Gems end up equal to the reward alone, so nothing else paid gems on the way.
        Assert.Equal(reward, PlayerPrefs.GetInt("gems"));
        Assert.False(PlayerPrefs.HasKey(ids[0]) || PlayerPrefs.HasKey(ids[0] + "_value"));
        Assert.DoesNotContain(ids[0], PlayerPrefs.GetString("radiantToday"));
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<QuestBaseMenuButton>().Length);
    }

    [Fact]
    public void ClassQuestsTakeTheFirstTierWhateverMobSitsAtTheirIndex()
    {
        Base();
        var qm = Find<QuestManager>();
        // Only the first mob entry is left, and it is made elite. Every class-kill quest then has
        // to come from that one entry.
        qm.mobsNames.RemoveRange(1, qm.mobsNames.Count - 1);
        qm.mobsNames[0].mobPriority = Mob.MobPriority.elite;
        for (int n = 0; n < 40; n++)
        {
            // Each generated quest is checked and deleted before the next, over 40 rounds. The
            // failure message names the quest and its condition value.
            var q = qm.GenerateQuest(9);
            if (q.QType == QuestTypes.KILLING_MONSTERS_CLASS) Assert.True(q.conditionValue >= 9, q.questID + " " + q.conditionValue);
            q.DeleteQuest();
        }
    }

    [Fact]
    public void ALocalSaveIsLoadedBackAndTheMainMenuOpens()
    {
        Base(("money", 700));
        Do("press SettingsButton");
        Do("press LocalSave");
        Assert.Equal("Game saved on this device.", Text("base_saved"));
        // These changes come after the local save, so the load must undo them: money returns to
        // 700, and bld_arch, absent when saving, is removed.
        PlayerPrefs.SetInt("money", 5);
        PlayerPrefs.SetInt("bld_arch", 3);
        // A cloud load that finds no save first greys the question's buttons; the local load's question can be answered.
        Do("press CloudLoad");
        Do("wait 3");
        Do("press LoadGameNotFoundOk");
        Do("press LocalLoad");
        Assert.Contains("(guild level: 1)", Text("LoadGameWarningText"));
        // An empty reply means the press went through with nothing greyed or hidden in the way.
        Assert.Equal("", host.Do("press LoadGameWarningYes"));
        Assert.Equal((700, false), (PlayerPrefs.GetInt("money"), PlayerPrefs.HasKey("bld_arch")));
        Assert.Equal("mainMenu", PlayerPrefs.GetString("loc"));
    }

    [Fact]
    public void CloudLoadWithoutASaveSaysSoAndACloudSaveLoadsBackWithoutTheUltimateBonus()
    {
        Base(("money", 700), ("bld_bers", 1), ("gems", 20));
        Do("press SettingsButton");
        Do("press CloudLoad");
        Do("wait 3");
        Assert.Equal("No saved game found.", Text("cloudSave_LoadNotFound"));
        // A first cloud load with no save shows the not-found window, which must be closed before
        // the cloud save.
        Do("press LoadGameNotFoundOk");

        Do("press CloudSave");
        Assert.Equal("Game saved to the cloud.", Text("base_saved"));
        PlayerPrefs.SetInt("money", 5);
        Do("press CloudLoad");
        Do("wait 0.5");
        Assert.StartsWith("Load the save from", Text("LoadGameWarningText"));
        Do("press LoadGameWarningYes");
        Do("wait 0.5");
        // The 5 written after the cloud save is replaced by the saved 700, gems come back as 20,
        // and the load sends the player to the main menu.
        Assert.Equal((700, 20, "mainMenu"), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("gems"), PlayerPrefs.GetString("loc")));
    }

    [Fact]
    public void SettingsTabsLanguageTogglesAndSlidersWriteTheirPrefs()
    {
        Base();
        var bm = Find<BaseManager>();
        Do("press SettingsButton");
        Do("press TabInput");
        // The input tab opens screen 1 and hides screen 0 inside the open settings window.
        Assert.True(bm.SettingsGO.activeSelf && bm.settinsScreens[1].activeSelf && !bm.settinsScreens[0].activeSelf);
        Do("press Sensitivity 40");
        // The vibration toggle lives on the main tab, so on the input tab it is reported hidden
        // and the press does nothing.
        Assert.Contains("Vibration is hidden", host.Do("press Vibration false"));
        Do("press TabMain");
        Do("press Russian");
        // Switching language relabels the open building card at once and stores lang 1.
        Assert.Equal((1, "Зал гильдии (1 ур.)"), (PlayerPrefs.GetInt("lang"), Text("BuildingName")));
        Do("press Vibration false");
        // The slider's 40 is stored as a float under sens, and the toggle writes vibration 0.
        Assert.Equal((0, 40f), (PlayerPrefs.GetInt("vibration"), PlayerPrefs.GetFloat("sens")));

        Do("press LoadAds false");
        Assert.True(bm.loadAdsWarning.activeSelf);
        // Turning ads off first asks for confirmation. Until Yes, loadAds reads 1, whether it is
        // unset or set to 1; Yes writes 0.
        Assert.Equal(1, PlayerPrefs.GetInt("loadAds", 1));
        Do("press LoadAdsYes");
        Assert.Equal(0, PlayerPrefs.GetInt("loadAds"));
    }

    [Fact]
    public void TheChangelogShowsOncePerVersionAndThenTheUltimateUpsellMayOpen()
    {
        Base(("maxRaids", 15), ("invite", 1), ("rate", 1));
        Assert.True(Shown("Changelog") && !Shown("UltimateInvite"));
        Do("press AcceptQuests");
        Do("press Okay");
        // Okay closes the changelog and marks it seen under the key "1.13", and the selection
        // moves to the next-screen button.
        Assert.Equal((false, 1), (Shown("Changelog"), PlayerPrefs.GetInt("1.13")));
        Assert.Equal(Find<BaseManager>().Button_NextScreen, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

        // A new host reloads the base with the prefs kept. The seen changelog stays closed, so the
        // upsell opens instead and CheckUltimate becomes 1.
        host = new Host("base");
        Assert.True(!Shown("Changelog") && Shown("UltimateInvite"));
        Assert.Equal(1, PlayerPrefs.GetInt("CheckUltimate"));
    }

    [Fact]
    public void InvitesPayOnceAndAMaxedClassHallReportsItsAchievement()
    {
        Base(("bld_war", 24), ("money", 20000));
        Do("press SettingsButton");
        Do("press CommunityButton");
        Assert.True(Shown("InviteWindow"));
        Do("press InviteYes");
        int gems = PlayerPrefs.GetInt("gems");
        Do("press CommunityButton");
        Do("press CommunitySite");
        // The first invite answer sets invite to -1. The community site pressed afterwards pays no
        // further gems.
        Assert.Equal((-1, gems), (PlayerPrefs.GetInt("invite"), PlayerPrefs.GetInt("gems")));
        Do("key Cancel");

        Do("press Building_war");
        Do("press ButBuy");
        // Buying takes the warrior hall from 24 to 25, and reaching that level writes the
        // achievement pref.
        Assert.Equal((25, 1), (PlayerPrefs.GetInt("bld_war"), PlayerPrefs.GetInt("achievement_legendary_warrior")));
    }

    [Fact]
    public void TheGamepadsNextGoesToTheHeroesResetWipesToTheMenuAndExitQuits()
    {
        Base(("money", 300));
        // The gamepad's first button acts as Next, and after the scene change the heroes scene is
        // active.
        Do("key Joystick1Button0");
        Do("wait 3");
        Assert.Equal("characters", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Base(("money", 300));
        Do("press SettingsButton");
        Do("press ResetAll");
        Do("press ResetYes");
        Do("wait 3");
        // Reset deletes the prefs, money included, and returns to the main menu.
        Assert.Equal((false, "mainMenu"), (PlayerPrefs.HasKey("money"), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));

        Base();
        Do("key Cancel");
        Do("press ExitYes");
        // ExitYes asks the engine to quit, and the test reads that request back from
        // Engine.QuitRequested.
        Assert.True(Engine.QuitRequested);
    }
}
