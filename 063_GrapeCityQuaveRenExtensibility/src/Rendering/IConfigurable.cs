namespace GrapeCity.QuaveRen.Extensibility.Rendering
{ 
	/// <summary>
	/// Provides an interface to expose a set of rendering extension-specific parameters.
	/// </summary>
	public interface IConfigurable
	{
		/// <summary>
		/// Retrieves a settings node specifying extension-specific parameters.
		/// </summary>
		/// <returns>The name/value collection of rendering settings.</returns>
		ISettings GetSupportedSettings();

		/// <summary>
		/// Overload taking a flag that selects which supported settings are returned; the
		/// parameterless overload gives no such choice.
		/// </summary>
		ISettings GetSupportedSettings(bool fpl);
	}
}
