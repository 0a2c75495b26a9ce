/*
 * Plays a randomly chosen clip per game state, one after another, and keeps its parent object
 * alive across scene loads. ChangeState reaches NextSample, which sets the clip, starts MusicPause
 * and records when the clip ends. FixedUpdate fades out 1.2 seconds before that time and starts
 * the next clip after it. Each of the three fade coroutines stops the other two by name. The
 * target volume is the "music" PlayerPrefs key, default 0.75.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
    public enum MUSIC_STATE
    {
        MAIN_MENU,
        DUNGEON,
        DUNGEON_EVENT,
        BOSS,
        CAMP
    }
    public MUSIC_STATE MusicState;

    public List<AudioClip> musicList_MENU;
    public List<AudioClip> musicList_DUNGEON;
    public List<AudioClip> musicList_DUNGEON_EVENT;
    public List<AudioClip> musicList_BOSS;
    public List<AudioClip> musicList_CAMP;

    private AudioSource AS;
    private float musicVolume;
    private bool musicEnd;

    /// <summary>
    /// This is the Time.time at which the current clip ends. A curClip of -1 keeps FixedUpdate
    /// idle.
    /// </summary>
    private float nextClip = 3;
    private int curClip=-1;

    void Awake()
    {
        DontDestroyOnLoad(transform.parent.gameObject);

        AS = GetComponent<AudioSource>();
        musicVolume = PlayerPrefs.GetFloat("music", 0.75f);
        AS.volume = 0;
    }

    public void Init()
    {
        musicVolume = PlayerPrefs.GetFloat("music", 0.75f);
    }

    IEnumerator SmoothVolume()
    {
        AS.volume = 0;
        StopCoroutine("MusicNormalize");
        StopCoroutine("MusicEnd");
        StopCoroutine("MusicPause");
        AS.Stop();
        yield return new WaitForSeconds(1f);
        NextSample();
        AS.Stop();
        StartCoroutine("MusicNormalize");
    }

    IEnumerator MusicPause()
    {
        AS.Stop();
        StopCoroutine("MusicNormalize");
        StopCoroutine("MusicEnd");
        yield return new WaitForSecondsRealtime(0.3f);
        StartCoroutine("MusicNormalize");
    }

    IEnumerator MusicNormalize()
    {
        musicVolume = PlayerPrefs.GetFloat("music", 0.75f);
        StopCoroutine("MusicEnd");
        StopCoroutine("MusicPause");
        if (musicVolume == 0)
            yield break;
        // When the target is above 0.2, the fade-in starts at 0.2 and rises about 0.67 per second.
        // At the default 0.75 it reaches full volume in about 0.8 seconds.
        if (musicVolume > 0.2f)
            AS.volume = 0.2f;
        AS.Play();
        while (AS.volume < musicVolume)
        {
            AS.volume += Time.deltaTime / 1.5f * 1;
            yield return null;
        }
    }

    IEnumerator MusicEnd()
    {
        StopCoroutine("MusicNormalize");
        StopCoroutine("MusicPause");
        while (AS.volume > 0)
        {
            // The fade-out drops 2 per second, so from 0.75 it is silent after about 0.4 seconds,
            // inside the 1.2-second window.
            AS.volume -= Time.deltaTime * 2;
            yield return null;
        }
    }

    void FixedUpdate()
    {
        if (curClip != -1)
        {
            if (Time.time > nextClip)
            {
                NextSample();
                // NextSample has already started MusicPause. This clears it and any running fade
                // before MusicPause is started again.
                StopAllCoroutines();
                StartCoroutine("MusicPause");
            }
            else if (nextClip - Time.time < 1.2f && !musicEnd)
            {
                // The flag lets the fade-out start only once per clip. NextSample clears it.
                musicEnd = true;
                StartCoroutine("MusicEnd");
            }
        }
    }

    public void ChangeState(MUSIC_STATE state)
    {
        // A new state switches clips at once. In the same state with a clip playing, the music
        // fades out and another clip from the same list is chosen one second later.
        if (MusicState != state)
            curClip = -1;
        MusicState = state;
        if (curClip != -1)
        {
            // With curClip at -1, FixedUpdate stays idle during that second, and the next pick may
            // repeat the same clip.
            curClip = -1;
            StartCoroutine("MusicEnd");
            Invoke("NextSample", 1f);
        }
        else
        {
            NextSample();
        }
    }

    public void ChangeVolumeMusic(float value)
    {
        AS.volume = value;
        musicVolume = AS.volume;
        PlayerPrefs.SetFloat("music", value);
    }

    public void Stop()
    {
        AS.Pause();
    }

    public void Continue()
    {
        AS.Play();
    }

    void NextSample()
    {
        switch (MusicState)
        {
            case MUSIC_STATE.MAIN_MENU:
                // Unless "Ultimate" is 1, the menu plays only its first clip.
                if (PlayerPrefs.GetInt("Ultimate") == 1)
                    ChangeSampleFuction(musicList_MENU);
                else
                {
                    List<AudioClip> list = new List<AudioClip>();
                    list.Add(musicList_MENU[0]);
                    ChangeSampleFuction(list);
                }
                break;
            case MUSIC_STATE.DUNGEON:
                ChangeSampleFuction(musicList_DUNGEON);
                break;
            case MUSIC_STATE.DUNGEON_EVENT:
                ChangeSampleFuction(musicList_DUNGEON_EVENT);
                break;
            case MUSIC_STATE.BOSS:
                ChangeSampleFuction(musicList_BOSS);
                break;
            case MUSIC_STATE.CAMP:
                ChangeSampleFuction(musicList_CAMP);
                break;
        }
        StartCoroutine("MusicPause");
        nextClip = Time.time + AS.clip.length;
        musicEnd = false;
    }

    void ChangeSampleFuction(List<AudioClip> list)
    {
        int temp;

        if (list.Count > 0)
        {
            if (list.Count == 1)
                temp = 0;
            else
                do
                {
                    // The loop rerolls until the pick differs from the current clip, so a two-clip
                    // list alternates. One-clip lists skip the loop, which could otherwise never
                    // end.
                    temp = Random.Range(0, list.Count);
                } while (curClip == temp);
            curClip = temp;
        }
        else return;

        // An empty list keeps the previous clip. A null entry moves curClip but keeps the old
        // clip.
        if (list[curClip])
            AS.clip = list[curClip];
    }

}
