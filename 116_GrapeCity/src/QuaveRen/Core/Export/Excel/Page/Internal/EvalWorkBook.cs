/*
 * Wraps a workbook writer so that every sheet it creates gets a one-row red banner with a fixed
 * message, spanning up to 16384 columns. With positionTop, the banner is written as the first row
 * as soon as the sheet is created. Otherwise the sheet is wrapped in EvalWorkSheet, which writes
 * the banner on disposal, after all data rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal sealed class EvalWorkBook : IWorkbookWriter, IDisposable
  {
    private const int MaxColumnsCount = 16384;
    private readonly IWorkbookWriter innerWorkBook;
    private readonly string evalMessage;
    private readonly bool positionTop;

    public EvalWorkBook(IWorkbookWriter workBook, string evalMessage, bool positionTop)
    {
      innerWorkBook = workBook;
      this.evalMessage = evalMessage;
      this.positionTop = positionTop;
    }

    public void Dispose()
    {
      innerWorkBook.Dispose();
    }

    public IWorksheetWriter AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows, int frozenColumns)
    {
      IWorksheetWriter workSheet = innerWorkBook.AddWorkSheet(name, rows, columns, frozenRows, frozenColumns);
      // Clamped to 16384 columns, the same limit WorksheetWriter applies to its own columns.
      int columnsCount = Math.Min(MaxColumnsCount, columns.Count);

      if (positionTop)
      {
        AddEvalBanner(workSheet, columnsCount);
        return workSheet;
      }
      return new EvalWorkSheet(workSheet, () => AddEvalBanner(workSheet, columnsCount));
    }

    public bool SupportImages
    {
      get { return innerWorkBook.SupportImages; }
    }

    public bool SupportStyles
    {
      get { return innerWorkBook.SupportStyles; }
    }

    private void AddEvalBanner(IWorksheetWriter workSheet, int columnsCount)
    {
      using (IRowWriter row = workSheet.AddRow(0, false))
      {
        // The cell starts at column 0 and covers one row across all columns. AddCell may return
        // null, which is why the calls below are null-conditional.
        ICellWriter cell = row.AddCell(0, 1, columnsCount);
        cell?.SetStyle(new StyledCellFormat(
          new CellFormat2(
            new CellFont("Arial", 10f, false, false, false,
              false, false, Color.Red),
            Color.Transparent,
            "@",
            CellBorders.Empty),
          new CellLayout(HAlign.General, VAlign.Top, false, false, 0)));
        cell?.SetValue(evalMessage, evalMessage);
      }
    }
  }

  internal sealed class EvalWorkSheet : IWorksheetWriter, IDisposable
  {
    private readonly IWorksheetWriter innerWorkSheet;
    private readonly Action addEvalBanner;

    public EvalWorkSheet(IWorksheetWriter workSheet, Action addEvalBanner)
    {
      innerWorkSheet = workSheet;
      this.addEvalBanner = addEvalBanner;
    }

    public void Dispose()
    {
      // The banner goes in before the inner sheet is disposed, because WorksheetWriter.Dispose
      // closes the sheet data; in the other order the row would land after the sheet data was
      // closed.
      addEvalBanner.Invoke();
      innerWorkSheet.Dispose();
    }

    public IRowWriter AddRow(float length, bool header)
    {
      return innerWorkSheet.AddRow(length, header);
    }

    public bool OverflowRows
    {
      get { return innerWorkSheet.OverflowRows; }
    }
  }
}
