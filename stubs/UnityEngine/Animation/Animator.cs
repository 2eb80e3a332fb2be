// Unity engine stand-in: Animator keeps its parameters and the state last played; the state's normalized time
// runs with simulated time (one second per cycle, as no clip is loaded). Nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        float stateStart = Time.time;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { parameters[name] = true; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStart = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, Time.time - stateStart);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) { return state == name || state.EndsWith("." + name); }
    }
}
