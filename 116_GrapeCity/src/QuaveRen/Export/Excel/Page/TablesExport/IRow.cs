/*
 * A disposable row that adds cells at a column index, with row and column spans of 1 by default.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

internal interface IRow : IDisposable
{
    ICell AddCell(int colIndex, int rowSpan = 1, int colSpan = 1);
}
