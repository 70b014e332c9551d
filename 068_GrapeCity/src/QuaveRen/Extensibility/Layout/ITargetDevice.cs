namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies the capabilities of target device that layout algorithms consider.
	/// </summary>
	public interface ITargetDevice
	{
		/// <summary>
		/// Checks device capability with the specific feature.
		/// </summary>
		/// <param name="feature">Name of feature to check.</param>
		/// <returns>Capabilities of this device in relation to the specific feature.</returns>
		DeviceCapabilities this[Features feature] { get; }
	}
}
