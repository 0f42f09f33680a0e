// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Random, random numbers backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// This is an unseeded System.Random, so unlike Unity's Random there is no seed or
        /// InitState to replay a sequence.
        /// </summary>
        private static readonly System.Random Rng = new System.Random();

        public static float value
        {
            get
            {
                lock (Rng)
                {
                    return (float)(Rng.Next() / (double)(int.MaxValue - 1));
                }
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            lock (Rng)
            {
                return minInclusive < maxExclusive ? Rng.Next(minInclusive, maxExclusive) : minInclusive - Rng.Next(0, minInclusive - maxExclusive);
            }
        }
    }
}
