/*
 * Shared helpers for random floats and unit direction vectors, all drawing from one Random
 * instance.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using System;

    public static class RandomMath
    {
        private static Random random = new Random();

        public static Random Random
        {
            get
            {
                return random;
            }
        }

        /// <summary>
        /// Uniform in [minimum, maximum), since NextDouble stays below 1; reversed bounds give a
        /// value in (maximum, minimum].
        /// </summary>
        public static float RandomBetween(float minimum, float maximum)
        {
            return (minimum + (((float) random.NextDouble()) * (maximum - minimum)));
        }

        public static Vector2 RandomDirection()
        {
            float f = RandomBetween(0f, MathHelper.TwoPi);
            return new Vector2((float) Math.Cos(f), (float) Math.Sin(f));
        }

        public static Vector2 RandomDirection(float minimumAngle, float maximumAngle)
        {
            float x = RandomBetween(MathHelper.ToRadians(minimumAngle), MathHelper.ToRadians(maximumAngle));
            // Subtracting a quarter turn makes 0 degrees point along negative Y. For example, 90
            // degrees becomes angle 0, giving direction (1, 0).
            x -= MathHelper.PiOver2;
            return new Vector2((float) Math.Cos(x), (float) Math.Sin(x));
        }
    }
}
