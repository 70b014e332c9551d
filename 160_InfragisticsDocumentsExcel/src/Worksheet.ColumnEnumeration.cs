namespace Infragistics.Documents.Excel
{
	public partial class Worksheet
	{
		/// <summary>
		/// The most column indexes an enumeration of the columns looks at: the column count of the
		/// largest format.
		/// </summary>
		internal const int maxColumnIterationCount = 16384;

		/// <summary>
		/// The column at the index when it exists: made already, or with settings of its own (a
		/// width, a format, hidden or outlined) that make it a column to enumerate. Null otherwise.
		/// </summary>
		internal WorksheetColumn GetColumn(short columnIndex)
		{
			if (columnIndex < 0 || this.Columns.MaxCount <= columnIndex)
				return null;

			WorksheetColumn column = this.Columns.GetItem(columnIndex, false);
			if (column != null)
				return column;

			WorksheetColumnBlock block = this.GetColumnBlock(columnIndex);
			if (block == null || block.IsEmpty)
				return null;

			return this.Columns.GetItem(columnIndex, true);
		}
	}
}
