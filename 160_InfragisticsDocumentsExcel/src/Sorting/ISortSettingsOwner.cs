using System.Globalization;

namespace Infragistics.Documents.Excel.Sorting
{
	/// <summary>The owner of sort settings: the region it sorts and the culture text sorts by.</summary>
	internal interface ISortSettingsOwner : IWorkbookProvider
	{
		CultureInfo Culture { get; }

		WorksheetRegion SortRegion { get; }

		void OnSortSettingsModified();
	}
}
