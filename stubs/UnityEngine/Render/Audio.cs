// Stands in for UnityEngine.AudioSource: keeps what plays and for how long (real time), no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float vol = 1, started, pausedAt;
        bool playing, paused;
        public AudioClip clip;
        public bool loop, mute;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        float elapsed => paused ? pausedAt : Time.unscaledTime - started;
        public float time => playing ? (loop && clip && clip.length > 0 ? elapsed % clip.length : elapsed) : 0;
        public bool isPlaying => playing && !paused && clip && (loop || elapsed < clip.length);
        public void Play() { playing = clip; paused = false; started = Time.unscaledTime; }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (!paused) pausedAt = elapsed; paused = true; }
        public AudioClip lastOneShot;
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        /// <summary>
        /// volumeScale is ignored and only the clip is recorded.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
