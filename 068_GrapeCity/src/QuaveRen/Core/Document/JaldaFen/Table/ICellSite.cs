/*
 * Read-only access to a cell's ITableCell and its BaseTable.
 */
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICellSite {
        ITableCell TableCell { get; }
        BaseTable Table { get; }
    }
}
