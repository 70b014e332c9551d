/*
 * Hook that receives one cell's row, column, value, parsed expression, style id and a result
 * holder, and answers with a bool.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    public interface ICellExporter
    {
        bool Export(ExportContext context, int row, int column, object value, Expression expression, int cellStyleId, IPrimitiveValue result);
    }
}
