namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Provides report renderer settings.
	/// </summary>
	public interface IConfigurable
	{
        /// <summary>
        /// Returns supported settings for the renderer.
        /// </summary>
        /// <returns></returns>
		ISettings GetSupportedSettings();

        /// <summary>
        /// Returns supported settings for the Free or Professional renderer.
        /// </summary>
        /// <param name="fpl">If true, Free version is used, if false - Professional version .</param>
        /// <returns></returns>
        ISettings GetSupportedSettings (bool fpl);
	}
}
