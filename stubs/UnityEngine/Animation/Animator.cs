// Unity engine stand-in: Animator takes its parameters (nothing reads them back); the normalized time of the state
// last played runs with simulated time (one second per cycle, as no clip is loaded). Nothing moves.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        float stateStart = Time.time;

        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            stateStart = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(Time.time - stateStart);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; }
        internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }
    }
}
