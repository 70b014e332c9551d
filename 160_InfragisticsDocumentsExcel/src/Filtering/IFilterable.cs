namespace Infragistics.Documents.Excel.Filtering
{
	/// <summary>A column of a filter area that holds a filter.</summary>
	internal interface IFilterable : IWorksheetProvider
	{
		short ColumnIndex { get; }

		Filter Filter { get; }

		/// <summary>The first and last row the filter hides rows in, or -1 for both.</summary>
		void GetDataAreaRowIndexes(out int dataAreaTopRowIndex, out int dataAreaBottomRowIndex);

		void OnFilterModified();
	}
}
