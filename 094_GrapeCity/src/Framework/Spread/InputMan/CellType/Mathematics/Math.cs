namespace GrapeCity.Framework.Spread.InputMan.CellType.Mathematics
{
    /// <summary>Arithmetic helpers of the controls.</summary>
    internal static class Math
    {
        /// <summary>A change given relative to the whole (0.2 for 20 % more, -0.1 for 10 % less) as a factor (1.2, 0.9).</summary>
        public static double PercentageRelativeToAbsolute(double percentage)
        {
            return 1.0 + percentage;
        }

        /// <summary>Rounds to the given number of decimals, halves away from zero.</summary>
        public static decimal Round(decimal value, int decimals)
        {
            return System.Math.Round(value, decimals, System.MidpointRounding.AwayFromZero);
        }
    }
}
