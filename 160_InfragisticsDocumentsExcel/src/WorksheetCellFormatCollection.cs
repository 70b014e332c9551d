/*
 * Pairs a block index with an array of cell formats, and keeps a workbook's cell formats in a
 * cached collection given the workbook's maximum cell format count.
 */
namespace Infragistics.Documents.Excel
{
	internal struct WorksheetCellFormatBlock
	{
		public readonly short BlockIndex;
		public readonly WorksheetCellFormatData[] CellFormats;

		public WorksheetCellFormatBlock( short blockIndex, WorksheetCellFormatData[] cellFormats )
		{
			this.BlockIndex = blockIndex;
			this.CellFormats = cellFormats;
		}
	}

	internal class WorksheetCellFormatCollection : GenericCachedCollectionEx<WorksheetCellFormatData>
	{
		public WorksheetCellFormatCollection( WorksheetCellFormatData defaultElement, Workbook workbook ) : base( defaultElement, workbook, workbook.MaxCellFormats )
		{
		}

		internal void AddDirect( WorksheetCellFormatData cellFormat )
		{
			WorksheetCellFormatData existingCellFormat;
			// Goes straight to the cache, so an equal format already there is kept instead of the
			// new one.
			bool constructed = this.cache.AddIfItemDoesntExist( cellFormat, out existingCellFormat );
		}
	}
}
