namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Banded List's Header band.
	/// </summary>
	public interface IHeaderBand : IBand
	{
		/// <summary>
		/// Gets a value that specifies whether or not this instance of the header band repeats
		/// on a new page.
		/// </summary>
		/// <remarks>
		/// If true, then the Printer can't do Render-Time lookahead.
		/// </remarks>
        bool RepeatOnNewPage { get; }
	}
}
