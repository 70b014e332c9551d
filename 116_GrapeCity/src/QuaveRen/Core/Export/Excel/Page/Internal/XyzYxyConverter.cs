/*
 * Converts between RGB and Yxy by way of XYZ, keeping the luminance in Y1 and the two chromaticity
 * ratios in X and Y2.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal static class XyzYxyConverter
    {
        internal static void RgbToYxy(IRgbColor rgb, IYxyColor yxy)
        {
            XyzColor xyz = new XyzColor();
            xyz.Initialize(rgb);
            yxy.Y1 = xyz.Y;
            double xyzSum = xyz.X + xyz.Y + xyz.Z;
            // Black gives an XYZ sum near 0, so both ratios are set to 0 instead of dividing.
            yxy.X = xyzSum.NearlyEquals(0) ? 0 : xyz.X / xyzSum;
            double xyzSumy = xyz.X + xyz.Y + xyz.Z;
            yxy.Y2 = xyzSumy.NearlyEquals(0) ? 0 : xyz.Y / (xyz.X + xyz.Y + xyz.Z);
        }

        internal static IRgbColor YxyToRgb(IYxyColor yxy)
        {
            // A near-zero Y2 gives a ratio of 0, so X and Z come out as 0.
            double ratio = yxy.Y2.NearlyEquals(0) ? 0 : yxy.Y1 / yxy.Y2;
            XyzColor xyz = new XyzColor { X = yxy.X * ratio, Y = yxy.Y1, Z = (1 - yxy.X - yxy.Y2) * ratio };
            return xyz.ToRgb();
        }
    }
}
