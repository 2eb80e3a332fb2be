// Unity engine stand-in: ParticleSystem keeps its play state and the main-module values code sets; no particles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        Color startColorValue = Color.white;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public MainModule main { get { return new MainModule(this); } }

        // like Unity's, the module is a handle: setting through a copy changes the system
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
