/*
 * Measures how far apart two colors are by converting both to Lab and taking the straight-line
 * distance over L, A and B, so identical Lab values give 0.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class Cie76ColorDifference : IColorComparer
    {
        public double Compare(IColor colorA, IColor colorB)
        {
            LabColor a = colorA.To<LabColor>();
            LabColor b = colorB.To<LabColor>();
            return Math.Sqrt(SquaredDifference(a.L, b.L) + SquaredDifference(a.A, b.A) + SquaredDifference(a.B, b.B));
        }

        private static double SquaredDifference(double a, double b) => (a - b) * (a - b);
    }
}
