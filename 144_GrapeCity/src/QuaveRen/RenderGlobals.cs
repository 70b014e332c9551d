/*
 * Fixes rendering at 96 DPI and reads the screen's horizontal DPI.
 */
namespace GrapeCity.QuaveRen
{
    internal static class RenderGlobals
    {
        public const int RenderDpi = 96;
        public static readonly float ScreenDpi = DataDynamics.QuaveRen.SafeGraphics.HorizontalResolution;

        /// <summary>
        /// A 120 DPI screen gives 96/120 = 0.8.
        /// </summary>
        public static float RenderToLogicalDpiFactor => RenderDpi / ScreenDpi;
    }
}
