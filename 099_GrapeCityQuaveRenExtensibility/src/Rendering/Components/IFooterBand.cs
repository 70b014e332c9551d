namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Banded List's Footer band.
	/// </summary>
	public interface IFooterBand : IBand
	{
		/// <summary>
		/// Gets a value that specifies whether or not the FooterBand object repeats
		/// on a new page.
		/// </summary>
		/// <remarks>
		/// If true, then the Printer can't do Render-Time lookahead.
		/// </remarks>
        bool RepeatOnNewPage { get; }

		/// <summary>
		/// Gets a value that specifies whether or not the FooterBand object prints
		/// at the bottom of the page.
		/// </summary>
		bool PrintAtBottom { get; }
    }
}
