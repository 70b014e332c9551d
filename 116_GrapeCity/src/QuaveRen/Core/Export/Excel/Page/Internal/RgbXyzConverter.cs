/*
 * Converts between 0–255 RGB and XYZ on a 0–100 scale. One direction expands gamma and applies a
 * 3x3 matrix; the other applies the inverse matrix and then compresses gamma.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class RgbXyzConverter
    {
        internal static IXyzColor ReferenceWhite { get; private set; }

        internal const double Epsilon = 0.008856;
        internal const double Kappa = 903.3;

        static RgbXyzConverter() => ReferenceWhite = new XyzColor { X = 95.047, Y = 100, Z = 108.883 };

        internal static double CubeRoot(double a) => Math.Pow(a, 0.3333333333333333);

        internal static void RgbToXyz(IRgbColor rgb, IXyzColor xyz)
        {
            // Each channel is linearized and scaled to 0–100, so white 255,255,255 gives about X
            // 95.05, Y 100 and Z 108.9, close to ReferenceWhite.
            double X = ToLinear(rgb.R / 255.0);
            double Y = ToLinear(rgb.G / 255.0);
            double Z = ToLinear(rgb.B / 255.0);
            xyz.X = X * 0.4124 + Y * 0.3576 + Z * 0.1805;
            xyz.Y = X * 0.2126 + Y * 0.7152 + Z * 0.0722;
            xyz.Z = X * 0.0193 + Y * 0.1192 + Z * 0.9505;
        }

        internal static IRgbColor XyzToRgb(IXyzColor xyz)
        {
            double X = xyz.X / 100.0;
            double Y = xyz.Y / 100.0;
            double Z = xyz.Z / 100.0;
            double r = X * 3.2406 + Y * -1.5372 + Z * -0.4986;
            double g = X * -0.9689 + Y * 1.8758 + Z * 0.0415;
            double b = X * 0.0557 + Y * -0.204 + Z * 1.057;
            r = r > 0.0031308 ? 1.055 * Math.Pow(r, 0.4166666666666667) - 0.055 : 12.92 * r;
            g = g > 0.0031308 ? 1.055 * Math.Pow(g, 0.4166666666666667) - 0.055 : 12.92 * g;
            b = b > 0.0031308 ? 1.055 * Math.Pow(b, 0.4166666666666667) - 0.055 : 12.92 * b;
            // Cuttoff scales each channel to 0–255 and clamps out-of-range values but does not
            // round, so the channels stay fractional.
            return new RgbColor { R = Cuttoff(r), G = Cuttoff(g), B = Cuttoff(b) };
        }

        private static double Cuttoff(double v)
        {
            double d = 255.0 * v;
            if (d < 0) return 0;
            return d > 255 ? 255 : d;
        }

        /// <summary>
        /// Values at or below 0.04045 use the linear segment: 0.04 gives 0.04/12.92*100, about
        /// 0.31.
        /// </summary>
        private static double ToLinear(double a) => (a > 0.04045 ? Math.Pow((a + 0.055) / 1.055, 2.4) : a / 12.92) * 100.0;
    }
}
