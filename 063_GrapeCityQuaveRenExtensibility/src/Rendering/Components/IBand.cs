namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a band of a banded list.
	/// </summary>
	public interface IBand : IReportItem, IReportItemContainer
	{
		/// <summary>
		/// Gets a value indicating whether the band can grow.
		/// </summary>
		bool CanGrow { get; }

		/// <summary>
		/// Gets a value indicating whether the band can shrink.
		/// </summary>
		bool CanShrink { get; }

		/// <summary>
		/// Gets a value indicating whether the band is kept together on a page.
		/// </summary>
		bool KeepTogether { get; }

		/// <summary>
		/// Gets a value indicating that new page is started with this band.
		/// </summary>
		bool PageBreakAtStart { get; }

		/// <summary>
		/// Gets a value indicating that new page is finished with this band.
		/// </summary>
		bool PageBreakAtEnd { get; }
	}
}
