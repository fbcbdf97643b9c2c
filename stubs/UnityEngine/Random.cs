// Stand-in for the engine's Random: one shared generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rnd = new System.Random();

        public static float value => (float)rnd.NextDouble();
        // Floats include the maximum; ints exclude it.
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? rnd.Next(min, max) : min > max ? rnd.Next(max + 1, min + 1) : min;
        public static Vector3 onUnitSphere
        {
            get { float z = Range(-1f, 1f), t = value * 2f * MathF.PI, r = MathF.Sqrt(1f - z * z); return new Vector3(r * MathF.Cos(t), r * MathF.Sin(t), z); }
        }
    }
}
