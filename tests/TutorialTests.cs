/*
 * Plays through the tutorial room and the side rooms. It walks the hero with held axis input,
 * presses controls, and then checks screen text, timeScale, PlayerPrefs and scene changes. Walk
 * holds an axis for a time and releases it, and GoTo turns a target point into a direction and a
 * duration at 2.5 units a second. Enter stores the crypt as the return location before loading a
 * room, and StairsBack walks to its stairs and checks the trip back. Random.InitState before a
 * load or a stairs use fixes the random choices.
 */
using System;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

// The tutorial (_tutorial_light: hero at (5, 5), mentor and trainer, a table right, a gate left, stairs below) and the side
// rooms (_shop, _treasury1, _ambush), built on the floor's parts.
public class TutorialTests : Game
{
    /// <summary>
    /// The axis is "x y" text; seconds are written with the invariant culture so the decimal point
    /// is a dot, and the axis is zeroed afterwards so the hero stops.
    /// </summary>
    void Walk(string axis, float seconds)
    {
        host.Do("axis " + axis);
        host.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        host.Do("axis 0 0");
    }

    // Presses controls a player can touch: a refused press fails the test.
    void Press(params string[] controls)
    {
        foreach (var c in controls) Assert.DoesNotMatch("hidden|greyed|no control|error|exception", host.Do("press " + c));
    }

    // Walks the hero (2.5 units a second) to within `stop` of a point.
    void GoTo(Vector2 p, float stop = 0)
    {
        Vector2 d = p - (Vector2)Find<PlayerController>().transform.position;
        // Example: hero at (5, 5), target (8, 9), stop 0.5: d has length 5, so the hero walks "0.6
        // 0.8" for (5 − 0.5) / 2.5 = 1.8 s; within stop, it does not move.
        if (d.magnitude > stop) Walk(FormattableString.Invariant($"{d.normalized.x} {d.normalized.y}"), (d.magnitude - stop) / 2.5f);
    }

    [Fact]
    public void TheMentorsDialogueShowsInRussianFollowsTheAnswerAndEnds()
    {
        Start("_tutorial_light", ("lang", 1));
        Assert.Equal(LocationManager_Tutorial.States.helloWorld, Find<LocationManager_Tutorial>().currentState);
        Press("TalkMentor");
        var screen = host.Do("screen");
        Assert.Contains("DialogueText: Добро пожаловать, новобранец.", screen);
        Assert.Contains("Answer1Label: Прощайте.", screen);
        // The first line offers a single answer.
        Assert.DoesNotContain("Answer2Label", screen);
        Press("Answer0");
        screen = host.Do("screen");
        Assert.Contains("DialogueText: Поучитесь у тренера", screen);
        Assert.DoesNotContain("Answer1Label", screen);
        Press("Answer0");
        Assert.DoesNotContain("DialogueText", host.Do("screen"));
    }

