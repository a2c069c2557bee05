// Stand-in for UnityEngine.Random: a shared pseudo-random generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// This never returns 1, while Unity's value can return 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
