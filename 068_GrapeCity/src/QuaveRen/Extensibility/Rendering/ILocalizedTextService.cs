namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Provides localized text.
	/// </summary>
	public interface ILocalizedTextService
	{
		/// <summary>
		/// Gets the localized text for the resource property.
		/// </summary>
		/// <param name="resourcePropertyName">Name of the resource property.</param>
		/// <returns>Localized text.</returns>
		string GetLocalizedText(string resourcePropertyName);
	}
}