    [Fact]
    public void ATipShowsOncePausedPagesOnTapsAndUnlocksTheTrainersLesson()
    {
        Start("_tutorial_light");
        // Before the attack tip is learnt, the trainer's dialogue closes after one answer.
        Press("TalkTrainer", "Answer0");
        Assert.DoesNotContain("DialogueText", host.Do("screen"));
        Press("HintAttack");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("TutorialText: The buttons on the right are the quick and the strong attacks.", host.Do("screen"));
        Press("TutorialText");
        Assert.Equal(1, Time.timeScale);
        // Closing the tip records it under tutorialAttack, so the next HintAttack neither pauses
        // nor shows it again.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialAttack"));
        Press("HintAttack");
        Assert.Equal(1, Time.timeScale);
        Press("TalkTrainer", "Answer0");
        // With the tip learnt, the trainer moves on to the strong attack lesson.
        Assert.Contains("DialogueText: Hold the strong attack button", host.Do("screen"));

        Press("HintMove");
        Assert.Contains("TutorialText: Move with the stick on the left.", host.Do("screen"));
        Press("TutorialText");
        // The move tip has a second page: the first tap keeps time paused and shows the next page.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("TutorialText: Stand on an object and press the button to use it.", host.Do("screen"));
        Press("TutorialText");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheTableShowsAHelpTipUntilClosed()
    {
        Start("_tutorial_light");
        // 0.6 s at 2.5 units a second moves the hero 1.5 units right, onto the table.
        Walk("1 0", 0.6f);
        Press("UseButton");
        var key = Find<UO_TableTutorial>().tutorialID;
        Assert.StartsWith("tip_", key);
        // The expected text is looked up through LanguageManager with the table's own key, so the
        // check follows whatever tip the table holds.
        Assert.Contains("TextBoxText: " + LanguageManager.Instance.GetTextValue(key), host.Do("screen"));
        Assert.Equal(0, Time.timeScale);
        Press("TextBoxClose");
        Assert.DoesNotContain("TextBoxText", host.Do("screen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheGateOpensAndShutsThroughTheGameManager()
    {
        Start("_tutorial_light");
        var gate = Find<Door>();
        Assert.True(gate.Closed.activeSelf && !gate.Opened.activeSelf);
        Press("DoorButton");
        // Out of range, the door button leaves the gate shut; 1.5 units left brings the hero to
        // it.
        Assert.True(gate.Closed.activeSelf);
        Walk("-1 0", 0.6f);
        Press("DoorButton");
        Assert.True(gate.Opened.activeSelf && !gate.Closed.activeSelf);
        Press("DoorButton");
        Assert.True(gate.Closed.activeSelf);
    }

    [Fact]
    public void TheStairsCompleteTheTutorialAndLeadToTheCatacombs()
    {
        Start("_tutorial_light");
        Walk("0 -1", 0.6f);
        UnityEngine.Random.InitState(3);
        Press("UseButton");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialComplete"));
        Assert.Equal("floor_catacombs", PlayerPrefs.GetString("loc"));
        host.Do("wait 3");
        Assert.Contains("scene: floor_catacombs", host.Do("screen"));
    }

    [Fact]
    public void TheShopShowsTheTraderWhoTurnsToTheHeroAndOpensSellMode()
    {
        Start("_shop");
        // Without the bld_trader pref, no Trader is in the shop.
        Assert.False(GameObject.Find("Trader"));
        Start("_shop", ("bld_trader", 1));
        Assert.Equal(MusicController.MUSIC_STATE.CAMP, Find<MusicController>().MusicState);
        var trader = Find<NPC>();
        Assert.False(GameObject.Find("ShopButton"));
        // 0.5 units right brings the hero into range, so ShopButton appears and the trader turns
        // to face left, toward the hero.
        Walk("1 0", 0.2f);
        Assert.True(GameObject.Find("ShopButton"));
        Assert.True(trader.transform.right.x < -0.99f);
        Press("ShopButton");
        Assert.True(Find<InventoryManager>().sell);
        Press("InventoryClose");
        // The gamepad's key opens it at every tap, on frames with or without a physics step.
        for (int i = 0; i < 6; i++)
        {
            Do("key JoystickButton3");
            Assert.True(Find<InventoryManager>().sell);
            // The 0.04 s wait shifts each tap onto a different frame relative to the physics
            // steps.
            Do("press InventoryClose", "wait 0.04");
        }
        // 3.5 units left takes the hero out of range again.
        Walk("-1 0", 1.4f);
        Assert.False(GameObject.Find("ShopButton"));
    }

    // A side room entered from the crypt's floor returns there by its stairs.
    void Enter(string room)
    {
        Start("mainMenu");
        // The pref is set after a menu scene has loaded, so the room's stairs read floor_crypt as
        // the way back.
        PlayerPrefs.SetString("loc", "floor_crypt");
        UnityEngine.Random.InitState(1);
        host = new Host(room);
    }

    void StairsBack()
    {
        GoTo(Find<UO_Stairs>().transform.position);
        UnityEngine.Random.InitState(3);
        Press("UseButton");
        host.Do("wait 3");
        Assert.Contains("scene: floor_crypt", host.Do("screen"));
    }

    [Fact]
    public void TheTreasuryNamesTheFloorAndItsDoorsOpenOnlyOnceUnlocked()
    {
        Enter("_treasury1");
        host.Do("wait 1.1");
        Assert.Contains("Message: Crypt:  / Treasury", host.Do("screen"));
        var lm = Find<LM_TreasuryManager>();
        Assert.True(lm.doorLeft.Closed.activeSelf && !lm.doorLeft.Opened.activeSelf);
        Walk("-1 1", 0.8f);
        // While the left door is locked, its UseButton stays hidden; OpenDoorLeft, pressed back in
        // the middle, unlocks it.
        Assert.Contains("UseButton is hidden", host.Do("press UseButton"));
        Walk("1 -1", 0.8f);
        Press("OpenDoorLeft");
        Walk("-1 1", 0.8f);
        Press("UseButton");
        Assert.True(lm.doorLeft.Opened.activeSelf && !lm.doorLeft.Closed.activeSelf);
        Walk("1 -1", 0.8f);
        StairsBack();
    }

    [Fact]
    public void ALitTorchIsTakenAndLightsTheDarkOne()
    {
        Enter("_treasury1");
        var torches = UnityEngine.Object.FindObjectsOfType<UO_Torch>();
        // The lit torch is the one left of x = 5.
        var (lit, dark) = torches[0].transform.position.x < 5 ? (torches[0], torches[1]) : (torches[1], torches[0]);
        Assert.True(lit.activeTorch.activeSelf && !dark.activeTorch.activeSelf);
        Walk("-1 0", 0.6f);
        Press("UseButton");
        Assert.False(lit.activeTorch.activeSelf);
        // The torch drops beside the hero, who steps off and back to pick it up.
        Walk("1 0", 0.6f);
        // The hero walks back 0.1 s farther than he stepped off, onto the dropped torch.
        Walk("-1 0", 0.7f);
        var hero = Find<Character>();
        Assert.Contains(dark.torchItem, hero.inventory);
        // 3.75 units right reaches the dark torch, where using it puts the carried torch back in
        // place.
        Walk("1 0", 1.5f);
        Press("UseButton");
        Assert.True(dark.activeTorch.activeSelf);
        Assert.DoesNotContain(dark.torchItem, hero.inventory);
    }

    [Fact]
    public void AnAmbushFoughtOffGivesItsMessageAndTheStairsGoBack()
    {
        Enter("_ambush");
        host.Do("wait 1");
        var gm = Find<GameManager>();
        // The ambush starts with three mobs and switches the music to DUNGEON_EVENT.
        Assert.Equal(3, gm.mobsCount);
        Assert.Equal(MusicController.MUSIC_STATE.DUNGEON_EVENT, Find<MusicController>().MusicState);
        // The hero goes up to the nearest skeleton and strikes, until none is left.
        for (int i = 0; i < 60 && gm.mobsGo.Count > 0; i++)
        {
            var hero = Find<PlayerController>().transform.position;
            GoTo(gm.mobsGo.Select(m => m.transform.position).OrderBy(p => (p - hero).sqrMagnitude).First(), 0.5f);
            Press("SpeedAttackButton");
            host.Do("wait 0.4");
        }
        Assert.Empty(gm.mobsGo);
        Assert.Contains("Message: Ambush repelled!", host.Do("screen"));
        // Clearing the room sets thisIsClear, and its stairs then lead back.
        Assert.Equal(1, PlayerPrefs.GetInt("thisIsClear"));
        StairsBack();
    }
}
