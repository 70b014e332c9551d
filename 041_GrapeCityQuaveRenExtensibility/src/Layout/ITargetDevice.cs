namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Target device whose capabilities are inquired.
    /// </summary>
    public interface ITargetDevice
    {
        /// <summary>
        /// Queries target device for a certain feature.
        /// </summary>
        /// <param name="feature">Queried feature.</param>
        /// <returns>Device capabilities.</returns>
        DeviceCapabilities this[Features feature] { get; }
    }
}
