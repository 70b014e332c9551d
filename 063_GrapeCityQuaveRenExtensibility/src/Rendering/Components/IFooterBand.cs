namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a footer band.
	/// </summary>
	public interface IFooterBand : IBand
	{
		/// <summary>
		/// Gets a value indicating whether the band is repeated on each new page.
		/// </summary>
		bool RepeatOnNewPage { get; }

		/// <summary>
		/// Gets a value indicating whether the band is printed at the bottom of the page.
		/// </summary>
		bool PrintAtBottom { get; }
	}
}
