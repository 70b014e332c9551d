using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Contains utility methods for working with the QuaveRen Layout 
    /// </summary>
    public static class LayersUtils
    {
        /// <summary>
        /// Determines target device visibility
        /// </summary>
        /// <param name="itemDevice">
        /// Specified item's output devices
        /// </param>
        /// <param name="renderDevice">
        /// Specified output device
        /// </param>
        public static bool IsVisible(GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind itemDevice, GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind renderDevice)
        {
            // The device kinds are bit flags, so the item is visible when it shares at least one
            // device with the render target; an item with no devices is never visible.
            return ((itemDevice & renderDevice) != TargetDeviceKind.None);
        }
    }
}
