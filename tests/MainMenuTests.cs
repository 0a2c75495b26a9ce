using SmartLocalization;
using UnityEngine;
using Xunit;

public class MainMenuTests : Game
{
    [Fact]
    public void StartWritesUltimateFromTheBuildAndStartsTheMenuMusic()
    {
        Start("mainMenu", ("Ultimate", 1), ("lang", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Ultimate"));
        Assert.Equal("ru-RU", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal(MusicController.MUSIC_STATE.MAIN_MENU, Find<MusicController>().MusicState);
        Assert.Contains("scene: mainMenu", host.Do("screen"));
    }
}
