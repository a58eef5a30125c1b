// Stand-in for UnityEngine.Random: one seeded generator behind Range, InitState and insideUnitSphere.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // Between min and max, both included.
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        // From min (included) to max (excluded); min when they are equal; when max < min, from max
        // (excluded) to min (included).
        public static int Range(int min, int max)
        {
            if (max == min) return min;
            if (max > min) return min + rng.Next(max - min);
            return min - rng.Next(min - max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    float x = Range(-1f, 1f), y = Range(-1f, 1f), z = Range(-1f, 1f);
                    if (x * x + y * y + z * z <= 1f) return new Vector3(x, y, z);
                }
            }
        }
    }
}
