using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	///<summary>Provides access to the properties that identify a BandedList report item instance.</summary>
	public interface IBandedList : IOverflowItem, ISectionRegion, IPageRegion, IFixedSizeItem
	{
		/// <summary>
		/// Gets the report item that represents the SSRS banded list header.
		/// </summary>
		IHeaderBand Header { get; }

		/// <summary>
		/// Gets the report item that represents the SSRS banded list footer.
		/// </summary>
		IFooterBand Footer { get; }

		/// <summary>
		/// Gets a value indicating whether the BandedList object prevents an orphaned header when the first detail instance on the page ia a banded list group.
		/// </summary>
		bool PreventOrphanedHeader { get; }

		/// <summary>
		/// Gets a value indicating whether the BandedList object prevents an orphaned footer when the last detail instance on the page is a banded list group.
		/// </summary>
		bool PreventOrphanedFooter { get; }

		/// <summary>
		/// Gets a collection of report items hat represent SSRS banded list groups. 
		/// </summary>
		IItemCollection<IBandedListGroup> Groups { get; }

		/// <summary>
		/// Gets an item collection of report items hat represent SSRS banded list details. 
		/// </summary>
		IItemCollection<IBand> Details { get; }

		/// <summary>
		/// Gets Banded List ConsumeWhiteSpace Property.
		/// </summary>
		bool ConsumeWhiteSpace { get; }
	}
}
