/*
 * Runs whole transitions and checks the prefs and scenes they leave behind. Tests move the hero by
 * setting its position, deal damage with SetDamage, and let fades and loads play out with "wait".
 * Some then open a new Host on a later scene without calling Start, which keeps the prefs and the
 * save folder, so the next scene reads what the last one wrote. Random is reseeded just before
 * each step whose outcome rolls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Between floors: the stairs, the boss lair's way in and out, death, leaving, the day's quests and the floor save.
public class ProgressionTests : Game
{
    static Character Hero => Find<Character>();
    /// <summary>
    /// Unlike the inventory helper, First throws when the label is absent or hidden.
    /// </summary>
    static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    // The hero steps on the stairs and uses them; the trip's roll for a side room is kept from sending it there.
    void TakeStairs()
    {
        Hero.transform.position = Find<Stairs>().transform.position;
        // The short wait lets the stairs register the hero before the use button is pressed.
        Do("wait 0.1");
        Random.InitState(3);
        Do("press UseButton");
    }

    [Fact]
    public void TheStairsLeadOneFloorDeeperThroughTheFadeAndTheLoadingScreen()
    {
        // curDeep 2 becomes 3 and realDeep 1, with time stopped at 0 during the fade.
        Start("floor_catacombs", ("curDeep", 2));
        var (hero, seed) = (Hero, PlayerPrefs.GetString("SeedJSON"));
        TakeStairs();
        Assert.Equal((0f, 3, 1), (Time.timeScale, PlayerPrefs.GetInt("curDeep"), PlayerPrefs.GetInt("realDeep")));
        // Polls for up to 2 s in 0.1 s steps until the loading screen is active.
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "_loadingScreen"; i++) Do("wait 0.1");
        Assert.Equal("floor_catacombs", PlayerPrefs.GetString("sceneName"));
        Do("wait 3");
        Assert.Equal(("floor_catacombs", "Catacombs lvl3"), (SceneManager.GetActiveScene().name, Text("Message")));
        // The same Character survives the load, and the floor gets a new seed.
        Assert.Same(hero, Hero);
        Assert.NotEqual(seed, PlayerPrefs.GetString("SeedJSON"));
    }

    [Fact]
    public void TheFifthFloorsStairsOpenTheBossLairWhoseStairsOpenTheNextLocation()
    {
        Start("floor_catacombs", ("curDeep", 5));
        TakeStairs();
        Do("wait 3");
        // curDeep 5 leads to the boss floor rather than a deeper one; catacombsBoss is set and
        // curDeep resets to 1.
        Assert.Equal(("floor_catacombsBoss", 1, 1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("catacombsBoss"), PlayerPrefs.GetInt("curDeep")));
        Assert.Equal(MusicController.MUSIC_STATE.BOSS, Find<MusicController>().MusicState);
        // Damage far above the boss's health kills it, so its stairs can then be used.
        Find<BossAI>().GetComponent<Mob>().SetDamage(10000);
        TakeStairs();
        Do("wait 3");
        // Leaving the lair unlocks prison and catacombsEndless, and the music returns to DUNGEON.
        Assert.Equal(("floor_prison", 1, 1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("prison"), PlayerPrefs.GetInt("catacombsEndless")));
        Assert.Equal(MusicController.MUSIC_STATE.DUNGEON, Find<MusicController>().MusicState);
    }

    [Fact]
    public void DeathCountsUpTheRunsResultsAndLeaveBanksThemAndGoesToTheMenu()
    {
        Start("floor_catacombs", ("money", 100), ("realDeep", 3), ("curDeep", 4), ("clearFloors", 2));
        var gm = Find<GameManager>();
        // Half a second lets the floor start before the run's gems and hero level are set.
        Do("wait 0.5");
        (gm.curGems, Hero.lvl) = (3, 2);
        gm.AddMoney(40);
        Hero.inventory.Add(Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>().equipmentHead[0]);
        Do("wait 1");
        Random.InitState(1);
        // Random is seeded just before the killing blow so the rolls made on death repeat.
        Hero.SetDamage(1000);
        Do("wait 8");
        Assert.Equal(GameManager.ScreenStates.DEATHSCREEN, gm.screenState);
        Assert.Equal("YOU DIED", Text("DeathText"));
        // Skill points come from hero level 2, 40 coins were picked up, the item in the bag is
        // worth 100, and there are 3 gems.
        Assert.Equal(new[] { "+2 skill points for Warrior", "+40 coins", "+100 coins from items", "+3 gems", "Floors cleared: 2 of 4" }, gm.deathResults.Select(t => t.text));
        Do("press ButLeave", "wait 3");
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
        // Leaving banks 100 + 40 + 100 = 240 coins and 2 points for class 0.
        Assert.Equal((240, 2), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("curPoints0")));
        // It also records one raid and depth 4, resets curDeep to 1, and deletes the floor seed.
        Assert.Equal((1, 4, 1, false), (PlayerPrefs.GetInt("maxRaids"), PlayerPrefs.GetInt("maxDeep"), PlayerPrefs.GetInt("curDeep"), PlayerPrefs.HasKey("SeedJSON")));
    }

    [Fact]
    public void AResurrectionInTheBagIsSpentToReviveAndBlastTheMobsAround()
    {
        // ("Phoenix", 2) gives one Phoenix, by the count minus one rule.
        Start("floor_catacombs", ("Phoenix", 2));
        Assert.Equal("Phoenix", Hero.inventory.Single().Name);
        // A mob that is not an archer is placed 0.7 units from the hero, inside the blast.
        var mob = Object.FindObjectsOfType<Mob>().First(m => m.creatureID != "skeletonArcher");
        mob.transform.position = Hero.transform.position + 0.7f * Vector3.right;
        var hero = Hero;
        Random.InitState(1);
        hero.SetDamage(1000);
        // The hero is deactivated at once on death and revived within 2.5 s with full HP, the
        // Phoenix spent.
        Assert.False(hero.gameObject.activeSelf);
        Do("wait 2.5");
        Assert.True(hero.gameObject.activeSelf);
        Assert.Equal((hero.HP_max, 0, GameManager.ScreenStates.GAME), (hero.HP_cur, hero.inventory.Count, Find<GameManager>().screenState));
        // Unity's bool conversion is false for a destroyed object, so this checks that the blast
        // killed the mob.
        Assert.False(mob);
    }

    [Fact]
    public void KillsAndFoundItemsCompleteTheDaysQuestsWhichTheBaseThenShowsReady()
    {
        // Starting on mainMenu only cleans prefs and writes the quest state, with a target of 1
        // and a reward for each quest. The floor is then opened by a new Host on the fixed seed.
        Start("mainMenu", ("maxRaids", 6), ("radiantQuest_DAY", System.DateTime.Now.DayOfYear), ("skeleton", 3), ("Potion", 1),
            ("0~skeleton", 1), ("0~skeleton_reward", 10), ("3~Potion", 1), ("3~Potion_reward", 20));
        // radiantToday lists today's quest keys, each one ended by '*'.
        PlayerPrefs.SetString("radiantToday", "0~skeleton*3~Potion*");
        PlayerPrefs.SetString("SeedJSON", "{\"seed\":42,\"sizeX\":28,\"sizeY\":28}");
        host = new Host("floor_catacombs");
        Do("press TabQuests");
        var skeleton = Object.FindObjectsOfType<Mob>().First(m => m.creatureID == "skeleton");
        skeleton.SetDamage(1000);
        Do("wait 0.2");
        Assert.Equal("Quest \"Hunt\" complete!", Text("Message"));
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+100XP");
        // The hunt line turns green at 1/1 while the search is still at 0/1.
        Assert.Equal("<color=green>Hunt: Skeleton (1/1)</color>\nSearch: Health potion (0/1)", Text("FollowedQuests"));
        // Drop 2 of the skeleton lands one unit right of the hero, who walks onto it for 0.4 s.
        Object.Instantiate(skeleton.drop[2], Hero.transform.position + Vector3.right, Quaternion.identity);
        Do("axis 1 0", "wait 0.4", "axis 0 0", "wait 0.5");
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+200XP");
        // Both quests are done: todayCompleted 2 and consecutive 1.
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("todayCompleted"), PlayerPrefs.GetInt("consecutive")));
        Do("press PauseButton", "press ButtonLeave", "press LeaveYes", "wait 3");
        // A new host opens base on the prefs the floor left behind.
        host = new Host("base");
        Assert.All(Object.FindObjectsOfType<QuestBaseMenuButton>(), q => Assert.True(q.checkmark.activeSelf && q.getRewardButton.activeSelf));
        Assert.Contains("QuestDescription: Search: Health potion (1/1)", host.Do("screen"));
    }

    [Fact]
    public void TheFloorSaveStaysClosedInTheFreeEditionAndBehindItRestoresTheFloor()
    {
        Start("floor_catacombs", ("curDeep", 3));
        var saving = Find<DungeonSaving>();
        Do("press PauseButton");
        Assert.Contains("ButtonExitAndSaveLabel: Save and exit / <size=18><color=GREY>Ultimate edition only", host.Do("screen"));
        // Without Ultimate the label marks the button as unavailable, and the press is refused.
        Assert.Contains("ButtonExitAndSave is greyed out", host.Do("press ButtonExitAndSave"));
        Do("press ButtonContinue");
        // Losing focus pauses the game but writes no floor save.
        Engine.SendToAll("OnApplicationFocus", false);
        Assert.Equal((GameManager.ScreenStates.PAUSE, false), (Find<GameManager>().screenState, saving.HaveSave()));

        var db = Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>();
        Hero.inventory.Add(db.usableItems[0]);
        Find<GameManager>().Inventory.EquipItem(db.equipmentHead[0]);
        (Hero.transform.position, Hero.HP_cur) = (new Vector3(10, 10), 33);
        var mob = Object.FindObjectsOfType<Mob>()[0];
        mob.SetDamage(5);
        var (id, hp, hpMax, at) = (mob.creatureID, mob.HP_cur, mob.HP_max, (Vector2)mob.transform.position);
        // Destroy takes effect at the end of the frame, so the short wait lets the container
        // disappear before saving.
        Object.Destroy(Object.FindObjectsOfType<Container>()[0].gameObject);
        Do("wait 0.02");
        var pos = Hero.transform.position;
        // SaveFloor is called directly, bypassing the greyed button.
        saving.SaveFloor();
        // The game started again: the same floor from its seed, with what the save holds.
        host = new Host("floor_catacombs");
        Assert.Equal((pos, 33f), (Hero.transform.position, Hero.HP_cur));
        Assert.Equal(("Potion", "Cap"), (Hero.inventory.Single().Name, Hero.Head.Name));
        Assert.Equal(4, Object.FindObjectsOfType<Container>().Length);
        // The reload builds new objects, so the mob is matched by nearest position to where the
        // damaged one stood.
        mob = Object.FindObjectsOfType<Mob>().OrderBy(m => ((Vector2)m.transform.position - at).sqrMagnitude).First();
        Assert.Equal((id, hp, hpMax), (mob.creatureID, mob.HP_cur, mob.HP_max));
        Assert.Equal(10, Find<GameManager>().mobsCount);
    }

    [Fact]
    public void TheGamepadsPauseButtonClosesThePauseItOpened()
    {
        Start("floor_catacombs");
        // The same gamepad key toggles between PAUSE with timeScale 0 and GAME with timeScale 1.
        Do("key JoystickButton10");
        Assert.Equal((GameManager.ScreenStates.PAUSE, 0f), (Find<GameManager>().screenState, Time.timeScale));
        Do("key JoystickButton10");
        Assert.Equal((GameManager.ScreenStates.GAME, 1f), (Find<GameManager>().screenState, Time.timeScale));
    }
}
