using System;

namespace Places.Models
{
    /// <summary>
    /// Colour of a crowd level, from green at 1 (quiet) through yellow to red at 5 (crowded).
    /// Each channel is 0..255; levels outside 1..5 are clamped.
    /// </summary>
    public static class ColorMap
    {
        const int MinLevel = 1;
        const int MaxLevel = 5;

        public static int Red(int level)
        {
            return (int)Math.Round(255 * Math.Min(1, 2 * Fraction(level)));
        }

        public static int Green(int level)
        {
            return (int)Math.Round(255 * Math.Min(1, 2 * (1 - Fraction(level))));
        }

        public static int Blue(int level)
        {
            return 0;
        }

        static double Fraction(int level)
        {
            var clamped = Math.Max(MinLevel, Math.Min(MaxLevel, level));
            return (double)(clamped - MinLevel) / (MaxLevel - MinLevel);
        }
    }
}
