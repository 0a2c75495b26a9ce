/*
 * Drives the pause menu, the settings tabs, the stick layout editor, the language buttons and a
 * help box through the host's press commands. It then checks scene objects, Time.timeScale and
 * PlayerPrefs. Floor loads the tutorial room with optional prefs and returns its GameManager,
 * which most tests read state from. Press sends controls in order and fails on a refusal reply.
 * One test replaces host with a fresh Host to check that saved prefs are read back on the next
 * load.
 */
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Pause, settings, language and help: in a floor (the tutorial's room) and in a menu scene.
public class SettingsTests : Game
{
    /// <summary>
    /// The (key, value) pairs go to Start with the scene name, and the GameManager is looked up
    /// only after Start returns, so it belongs to the freshly loaded room.
    /// </summary>
    GameManager Floor(params (string, int)[] prefs)
    {
        Start("_tutorial_light", prefs);
        return Find<GameManager>();
    }

    // Presses controls a player can touch, with their values: a refused press fails the test.
    void Press(params string[] controls)
    {
        // Each reply is matched against a pattern of refusal words, and an empty or any other
        // reply passes; the first failure stops the loop, so later controls in the list are never
        // pressed.
        foreach (var c in controls) Assert.DoesNotMatch("hidden|greyed|no control|error|exception", host.Do("press " + c));
    }

    [Fact]
    public void PauseOpensTheSettingsTabsAndContinueResumes()
    {
        var gm = Floor();
        Press("PauseButton");
        // Pausing must freeze time (timeScale 0) and show the pause panel alone; the settings
        // panel stays closed until ButtonSettings.
        Assert.True(Time.timeScale == 0 && gm.PauseGO.activeSelf && !gm.SettingsGO.activeSelf);
        Press("ButtonSettings", "Tab_camera");
        // The camera tab is expected at index 2 of both settinsScreens and settinsButtons, and tab
        // 0 must have been switched off.
        Assert.True(gm.SettingsGO.activeSelf && gm.settinsScreens[2].activeSelf && !gm.settinsScreens[0].activeSelf);
        Assert.True(gm.settinsButtons[2].GetBool("Selected") && !gm.settinsButtons[0].GetBool("Selected"));
        // Unlike Press, this demands an exactly empty reply from SettingsBack.
        Assert.Equal("", host.Do("press SettingsBack"));
        Press("ButtonContinue");
        // Continue must restore timeScale 1, hide the pause panel and put screenState back to
        // GAME.
        Assert.True(Time.timeScale == 1 && !gm.PauseGO.activeSelf && gm.screenState == GameManager.ScreenStates.GAME);
    }

    [Fact]
    public void EachSettingWritesItsPrefTakesEffectAndTheNextFloorLoadsIt()
    {
        var gm = Floor();
        // The sensitivity slider sits on the stick's screen, the gamepad's toggles on its own, the arrows' size on the
        // arrows' one; the other settings on the main, input and camera tabs.
        Press("PauseButton", "ButtonSettings", "Sensitivity 40", "InputGamepad", "HideUI true");
        // With HideUI on, inputGO[2] and inputGO[3] are both off and the minimize toggle is not
        // interactable, so MinimizeUI can only be pressed after HideUI false.
        Assert.True(!gm.inputGO[2].activeSelf && !gm.inputGO[3].activeSelf && !gm.toggleMinUI.interactable);
        Press("HideUI false", "MinimizeUI true");
        // Shown but minimized: only inputGO[3] is on, and inputGO[2] stays off.
        Assert.True(!gm.inputGO[2].activeSelf && gm.inputGO[3].activeSelf);
        Press("InputArrows", "ArrowsSize 1.3", "Popups false", "Tab_input", "MobsCounter true", "DirectionArrow false",
            "Tab_camera", "CameraSmooth 0.15", "CameraShake false", "FPSLimit false");
        // After InputArrows, inputGO[1] is on and inputGO[0] is off.
        Assert.True(gm.inputGO[1].activeSelf && !gm.inputGO[0].activeSelf);
        Assert.Equal(40, gm.GetComponent<PlayerInputManager>().joystick.MovementRange);
        Assert.Equal(1.3f, Find<MovementArrows>().transform.localScale.x, 3);
        var cc = Find<CameraController>();
        // With FPSLimit false the frame rate target is expected to be 60, matching the targetFPS
        // pref below.
        Assert.True(cc.smooth == 0.15f && !cc.shake && !Find<PopupTextManager>().showPopup && Application.targetFrameRate == 60);
        // Each pair is an int pref key and its expected value; toggles are stored as 0 or 1, and
        // input 1 goes with the arrows input type checked after the reload.
        foreach (var (k, v) in new[] { ("input", 1), ("camShake", 0), ("popup", 0), ("targetFPS", 60), ("uiMobsC", 1), ("dirArrow", 0), ("uiHide", 0), ("uiMin", 1) })
            Assert.Equal(v, PlayerPrefs.GetInt(k));
        Assert.Equal((40f, 1.3f, 0.15f), (PlayerPrefs.GetFloat("sens"), PlayerPrefs.GetFloat("arrows"), PlayerPrefs.GetFloat("CamSmooth")));

        // The room is reloaded without passing prefs, so the values checked below can only come
        // from what the presses saved.
        host = new Host("_tutorial_light");
        gm = Find<GameManager>();
        Assert.True(gm.inputType == GameManager.InputTypes.ARROWS && gm.toggleMinUI.isOn && !gm.toggleCamShake.isOn);
        Assert.Equal(40, gm.GetComponent<PlayerInputManager>().joystick.MovementRange);
        Assert.Equal(0.15f, Find<CameraController>().smooth);
    }

    [Fact]
    public void StickSettingsMoveTheStickAndSkillButtonsAndResetPutsThemBack()
    {
        var gm = Floor();
        Press("PauseButton", "ButtonSettings", "StickLayout");
        // StickLayout leaves the pause screen for INPUT_SETTINGS and shows the stickSetComplete
        // panel.
        Assert.True(gm.screenState == GameManager.ScreenStates.INPUT_SETTINGS && gm.stickSetComplete.activeSelf && !gm.PauseGO.activeSelf);
        var stick = Find<SensitiveJoystick>();
        var home = stick.transform.position;
        var move = gm.skillsButtons[0].GetComponent<UI_move>();
        // One drag event at screen point (300, 200) goes to both the stick and the first skill
        // button's UI_move, and each must land exactly on that point.
        var drag = new PointerEventData(EventSystem.current) { position = new Vector2(300, 200) };
        stick.OnDrag(drag);
        move.OnDrag(drag);
        Assert.Equal(new Vector3(300, 200), stick.transform.position);
        Assert.Equal(new Vector3(300, 200), move.transform.position);
        // UI_move saves its x position under its object's name plus "_x".
        Assert.Equal(300, PlayerPrefs.GetFloat(move.name + "_x"));
        Press("SkillsSize 1.4");
        // Fits scale = slider value + 0.5: 1.4 gives 1.9, and the reset value 1 gives the 1.5
        // checked after StickReset, while the label shows the raw value.
        Assert.Equal((1.9f, "1.4"), (gm.skillsButtons[0].transform.localScale.x, gm.skillsButtonsSizeText.text));
        Press("StickReset");
        // home was read before the drag, so the reset must restore the scene's starting spot.
        Assert.Equal(home, stick.transform.position);
        Assert.Equal((Vector3)move.defaultPosition, move.transform.position);
        Assert.Equal((1.5f, 1f), (gm.skillsButtons[0].transform.localScale.x, PlayerPrefs.GetFloat("butSkillScale")));
        Press("StickDone");
        // StickDone returns to PAUSE and clears both edit flags.
        Assert.True(gm.screenState == GameManager.ScreenStates.PAUSE && !move.moveUI && !stick.settingsMod);
    }

    [Fact]
    public void ChangeLangSwitchesEveryLocalizedTextBothWays()
    {
        var gm = Floor();
        Press("PauseButton", "ButtonSettings", "Russian");
        var screen = host.Do("screen");
        // Screen lines read "Name: text"; a pause label and a settings tab label are both checked,
        // so texts on more than one panel must switch.
        Assert.Contains("ButtonLeaveLabel: Уйти", screen);
        Assert.Contains("settings_camera: Камера", screen);
        // Russian is stored as lang 1, and its button is tinted white as the selected one.
        Assert.Equal((1, Color.white), (PlayerPrefs.GetInt("lang"), gm.ButRUSSIAN.color));
        Press("English");
        screen = host.Do("screen");
        Assert.Contains("ButtonLeaveLabel: Leave", screen);
        Assert.Contains("settings_camera: Camera", screen);
    }

    [Fact]
    public void HelpInAMenuSceneShowsItsTextPausedUntilClosed()
    {
        Start("characters");
        // Lets the menu scene settle before the first screen read.
        host.Do("wait 0.1");
        Assert.DoesNotContain("HelpBoxText", host.Do("screen"));
        Do("press ButtonHelp");
        Assert.Contains("HelpBoxText: Pick a skill to see what it does.", host.Do("screen"));
        // An open help box must hold time at 0 until HelpClose.
        Assert.Equal(0, Time.timeScale);
        Do("press HelpClose");
        Assert.DoesNotContain("HelpBoxText", host.Do("screen"));
        Assert.Equal(1, Time.timeScale);
    }
}
