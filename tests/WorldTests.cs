/*
 * Drives the world map scene, seeded with unlock and money prefs. The tests check the shown
 * location text, the fees, the warning before a large fee, the prefs written on entry and the
 * scene loaded. Fees are a share of money: catacombs at 10% of 3000 is 300 and of 6000 is 600, and
 * the tomb at 30% of 1000 is 300.
 */
using UnityEngine;
using Xunit;

// The world map: catacombs (10% fee), the crypt's endless entry, the prison (20%), the tomb (30%) and the later entries.
public class WorldTests : Game
{
    [Fact]
    public void OpenLocationsShowTheirNameDescriptionAndFeeAndAClosedOneIsHidden()
    {
        Start("world", ("catacombs", 1), ("cryptEndless", 12), ("money", 3000));
        var screen = host.Do("screen");
        Assert.Contains("LocationTitle: Catacombs", screen);
        Assert.Contains("LocationDesc: Old burial tunnels full of the restless dead.", screen);
        Assert.Contains("LocationPrice: 300", screen);
        // With catacombs and cryptEndless set, two locations count as open.
        Assert.Contains("LocationsCounter: Locations open: 2 of 9", screen);
        var found = host.Do("find LocationsClass");
        Assert.Contains("Location_cryptEndless", found);
        // No prison pref is set, so its tile is not created.
        Assert.DoesNotContain("Location_prison", found);
        Do("press Location_cryptEndless");
        screen = host.Do("screen");
        Assert.Contains("LocationTitle: Crypt", screen);
        Assert.Contains("LocationPrice: 0", screen);
    }

    [Fact]
    public void AFeeOf500OrMoreAsksFirstThenContinueChargesItAndLoadsTheFloor()
    {
        Start("world", ("catacombs", 1), ("money", 6000), ("Endless", 1));
        Do("press ButtonNext");
        // A 600 fee is at least 500, so the map warns first and leaves money untouched.
        Assert.Contains("WarningText: Entering will cost 600 coins. Continue?", host.Do("screen"));
        Assert.Equal(6000, PlayerPrefs.GetInt("money"));
        Do("press ButtonContinue");
        // Continue charges 6000 − 600 = 5400, stores location 0 and resets Endless from 1 to 0.
        Assert.Equal(5400, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurLocation"));
        Assert.Equal(0, PlayerPrefs.GetInt("Endless"));
        host.Do("wait 3");
        Assert.Contains("scene: floor_catacombs", host.Do("screen"));
    }

    [Fact]
    public void ASmallFeeEntersAtOnce()
    {
        Start("world", ("catacombs", 1), ("prison", 1), ("tomb", 1), ("money", 1000));
        Do("press Location_tomb", "press ButtonNext");
        Assert.False(Find<WorldManager>().WarningGo.activeSelf);
        // 1000 − 300 = 700; under 500 the warning is skipped.
        Assert.Equal(700, PlayerPrefs.GetInt("money"));
        host.Do("wait 3");
        Assert.Contains("scene: floor_tomb", host.Do("screen"));
    }

    [Fact]
    public void AnEndlessEntryIsFreeAndMarksTheRunEndless()
    {
        Start("world", ("catacombs", 1), ("cryptEndless", 12), ("money", 9000));
        Do("press Location_cryptEndless");
        Do("press ButtonNext");
        Assert.Equal(9000, PlayerPrefs.GetInt("money"));
        Assert.Equal(1, PlayerPrefs.GetInt("Endless"));
        // The endless crypt charges nothing, sets Endless to 1 and stores location 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CurLocation"));
        host.Do("wait 3");
        Assert.Contains("scene: floor_crypt", host.Do("screen"));
    }

    [Fact]
    public void BackGoesToTheCharacters()
    {
        Start("world", ("catacombs", 1));
        Do("press ButtonBack");
        host.Do("wait 2.2");
        Assert.Contains("scene: characters", host.Do("screen"));
    }

    [Fact]
    public void TheTutorialButtonShowsUntilItIsCompleteAndStartsIt()
    {
        Start("world", ("catacombs", 1), ("tutorialComplete", 1));
        // With tutorialComplete set, the tutorial button is not shown.
        Assert.DoesNotContain("TutButtonLabel", host.Do("screen"));
        Start("world", ("catacombs", 1));
        Do("press TutButton");
        Assert.Contains("TutorialWarningText: Play the tutorial first?", host.Do("screen"));
        Do("press ButtonStartTutorial");
        host.Do("wait 3");
        Assert.Contains("scene: _tutorial_light", host.Do("screen"));
    }

    [Fact]
    public void TheQuestsTabListsTodaysQuests()
    {
        Start("world", ("catacombs", 1), ("2~catacombs", 5), ("2~catacombs_value", 2), ("1~undead", 3), ("1~undead_value", 3));
        // radiantToday is set after a scene has loaded, and the Host reload below is what makes
        // the map read the new list.
        PlayerPrefs.SetString("radiantToday", "2~catacombs*1~undead");
        host = new Host("world");
        Assert.DoesNotContain("Descent", host.Do("screen"));
        Do("press TabQuests");
        var screen = host.Do("screen");
        // Each quest shows its progress over its target, and a finished one is wrapped in a green
        // color tag.
        Assert.Contains("Quests: Descent: Catacombs (2/5) / <color=green>Extermination: Undead (3/3)</color>", screen);
        Assert.DoesNotContain("LocationTitle", screen);
    }
}
