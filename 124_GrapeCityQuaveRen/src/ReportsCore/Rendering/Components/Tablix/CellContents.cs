/*
 * A rendering view of one tablix cell that copies the model's column and row span once, while the
 * caller supplies an already built report item.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class CellContents : ICellContents
	{
		public CellContents(PageReportModel.CellContents cellContents, IReportItem reportItem)
		{
			ColSpan = cellContents.ColSpan;
			RowSpan = cellContents.RowSpan;
			ReportItem = reportItem;
		}

		public int ColSpan { get; private set; }

		public int RowSpan { get; private set; }

		public IReportItem ReportItem { get; private set; }
	}
}
