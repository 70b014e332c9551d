using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Provides layers related utilities for layout engine.
    /// </summary>
    public static class LayersUtils
    {
        /// <summary>
        /// Determines if the item should be rendered according to its visibility.
        /// </summary>
        /// <param name="itemDevice">The device for which item should be visible.</param>
        /// <param name="renderDevice">The current render device.</param>
        /// <returns><b>true</b> if item should be visible.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsVisible( TargetDeviceKind itemDevice, TargetDeviceKind renderDevice )
        {
            // Device kinds are bit flags: an item is shown when it shares at least one device bit
            // with the render target, so an item with no device bits is never shown.
            return ( itemDevice & renderDevice ) != 0;
        }
    }
}
