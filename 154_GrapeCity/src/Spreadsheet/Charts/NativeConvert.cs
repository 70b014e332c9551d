using System;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Number conversions in the form native drawing code uses them (BubbleSeries' marker size).
    /// </summary>
    internal static class NativeConvert
    {
        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero as the C runtime's round does
        /// (2.5 gives 3, -2.5 gives -3). NaN (a missing value) gives 0.
        /// </summary>
        internal static int ToIntRound(double value)
        {
            if (double.IsNaN(value))
                return 0;
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }
    }
}
