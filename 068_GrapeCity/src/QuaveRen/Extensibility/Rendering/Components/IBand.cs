namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a band element that can cotain a variable number of child report items (reportitems).
	/// </summary>
	/// <remarks>Child report items contained in an IBand object are static.</remarks>
	public interface IBand : IReportItem, IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether the band can grow vertically if needed.
		/// </summary>
		bool CanGrow { get; }

		/// <summary>
		/// Gets a value indicating whether the band can shrink vertically if needed.
		/// </summary>
		bool CanShrink { get; }

		/// <summary>
		/// Gets a value indicating whether the band must be kept together, or can break across pages if necessary.
		/// </summary>
		bool KeepTogether { get; }

		/// <summary>
		/// Gets a value indicating whether the band breaks the page, starts to render from the top of a new page before it renders.
		/// </summary>
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating whether the band breaks the page, draws subsequent bands on a new page after the last band is rendered.
		/// </summary>
		bool PageBreakAtEnd { get; }
	}
}
