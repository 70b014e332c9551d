namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a header band.
	/// </summary>
	public interface IHeaderBand : IBand
	{
		/// <summary>
		/// Gets a value indicating whether the band is repeated on each new page.
		/// </summary>
		bool RepeatOnNewPage { get; }
	}
}
