/*
 * Holds shared zoom and scroll constants and rounds zoom values.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal static class ZoomMath
    {
        public const double MinZoomDelta = 0.001;
        public const int ScrollStep = 15;

        internal static double GetRoundZoom(double zoomValue, int accuracy)
        {
            // Midpoints round away from zero: 1.125 at accuracy 2 gives 1.13.
            return Math.Round(zoomValue, accuracy, MidpointRounding.AwayFromZero);
        }
    }
}
