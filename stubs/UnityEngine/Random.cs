// Unity engine stand-in: Random, a seedable xorshift128 generator with a fixed default seed.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static int currentSeed;

        static Random() { InitState(0); }

        public static void InitState(int seed)
        {
            currentSeed = seed;
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        public static int seed { get { return currentSeed; } set { InitState(value); } }

        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // In [0, 1], both ends included.
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFFu; } }

        // Inclusive of both ends.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max exclusive; equal ends give min; reversed ends give (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(NextUInt() % (ulong)((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(NextUInt() % (ulong)((long)minInclusive - maxExclusive)));
        }
    }
}
