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
        float startedAt;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;

        float Elapsed { get { return Time.unscaledTime - startedAt; } }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || Elapsed >= clip.length)) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.unscaledTime;
        }
        public void Stop() { playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
