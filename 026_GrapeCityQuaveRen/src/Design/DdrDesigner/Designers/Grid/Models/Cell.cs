using System.ComponentModel.Design;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
	/// <summary>
	/// Represents a cell used in the <see cref="ListDesigner"/> grid, that displays one <see cref="ReportItem"/>.
	/// </summary>
	internal class Cell
	{
		/// <summary>
		/// Represents the column to which the cell belongs.
		/// </summary>
		public Column Column { get; set; }

		/// <summary>
		/// Represents the row to which the cell belongs.
		/// </summary>
		public Row Row { get; set; }

		/// <summary>
		/// Represents the width of the <see cref="ReportItem"/>.
		/// </summary>
		public Length Width => Column.Width;

		/// <summary>
		/// Represents the height of the <see cref="ReportItem"/>.
		/// </summary>
		public Length Height => Row.Height;

		/// <summary>
		/// Represents the number of columns in the <see cref="ListDesigner"/> grid that the cell spans across.
		/// </summary>
		public int ColSpan { get; set; }

		/// <summary>
		/// Represents the number of rows in the <see cref="ListDesigner"/> grid that the cell spans across.
		/// </summary>
		public int RowSpan { get; set; }

		/// <summary>
		/// Represents the zero-based index of the first column that the cell spans across.
		/// </summary>
		public int StartColumnIndex => Column.Index;

		/// <summary>
		/// Represents the zero-based index of the first row that the cell spans across.
		/// </summary>
		public int StartRowIndex => Row.Index;

		/// <summary>
		/// Represents the zero-based index of the last column that the cell spans across.
		/// </summary>
		public int EndColumnIndex => Column.Index + ColSpan - 1;

		/// <summary>
		/// Represents the zero-based index of the last row that the cell spans across.
		/// </summary>
		public int EndRowIndex => Row.Index + RowSpan - 1;

		/// <summary>
		/// Represents the <see cref="ReportItemDesigner"/> of the item.
		/// </summary>
		public ReportItemDesigner ReportItemDesigner
		{
			get
			{
				// Cells with no item, or whose item is not sited in a designer container, have no
				// designer, so null is returned instead of asking the host.
				if (ReportItem == null || ReportItem.Site == null)
				{
					return null;
				}

				// The "as" cast yields null when the host returns a designer of another type, so
				// callers must handle null in every case.
				return _designerHost.GetDesigner(ReportItem) as ReportItemDesigner;
			}
		}

		private ReportItem _reportItem;

		/// <summary>
		/// Represents the <see cref="ReportItem"/> that is displayed in the cell.
		/// </summary>
		public ReportItem ReportItem { get => _reportItem; set => _reportItem = value; }

		/// <summary>
		/// The host is supplied once, at construction, so a cell can only resolve designers from
		/// the host that created it.
		/// </summary>
		private readonly IDesignerHost _designerHost;

		/// <summary>
		/// Initializes a new instance of the <see cref="Cell"/> class.
		/// </summary>
		/// <param name="column">The column that the cell is belonging to.</param>
		/// <param name="row">The row that the cell is belonging to.</param>
		/// <param name="designerHost">Designer host service.</param>
		/// <param name="item">The <see cref="ReportItem"/> that is displayed in the cell.</param>
		public Cell(Column column, Row row, IDesignerHost designerHost, ReportItem item)
		{
			// Width, Height and the start and end indexes read through Column and Row, so the cell
			// follows later index or size changes of those objects.
			Column = column;
			Row = row;
			_designerHost = designerHost;
			_reportItem = item;
		}
	}
}
