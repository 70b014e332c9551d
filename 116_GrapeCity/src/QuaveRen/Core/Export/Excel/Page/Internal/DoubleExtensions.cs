/*
 * Compares doubles within a tolerance that includes its limit and defaults to 1e-4, so for example
 * 0.00005 counts as equal to 0.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class DoubleExtensions
    {
        const double DefaultPrecision = 1e-4;

        internal static bool NearlyEquals(this double a, double b) => a.NearlyEqualsWithPrecision(b, DefaultPrecision);

        internal static bool NearlyEqualsWithPrecision(this double a, double b, double c) => Math.Abs(a - b) <= c;
    }
}
