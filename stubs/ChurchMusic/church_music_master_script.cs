// Stands in for the church-music asset pack's player: each *_OnClick plays its track on the AudioSource.
using UnityEngine;

public class church_music_master_script : MonoBehaviour
{
    public AudioSource source;
    public AudioClip Baroque_Organ_Major, Baroque_Organ_Minor, Baroque_Cello_Major, Baroque_Organ_Dynamic,
        Gregorian_chant, Gregorian_music, Medieval_Organ_Major, Medieval_Organ_Minor;
    float intensity = 4f;

    // Loudness of the dynamic organ: 1 soft .. 4 fortissimo.
    public float Intensity
    {
        get { return intensity; }
        set { intensity = value; if (Source.clip == Baroque_Organ_Dynamic) Source.volume = value / 4f; }
    }

    AudioSource Source { get { return source ? source : (source = GetComponent<AudioSource>()); } }

    void Play(AudioClip clip, float volume = 1f)
    {
        Source.clip = clip;
        Source.volume = volume;
        Source.loop = true;
        Source.Play();
    }

    public void Baroque_Organ_Major_OnClick() { Play(Baroque_Organ_Major); }
    public void Baroque_Organ_Minor_OnClick() { Play(Baroque_Organ_Minor); }
    public void Baroque_Cello_Major_OnClick() { Play(Baroque_Cello_Major); }
    public void Baroque_Organ_Dynamic_OnClick() { Play(Baroque_Organ_Dynamic, intensity / 4f); }
    public void Gregorian_chant_OnClick() { Play(Gregorian_chant); }
    public void Gregorian_music_OnClick() { Play(Gregorian_music); }
    public void Medieval_Organ_Major_OnClick() { Play(Medieval_Organ_Major); }
    public void Medieval_Organ_Minor_OnClick() { Play(Medieval_Organ_Minor); }
    public void Stop_OnClick() { Source.Stop(); }
}
