// Stand-in for Unity's UnityEngine.Random, written for this project: one shared System.Random stream.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        // A random float in [0, 1], both ends included.
        public static float value => _random.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // A random float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // A random int in [minInclusive, maxExclusive); minInclusive when the two are equal. When max is
        // below min the result lies in (maxExclusive, minInclusive], as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return minInclusive + (int)_random.NextInt64((long)maxExclusive - minInclusive);
            if (minInclusive > maxExclusive)
                return minInclusive - (int)_random.NextInt64((long)minInclusive - maxExclusive);
            return minInclusive;
        }
    }
}
