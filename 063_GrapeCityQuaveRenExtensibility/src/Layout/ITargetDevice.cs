namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Declares methods for accessing to specific target device capabilities.
	/// </summary>
	public interface ITargetDevice
	{
		/// <summary>
		/// Finds device capabilities for feature requested.
		/// </summary>
		/// <param name="feature">Unique feature identifier.</param>
		/// <returns>Feature capabilities.</returns>
		DeviceCapabilities this[Features feature] { get; }
	}
}
