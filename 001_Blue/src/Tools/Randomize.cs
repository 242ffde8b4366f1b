/*
 * Wraps one shared, unseeded Random in helpers for booleans, numbers in ranges, colours, XNA
 * vectors, picks from arrays and lists, and lowercase letters. The same helpers also exist as
 * extension methods on a caller-supplied Random, so a seeded instance can give repeatable results.
 * Integer and float ranges follow Random's rule of an inclusive minimum and an exclusive maximum.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Tools
{
    /// <summary>
    /// Randomization class that is more standardized and more extensively prepared.
    /// </summary>
    public static class Randomize
    {
        /// <summary>
        /// Every static helper here draws from this field, and since it is public, code that
        /// reassigns it changes the source for all of them.
        /// </summary>
        public static Random Random = new Random();

        public static bool Bool()
        {
            return Random.Next(2) == 0;
        }

        public static int Int()
        {
            return Random.Next();
        }

        public static int Int(int maxValue)
        {
            return Random.Next(maxValue);
        }

        public static int Int(int minValue, int maxValue)
        {
            return Random.Next(minValue, maxValue);
        }

        public static double Double()
        {
            return Random.NextDouble();
        }

        public static float Float()
        {
            return (float)Double();
        }

        public static float Float(float maxValue)
        {
            return Float() * maxValue;
        }

        public static float Float(float minValue, float maxValue)
        {
            // Scales a [0, 1) sample to the width of the range, then shifts it; Float(2, 6) with a
            // sample of 0.5 gives 0.5 * 4 + 2 = 4.
            return Float(maxValue - minValue) + minValue;
        }

        public static Color Color()
        {
            // The upper bound is exclusive, so 256 lets a channel reach 255.
            return new Color((byte)Int(0, 256), (byte)Int(0, 256), (byte)Int(0, 256));
        }

        public static Color Color(int minValue, int maxValue)
        {
            // Each channel is drawn independently, from minValue up to maxValue - 1.
            return new Color((byte)Int(minValue, maxValue), (byte)Int(minValue, maxValue), (byte)Int(minValue, maxValue));
        }

        public static Color Color(int minValue, int maxValue, int minHighValue)
        {
            var color = Color(minValue, maxValue);
            // Unless all three channels reach minHighValue, one channel picked at random is
            // overwritten with exactly minHighValue; with a threshold of 200 and a result of (120,
            // 230, 90), r = 1 gives (200, 230, 90). The other channels can stay below the
            // threshold, and the chosen channel may drop from a higher value.
            if (!(color.R >= minHighValue && color.G >= minHighValue && color.B >= minHighValue))
            {
                int r = Int(1, 4);
                if (r == 1) color = new Color((byte)minHighValue, color.G, color.B);
                else if (r == 2) color = new Color(color.R, (byte)minHighValue, color.B);
                else if (r == 3) color = new Color(color.R, color.G, (byte)minHighValue);
            }
            return color;
        }

        public static Vector2 Vector2(float minValue, float maxValue)
        {
            return new Vector2(Float(minValue, maxValue), Float(minValue, maxValue));
        }

        public static Vector2 Vector2(float minX, float maxX, float minY, float maxY)
        {
            return new Vector2(Float(minX, maxX), Float(minY, maxY));
        }

        public static Vector3 Vector3(float minValue, float maxValue)
        {
            return new Vector3(Vector2(minValue, maxValue), Float(minValue, maxValue));
        }

        public static Vector3 Vector3D2(float minValue, float maxValue)
        {
            return new Vector3(Float(minValue, maxValue), 0, Float(minValue, maxValue));
        }

        public static Vector2 Vector2Direction()
        {
            // Each component is uniform in [-1, 1) before normalising, so the result has length
            // one, but directions toward the corners of the square come up more often than others.
            var vector2 = new Vector2(((float)Random.NextDouble() * 2) - 1, ((float)Random.NextDouble() * 2) - 1);
            vector2.Normalize();
            return vector2;
        }

        public static T FromArray<T>(T[] Array)
        {
            // With an empty array, Random.Next(0) returns 0, so the indexing throws instead of
            // returning a default.
            return Array[Int(Array.Length)];
        }

        public static T FromList<T>(List<T> List)
        {
            return List[Int(List.Count)];
        }

        public static char Letter()
        {
            // Adds 0 to 25 to code 97, which gives a lowercase letter from a to z.
            return (char)(97 + Int(26));
        }

        public static float NextFloat(this Random rnd)
        {
            return (float)rnd.NextDouble();
        }

        public static float NextFloat(this Random rnd, float maxValue)
        {
            return (float)(rnd.NextDouble() * maxValue);
        }

        public static float NextFloat(this Random rnd, float minValue, float maxValue)
        {
            return (float)(minValue + (rnd.NextDouble() * (maxValue - minValue)));
        }

        public static T FromArray<T>(this Random rnd, T[] Array)
        {
            return Array[rnd.Next(Array.Length)];
        }

        public static T FromList<T>(this Random rnd, List<T> List)
        {
            return List[rnd.Next(List.Count)];
        }

        public static char Letter(this Random rnd)
        {
            return (char)(97 + rnd.Next(26));
        }
    }
}
