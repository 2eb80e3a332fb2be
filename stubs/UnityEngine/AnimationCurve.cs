// Unity engine stand-in: AnimationCurve and Keyframe, real Hermite evaluation, clamped outside its keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() { keys = new Keyframe[0]; }

        public int length { get { return keys == null ? 0 : keys.Length; } }

        public float Evaluate(float time)
        {
            int n = length;
            if (n == 0) return 0f;
            if (n == 1 || time <= keys[0].time) return keys[0].value;
            if (time >= keys[n - 1].time) return keys[n - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }
}
