namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a banded list report item.
	/// </summary>
	public interface IBandedList : IOverflowItem, ISectionRegion, IPageRegion, IFixedSizeItem
	{
		/// <summary>
		/// Gets the header band.
		/// </summary>
		IHeaderBand Header { get; }

		/// <summary>
		/// Gets the footer band.
		/// </summary>
		IFooterBand Footer { get; }

		/// <summary>
		/// Gets a value indicating whether an orphaned header is prevented.
		/// </summary>
		bool PreventOrphanedHeader { get; }

		/// <summary>
		/// Gets a value indicating whether an orphaned footer is prevented.
		/// </summary>
		bool PreventOrphanedFooter { get; }

		/// <summary>
		/// Gets the groups.
		/// </summary>
		IItemCollection<BandedList.IBandedListGroup> Groups { get; }

		/// <summary>
		/// Gets the detail bands.
		/// </summary>
		IItemCollection<IBand> Details { get; }

		/// <summary>
		/// Gets a value indicating whether white space is consumed.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
