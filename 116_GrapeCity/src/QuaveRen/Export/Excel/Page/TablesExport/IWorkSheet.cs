/*
 * A disposable sheet that adds rows by length and header flag and reports OverflowRows.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

internal interface IWorkSheet : IDisposable
{
    IRow AddRow(float length, bool header);
    bool OverflowRows { get; }
}
