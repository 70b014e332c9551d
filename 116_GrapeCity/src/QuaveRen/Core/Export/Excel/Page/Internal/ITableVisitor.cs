/*
 * Declares a visitor with one method each for table, tablix and matrix components. Each method
 * takes a CancellationToken that defaults to default(CancellationToken), so callers may leave it
 * out.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ITableVisitor
    {
        void VisitTable(ITable table, CancellationToken cancel = default(CancellationToken));
        void VisitTablix(ITablix table, CancellationToken cancel = default(CancellationToken));
        void VisitMatrix(IMatrix table, CancellationToken cancel = default(CancellationToken));
    }
}
