// Unity engine stand-in: AudioSource, AudioClip and AudioListener keep their settings and play state; nothing is
// heard. A clip that is not looping stops playing once its length has passed (audio runs on unscaled time).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Unity reads the length from the sound file; a placeholder lasts one second unless set
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt, pausedAt = -1f;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        float Elapsed { get { return pausedAt >= 0f ? pausedAt : Time.unscaledTime - startedAt; } }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Elapsed >= clip.length)) playing = false;
                return playing && pausedAt < 0f;
            }
        }
        public float time
        {
            get { return playing && clip != null ? (loop ? Elapsed % clip.length : System.Math.Min(Elapsed, clip.length)) : 0f; }
            set { startedAt = Time.unscaledTime - value; if (pausedAt >= 0f) pausedAt = value; }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.unscaledTime;
            pausedAt = -1f;
        }
        public void Stop() { playing = false; pausedAt = -1f; }
        public void Pause() { if (isPlaying) pausedAt = Time.unscaledTime - startedAt; }
        public void UnPause() { if (pausedAt >= 0f) { startedAt = Time.unscaledTime - pausedAt; pausedAt = -1f; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
