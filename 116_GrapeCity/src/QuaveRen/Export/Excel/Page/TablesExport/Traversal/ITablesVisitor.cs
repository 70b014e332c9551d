using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using System.Threading;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.Traversal;

/// <summary>
/// Defines how table, tablix and matrix visitors should export tables
/// </summary>
internal interface ITablesVisitor
{
    /// <summary>
    /// Each method takes a token so a long table export can be cancelled.
    /// </summary>
    void VisitTable(ITable table, CancellationToken cancel = default);
    void VisitTablix(ITablix table, CancellationToken cancel = default);
    void VisitMatrix(IMatrix table, CancellationToken cancel = default);
}
