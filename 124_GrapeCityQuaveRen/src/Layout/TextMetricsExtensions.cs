using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class TextMetricsExtensions
    {
        /// <summary>
        /// Checks whether text measuring failed.
        /// </summary>
        /// <param name="metrics"><see cref="TextMetrics"/> to check.</param>
        /// <returns><c>True</c> if nothing was fitted and the height is zero, otherwise <c>false</c>.</returns>
        public static bool IsFailed(this TextMetrics metrics)
        {
            // All three conditions are required. A result with Fitted true and zero characters is
            // a successful measurement, not a failure.
            return metrics.Fitted == false && metrics.CharactersFitted == 0 && metrics.Height == 0;
        }
    }
}
