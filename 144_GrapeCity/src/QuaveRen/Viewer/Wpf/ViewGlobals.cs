using System;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    static class ViewGlobals
    {
        /// <summary>
        /// Smallest change of a zoom value that is treated as an actual change.
        /// </summary>
        public const double MinZoomDelta = 0.001;
        /// <summary>
        /// Scroll step size.
        /// </summary>
        public const int ScrollStep = 15;

        /// <summary>
        /// Rounds halves away from zero. For example, 1.2345 at accuracy 3 gives 1.235 rather than
        /// the banker's result of 1.234.
        /// </summary>
        internal static double GetRoundZoom(double zoomValue, int accuracy) {
            return Math.Round(zoomValue, accuracy, MidpointRounding.AwayFromZero);
        }
    }
}
