/*
 * Plays one-shot sounds through the object's AudioSource, with the volume loaded from and saved to
 * the "sound" PlayerPrefs key (default 0.8).
 */
using UnityEngine;

// Contain SFX for actors
public class SFXController : MonoBehaviour 
{
    private AudioSource AS;

    private void Awake()
    {
        AS = GetComponent<AudioSource>();
        AS.volume = PlayerPrefs.GetFloat("sound", 0.8f);
    }

    public void ChangeVolumeSound(float value)
    {
        AS.volume = value;
        PlayerPrefs.SetFloat("sound", value);
    }

    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
            AS.PlayOneShot(clip);
    }

    public void PlaySFX(AudioClip clip, Vector2 position)
    {
        // Увеличененый радиус отрисовки и обработки
        if (clip != null)
        {
            // Positional clips play only within 6 units of this object (squared distance under 36)
            // and are not panned or attenuated.
            if ((((Vector2)transform.position - position).sqrMagnitude < 36))
            {
                AS.PlayOneShot(clip);
            }  
        } 
    }
}
