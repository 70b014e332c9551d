/*
 * Wraps a model cell's row and column spans together with a report item the caller has already
 * created, so this class never builds the item itself.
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
