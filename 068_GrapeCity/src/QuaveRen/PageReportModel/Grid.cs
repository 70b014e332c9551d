/*
 * Describes a grid as plain lists of rows, columns and cells. A cell records its row and column
 * index, refers to a report item by its name, and spans one row and one column unless set
 * otherwise.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	public sealed class Grid : ReportComponent
	{
		public IList<GridRow> Rows { get; } = new List<GridRow>();

		public IList<GridColumn> Columns { get; } = new List<GridColumn>();

		public IList<GridCell> Cells { get; } = new List<GridCell>();
	}

	[ToolboxItem(false)]
	public sealed class GridRow : ReportComponent
	{
		public Length Height { get; set; }

		public int Index { get; set; }
	}


	[ToolboxItem(false)]
	public sealed class GridColumn : ReportComponent
	{
		public Length Width { get; set; }

		public int Index { get; set; }
	}

	[ToolboxItem(false)]
	public sealed class GridCell : ReportComponent
	{
		public int ColumnIndex { get; set; }

		public int RowIndex { get; set; }

		public int ColSpan { get; set; } = 1;

		public int RowSpan { get; set; } = 1;

		public string ReportItemName { get; set; }
	}
}
