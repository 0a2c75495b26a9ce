/*
 * Checks MusicController's state-driven playlists and fades, the persistence of the volume
 * sliders, SFXController's distance cut-off and a church zone's trigger scripts. Each test reads
 * the AudioSource fields after timed host waits. The volume ranges leave room for fade steps
 * between frames.
 */
using UnityEngine;
using Xunit;
using MS = MusicController.MUSIC_STATE;

public class SoundTests : Game
{
    [Fact]
    public void MusicStatesPickTheirTracksFadeInAndOutAndGoOnAtTheTracksEnd()
    {
        Start("mainMenu");
        var mc = Find<MusicController>();
        var a = mc.GetComponent<AudioSource>();
        host.Do("wait 2");
        // After 2 s in the menu, the first menu track plays, faded up to about 0.76.
        Assert.Same(mc.musicList_MENU[0], a.clip);
        Assert.InRange(a.volume, 0.75f, 0.77f);
        // A new state swaps the clip at once to that state's first track, and the volume then
        // climbs from low, reaching 0.2–0.3 at 0.4 s.
        mc.ChangeState(MS.BOSS);
        Assert.Same(mc.musicList_BOSS[0], a.clip);
        host.Do("wait 0.4");
        Assert.InRange(a.volume, 0.2f, 0.3f);
        // The same state again fades the track out and stays silent until the next one starts a second later.
        mc.ChangeState(MS.BOSS);
        host.Do("wait 0.8");
        Assert.Equal(0, a.volume);
        host.Do("wait 1");
        Assert.True(a.isPlaying && a.volume > 0.2f);
        // 1.2 s before the 60 s clip ends it fades out, once; then the next track fades in.
        host.Do("wait 57.4");
        // Still near full volume, so the end-of-track fade has not begun yet.
        Assert.True(a.volume > 0.7f);
        host.Do("wait 1.2");
        // Within 1.2 s the end fade reaches exactly 0.
        Assert.Equal(0, a.volume);
        host.Do("wait 1.5");
        Assert.True(a.isPlaying && a.volume > 0.2f);
    }

    [Fact]
    public void VolumeSlidersKeepMusicAndSoundForTheNextLaunch()
    {
        Start("mainMenu");
        Do("press MusicVolume 0.3");
        Do("press SoundVolume 0.4");
        // The host's pref command reports the stored value, which shows the slider wrote it at
        // once.
        Assert.Contains("music = 0.3", host.Do("pref music"));
        host = new Host("mainMenu");
        host.Do("wait 2");
        // On a fresh load, music fades up to about the saved 0.3, while SFX is set to exactly 0.4
        // with no fade.
        Assert.InRange(Find<MusicController>().GetComponent<AudioSource>().volume, 0.3f, 0.32f);
        Assert.Equal(0.4f, Find<SFXController>().GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void SfxPlaysOnlyWithinSixUnitsOfTheCamera()
    {
        Start("mainMenu");
        var sfx = Find<SFXController>();
        AudioClip near = Blank.Clip("near"), far = Blank.Clip("far");
        sfx.PlaySFX(near, new Vector2(5, 3));
        sfx.PlaySFX(far, new Vector2(6, 0));
        // lastOneShot must still be the near clip, so the call at (6, 0) played nothing.
        Assert.Same(near, sfx.GetComponent<AudioSource>().lastOneShot);
    }

    [Fact]
    public void AChurchZonePlaysTheTrackItNames()
    {
        Start("mainMenu");
        // The church, its two zones and the player are built by hand, and each zone script is
        // wired to the church through church_script.
        var church = new GameObject("Church", typeof(AudioSource), typeof(church_music_master_script)).GetComponent<church_music_master_script>();
        church.Baroque_Organ_Dynamic = Blank.Clip("organ");
        var soft = new GameObject("ZoneSoft", typeof(collider_dynamic_organ_soft));
        soft.GetComponent<collider_dynamic_organ_soft>().church_script = church;
        var stop = new GameObject("ZoneStop", typeof(collider_stop_church_music));
        stop.GetComponent<collider_stop_church_music>().church_script = church;
        var player = new GameObject("Player", typeof(Collider)).GetComponent<Collider>();
        // 3D triggers don't fire on the stand-in: the player walking in is this message.
        soft.SendMessage("OnTriggerEnter", player);
        var a = church.GetComponent<AudioSource>();
        Assert.Same(church.Baroque_Organ_Dynamic, a.clip);
        Assert.True(a.isPlaying);
        // The soft zone plays the organ clip at volume 0.25.
        Assert.Equal(0.25f, a.volume);
        stop.SendMessage("OnTriggerEnter", player);
        Assert.False(a.isPlaying);
    }
}
