namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines an interface for class that can expose its confugration settings
	/// </summary>
	public interface IConfigurable
	{
		/// <summary>
		/// Returns supported settings options for object
		/// </summary>
		/// <returns></returns>
		ISettings GetSupportedSettings();

		/// <summary>
		/// Returns supported settings options for object
		/// </summary>
		/// <param name="fpl">fpl</param>
		ISettings GetSupportedSettings(bool fpl);
	}
}
