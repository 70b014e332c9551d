/*
 * Computes a weighted Lab color difference in which the lightness, chroma and hue differences are
 * each divided by a scale taken from the first color, so swapping the arguments can change the
 * result. The lightness and chroma scales are also multiplied by factors fixed at construction, 2
 * and 1 by default.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class Cie94ColorDifference : IColorComparer
    {
        public const double DefaultLightness = 2;
        public const double DefaultChroma = 1;
        readonly double lightnessFactor;
        readonly double chromaFactor;

        public Cie94ColorDifference() { lightnessFactor = DefaultLightness; chromaFactor = DefaultChroma; }

        public Cie94ColorDifference(double lightness, double chroma) { lightnessFactor = lightness; chromaFactor = chroma; }

        public double Compare(IColor colorA, IColor colorB)
        {
            var lab1 = colorA.To<LabColor>();
            var lab2 = colorB.To<LabColor>();
            var deltaL = lab1.L - lab2.L;
            // The hue angle comes from the first color only. Atan2 gives -180..180 degrees, so a
            // negative angle is moved into 0..360: for example, A=0 and B=-1 gives -90, which
            // becomes 270.
            var H = Math.Atan2(lab1.B, lab1.A) * 180 / Math.PI;
            if (H < 0) H += 360;
            var C1 = Math.Sqrt(lab1.A * lab1.A + lab1.B * lab1.B);
            var C2 = Math.Sqrt(lab2.A * lab2.A + lab2.B * lab2.B);
            var deltaC = C1 - C2;
            var deltaH = Math.Sqrt((lab1.A - lab2.A) * (lab1.A - lab2.A) +
                                   (lab1.B - lab2.B) * (lab1.B - lab2.B) -
                                   deltaC * deltaC);
            var c = C1 * C1 * (C1 * C1);
            var F = (0.36 + Math.Abs(0.4 * Math.Cos((H + 35) * Math.PI / 180)));
            // Hues from 164 to 345 inclusive use the second weighting curve, so the 270 from the
            // example above falls here.
            if ((164 <= H) && (H <= 345))
                F = 0.56 + Math.Abs(0.2 * Math.Cos((H + 168) * Math.PI / 180));
            var R_T = Math.Sqrt(c / (c + 1900));
            // Lightness below 16 uses the fixed scale 0.511 instead of the rational curve.
            var L_L = lab1.L < 16 ? 0.511 : (0.040975 * lab1.L) / (1 + 0.01765 * lab1.L);
            var S_C = (0.0638 * C1) / (1 + 0.0131 * C1) + 0.638;
            var S_H = S_C * (R_T * F + 1 - R_T);
            return Math.Sqrt(SquaredRatio(deltaL, lightnessFactor * L_L) +
                             SquaredRatio(deltaC, chromaFactor * S_C) + SquaredRatio(deltaH, S_H));
        }
        private static double SquaredRatio(double d, double csm) { var r = d / csm; return r * r; }
    }
}
