/*
 * Extension methods that convert angles between degrees and radians by a fixed factor, so
 * 180.0.ToRadians() gives π.
 */
namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal static class MathUtils
    {
        static double toRad = System.Math.PI / 180.0;
        static double toDeg = 180.0 / System.Math.PI;
        public static double ToRadians(this double angle)
        {
            return angle * toRad;
        }
        public static double ToDegrees(this double angle)
        {
            return angle * toDeg;
        }
    }
}
