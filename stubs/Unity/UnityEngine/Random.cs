// Stand-in for Unity (UnityEngine core): random numbers; UNITY_RANDOM_SEED (an integer) makes them repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = Create();

        static Random()
        {
            Engine.Reset += () => generator = Create();
        }

        private static System.Random Create()
        {
            string seed = Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED");
            return string.IsNullOrEmpty(seed) ? new System.Random() : new System.Random(int.Parse(seed));
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }
    }
}
