/*
 * Declares a disposable chain of writers: a workbook writer adds worksheets, a worksheet writer
 * adds rows, and a row writer adds cells, each returning the next level's writer. A cell takes a
 * style, a value with its content text, an image, or an empty mark, with an optional hyperlink.
 * Frozen rows and columns default to 0, and row and column spans default to 1.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IWorkbookWriter : IDisposable
    {
        IWorksheetWriter AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows = 0, int frozenColumns = 0);
        bool SupportImages { get; }
        bool SupportStyles { get; }
    }

    internal interface IWorksheetWriter : IDisposable
    {
        IRowWriter AddRow(float length, bool header);
        bool OverflowRows { get; }
    }

    internal interface IRowWriter : IDisposable
    {
        ICellWriter AddCell(int colIndex, int rowSpan = 1, int colSpan = 1);
    }

    internal interface ICellWriter
    {
        void SetStyle(StyledCellFormat style);
        void SetValue(object value, string contentValue, string hyperlink = null);
        void SetImage(byte[] data, string mimeType, string hash, System.Drawing.SizeF size, string hyperlink = null);
        void SetEmpty();
    }
}
