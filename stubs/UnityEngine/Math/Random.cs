// Stand-in for the Unity engine's Random (headless, for running the game's scripts off-engine).
using System;

namespace UnityEngine
{
    // One seeded generator for the whole engine; Engine.Reset starts it again from the last seed
    // given to InitState, so runs with the same seed repeat exactly.
    public static class Random
    {
        private static int s_Seed;
        private static System.Random s_Rng = Hook();

        private static System.Random Hook()
        {
            Engine.Resetting += () => InitState(s_Seed);
            return new System.Random(0);
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        public static float value => s_Rng.Next(16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return minInclusive + s_Rng.Next(maxExclusive - minInclusive);
            }
            return minInclusive > maxExclusive ? minInclusive - s_Rng.Next(minInclusive - maxExclusive) : minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                float z = value * 2f - 1f, angle = value * Mathf.PI * 2f;
                float ring = Mathf.Sqrt(1f - z * z), r = (float)Math.Pow(value, 1.0 / 3.0);
                return new Vector3(Mathf.Cos(angle) * ring * r, Mathf.Sin(angle) * ring * r, z * r);
            }
        }
    }
}
