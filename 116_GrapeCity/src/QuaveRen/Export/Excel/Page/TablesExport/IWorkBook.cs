/*
 * A disposable workbook that reports whether it supports images and styles, and adds sheets given
 * a row count, column sizes and frozen rows and columns.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

internal interface IWorkBook : IDisposable
{
    bool SupportImages { get; }

    bool SupportStyles { get; }

    IWorkSheet AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows = 0, int frozenColumns = 0);
}
