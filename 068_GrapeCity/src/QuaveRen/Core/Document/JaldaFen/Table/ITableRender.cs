/*
 * Render hooks at table, row and cell level, each given an IRenderContext and returning a bool.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITableRender {
        bool TableRender(BaseTable table, IRenderContext context);
        bool RowRender(Row row, IRenderContext context);
        bool CellRender(ITableCell cell, IRenderContext context);
    }
}
