/*
 * Plays the three boss arenas through the host and checks each boss's intro, phases, attacks and
 * death. Each test starts a boss floor, fixes Unity's random seed so the boss's choices repeat,
 * and waits out the intro before acting. Fight keeps the hero alive while time passes and hands
 * each quarter-second snapshot to a callback that records what it needs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The arenas: the ghost (catacombs), the slime (flooded lair) and the paladin (prison, altar), each 14x14 with the boss at (7, 8).
public class BossTests : Game
{
    static Character Hero => Find<Character>();
    static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    // The fight goes on for a while; the hero is healed each quarter second to see it through.
    void Fight(float seconds, System.Action look)
    {
        // Time advances in steps of 0.25 s, so Fight(32, …) makes 128 waits and 128 looks. Healing
        // comes before each wait, so no step can kill the hero.
        for (float t = 0; t < seconds; t += 0.25f)
        {
            Hero.HP_cur = Hero.HP_max;
            Do("wait 0.25");
            look();
        }
    }

    [Fact]
    public void TheGhostsIntroHoldsTheHeroBelowItThenItFightsWithVolleysBlastsAndOrbs()
    {
        Start("floor_catacombsBoss", ("GhostBoss", 2));
        // The seed is set after the scene is started, so the volley, orb and blast counts below
        // come out the same on every run.
        Random.InitState(6);
        var ghost = Find<BossAI_Ghost>();
        var mob = ghost.GetComponent<Mob>();
        // During the intro the hero is held at (7, 4) with staing 0, and the camera is not under
        // control. After two seconds both are released.
        Assert.Equal((new Vector3(7, 4), 0f, false), (Hero.transform.position, Find<PlayerController>().staing, Find<CameraController>().controled));
        // At GhostBoss level 2 the name reads "lvl 2", and HP_max is the base 240 scaled by 1.09.
        Assert.Equal(("Ghost lvl 2", 240 * 1.09f), (Text("BossName"), mob.HP_max));
        Do("wait 2");
        Assert.Equal((1f, true), (Find<PlayerController>().staing, Find<CameraController>().controled));
        // The camera, kept inside the hall, looks between the hero and the boss.
        var cam = Find<CameraController>().transform.position;
        // (7, 6) is halfway between the hero's start at (7, 4) and the boss at (7, 8).
        Assert.Equal((7, 6), (Mathf.RoundToInt(cam.x), Mathf.RoundToInt(cam.y)));
        mob.SetDamage(mob.HP_max / 2);
        Do("wait 0.1");
        // Half the HP taken leaves the bar at 0.5, compared to two decimal places.
        Assert.Equal(0.5f, ghost.HP_bar.fillAmount, 2);
        int arrows = 0, orbs = 0;
        bool blast = false;
        // Each look keeps the largest arrow and orb counts seen so far. blast stays true once a
        // FireBlast clone has appeared at any snapshot.
        Fight(32, () => (arrows, orbs, blast) = (Mathf.Max(arrows, Object.FindObjectsOfType<ArrowController>().Length), Mathf.Max(orbs, ghost.circleParent.childCount), blast || GameObject.Find("FireBlast(Clone)")));
        Assert.Equal((10, 4, true), (arrows, orbs, blast));
        // In the ghost's arena every spawner stays disabled for the whole fight.
        Assert.All(Object.FindObjectsOfType<Spawner>(), s => Assert.False(s.enabled));
    }

    [Fact]
    public void TheSlimeWoundedTurnsPoisonedCallsItsSpawnersAndSplitsOffMinionsWhenHit()
    {
        Start("floor_waterDungBoss");
        Random.InitState(5);
        var slime = Find<BossAI_Slime>();
        var mob = slime.GetComponent<Mob>();
        Do("wait 2");
        mob.SetDamage(mob.HP_max / 2);
        Fight(20, () => { });
        // At half HP the slime turns to its poisoned phase, tints its sprite green and enables
        // every spawner in the arena.
        Assert.Equal(BossAI_Slime.BOSS_SLIME_PHASES.POISONED, slime.BossPhase);
        Assert.Equal(new Color(0, 0.5f, 0, 0.9f), slime.GetComponentInChildren<SpriteRenderer>().color);
        Assert.All(Object.FindObjectsOfType<Spawner>(), s => Assert.True(s.enabled));
        mob.SetDamage(1);
        // The next hit splits off a minion, found as the one mob worth 1 XP. Single fails if there
        // are none or more than one.
        var minion = Object.FindObjectsOfType<Mob>().Single(m => m.XP_price == 1);
        Assert.Equal((0, 1.5f), (minion.mobPrice, minion.transform.localScale.x));
    }

    [Fact]
    public void AfterABiteTheSlimeWalksOffToAWanderPoint()
    {
        Start("floor_waterDungBoss");
        Random.InitState(5);
        var slime = Find<BossAI_Slime>();
        Do("wait 2");
        // Placing the hero 0.4 below the slime puts them in contact, so the slime bites within 0.1
        // s.
        Hero.transform.position = slime.transform.position + Vector3.down * 0.4f;
        Do("wait 0.1");
        Assert.True(Hero.HP_cur < Hero.HP_max);
        var bitten = slime.transform.position;
        Do("wait 1");
        Assert.True((slime.transform.position - bitten).magnitude > 0.5f);
    }

    [Fact]
    public void ThePaladinThrowsItsHammerAtAHeroAfarAndBlocksUntilItIsBack()
    {
        Start("floor_prisonBoss");
        Random.InitState(1);
        var paladin = Find<BossAI_Paladin>();
        var hammer = paladin.hummer;
        // The hero walks diagonally down-left for 1.2 s and then stops, far enough away that the
        // paladin throws instead of striking.
        Do("wait 2", "axis -1 -1", "wait 1.2", "axis 0 0");
        // Both loops are bounded: up to 4 s for the hammer to appear, then up to 6 s for it to
        // return.
        for (int i = 0; i < 40 && !hammer.gameObject.activeSelf; i++) Do("wait 0.1");
        Assert.True(paladin.anim.GetBool("Block"));
        var hp = Hero.HP_cur;
        for (int i = 0; i < 60 && hammer.gameObject.activeSelf; i++) Do("wait 0.1");
        Assert.False(hammer.gameObject.activeSelf || paladin.anim.GetBool("Block"));
        Assert.True(Hero.HP_cur < hp);
        // A squared distance under 0.5 puts the returned hammer within about 0.71 of the paladin.
        Assert.True((hammer.transform.position - paladin.transform.position).sqrMagnitude < 0.5f);
    }

    [Fact]
    public void ABossDiesOnceRaisingItsLevelAndShowingTheWayOut()
    {
        Start("floor_catacombsBoss");
        Random.InitState(1);
        Do("wait 3");
        // The hero is left at 10 HP so the checks below can show that the boss's death restores it
        // to HP_max.
        Hero.HP_cur = 10;
        Find<BossAI>().GetComponent<Mob>().SetDamage(10000);
        Do("wait 1");
        // One death writes GhostBoss and clearFloors as 1, swaps the boss name for the fall
        // message, and shows an arrow toward the way out.
        Assert.Equal(("THE GIANT HAS FALLEN!", 1, 1), (Text("Message"), PlayerPrefs.GetInt("GhostBoss"), PlayerPrefs.GetInt("clearFloors")));
        Assert.Null(GameObject.Find("BossName"));
        Assert.NotNull(Find<UIArrowToTarget>());
        Assert.Equal(Hero.HP_max, Hero.HP_cur);
        Assert.NotEmpty(Object.FindObjectsOfType<ItemDrop>());
    }
}
