namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Header or Footer band.
	/// </summary>
	public interface IBand : IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether or not the band can grow and increase its height.
		/// </summary>
		/// <remarks>
		/// If true, then we can't do Render-Time lookahead.
		/// </remarks>
		bool CanGrow { get; }
		/// <summary>
		/// Gets a value indicating whether or not the band can shrink and decrease its height.
		/// </summary>
		/// <remarks>
		/// If true, then we can't do Render-Time lookahead.
		/// </remarks>
		bool CanShrink { get; }
		/// <summary>
		/// Gets a value indicating whether or not the band cannot be split across pages.
		/// </summary>
		bool KeepTogether { get; }
		/// <summary>
		/// Gets a value indicating whether the band starts on a new page.
		/// </summary>
		bool PageBreakAtStart { get; }
		/// <summary>
		/// Gets a value indicating whether the band ends on a new page.
		/// </summary>
		bool PageBreakAtEnd { get; }
	}
}
