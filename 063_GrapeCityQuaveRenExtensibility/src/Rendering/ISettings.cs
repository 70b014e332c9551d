namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	using System.Collections.Specialized;

	/// <summary>
	/// Used for getting or applying additional settings.
	/// </summary>
	public interface ISettings
	{
		/// <summary>
		/// Returns the name/value collection of rendering settings.
		/// </summary>
		/// <returns>The NameValueCollection with supported rendering settings.</returns>
		NameValueCollection GetSettings();

		/// <summary>
		/// Applies the settings.
		/// </summary>
		/// <param name="settings">The settings to be applied.</param>
		void ApplySettings(NameValueCollection settings);
	}
}
