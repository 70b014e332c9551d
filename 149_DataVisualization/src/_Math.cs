/*
 * Geometry helpers. clampAngle folds a degree value into [-180, 180), so 270 becomes -90 and -270
 * becomes 90; C#'s sign-keeping % needs the extra +360 step for negative input.
 */
using System.Drawing;

namespace DataVisualization
{
    class _Math
    {
        public static double clampAngle(double angle)
        {
            double _angle = (angle + 180) % 360 - 180;
            if (_angle < -180)
            {
                _angle += 360;
            }
            return _angle;
        }

        static bool isRectOverlap(RectangleF r1, RectangleF r2)
        {
            return r1 != RectangleF.Empty && r2 != RectangleF.Empty &&
                !(r1.Left > r2.Right ||
                r1.Top > r2.Bottom ||
                r2.Left > r1.Right ||
                r2.Top > r1.Bottom);
        }
    }
}
