using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.OOXML
{
	/// <summary>
	/// Wrapper for an <see cref="IWorkBook"/> that adds an evaluation banner to every worksheet.
	/// </summary>
	internal sealed class WorkBookWithEvalBanner : IWorkBook
	{
		/// <summary>
		/// Excel's column limit; the banner cell never spans more columns than a sheet can hold,
		/// even when the table is wider.
		/// </summary>
		private const int MaxColumnsCount = 16384;
		private readonly IWorkBook _workBook;
		private readonly string _evalMessage;
		private readonly bool _positionTop;

		/// <summary>
		/// Inits a new instance of the class.
		/// </summary>
		/// <param name="workBook">original IWorkBook</param>
		/// <param name="evalMessage">the eval banner message</param>
    /// <param name="positionTop">if true - banner will be added on the top of a sheet.</param>
		public WorkBookWithEvalBanner(IWorkBook workBook, string evalMessage, bool positionTop)
		{
			_workBook = workBook;
			_evalMessage = evalMessage;
      _positionTop = positionTop;
		}

		/// <summary>
		/// Disposes the workbook.
		/// Calling this method flushes all the content written to it.
		/// </summary>
		public void Dispose()
		{
			_workBook.Dispose();
		}

		/// <summary>
		/// Adds a new <see cref="IWorkSheet"/> to this workbook.
		/// </summary>
		/// <param name="name">name of the worksheet</param>
		/// <param name="rows">
		/// rows count
		/// This value might be used as an advisory from the exporter:
		/// the actual number of rows written to the sheet does not have to exactly match it.
		/// Usually, the exporter knows the actual number of rows on a request and will use a true value.
		/// The exporter knows the number of rows exactly for non-rpx tables always.
		/// It may happen if a user is exporting a range of pages and cuts the table between the pages.
		/// </param>
		/// <param name="columns">The list of the columns widths in points. Length of the list represents number of columns too.</param>
		/// <param name="frozenRows">Number of frozen rows.</param>
		/// <param name="frozenColumns">Number of frozen columns.</param>
		/// <returns>An instance of <paramref name="IWorkSheet"/></returns>
		public IWorkSheet AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows, int frozenColumns)
		{
			var workSheet = _workBook.AddWorkSheet(name, rows, columns, frozenRows, frozenColumns);
			// A table with zero columns gives a banner cell spanning zero columns.
			var columnsCount = Math.Min(MaxColumnsCount, columns.Count);
      // A top banner must be the first row written, so it is added right away. A bottom banner is
      // deferred until the sheet is disposed, after all table rows.
      if (_positionTop)
      {
        AddEvalBanner(workSheet, columnsCount);
        return workSheet;
      }
			// The lambda captures the inner sheet, so the banner row goes straight to it when the
			// wrapper is disposed.
			return new WorkSheetWithEvalBanner(workSheet, () => AddEvalBanner(workSheet, columnsCount));
		}

		/// <summary>
		/// Supports image
		/// </summary>
		public bool SupportImages => _workBook.SupportImages;

		/// <summary>
		/// Supports style
		/// </summary>
		public bool SupportStyles => _workBook.SupportStyles;

		private void AddEvalBanner(IWorkSheet workSheet, int columnsCount)
		{
			// The row is disposed before the sheet continues, so its content is complete before
			// the next row starts.
			using var row = workSheet.AddRow(0, false);
			// One cell at column 0 spanning every column, so the message sits across the full
			// width of the table.
			var cell = row.AddCell(0, 1, columnsCount);
			cell?.SetStyle(new CellStyle(
				new CellFormat(
					new FontData(
						"Arial",
						10,
						false,
						false,
						false,
						false,
						false,
						System.Drawing.Color.Red
					),
					System.Drawing.Color.Transparent, // fill color
					"@", // format code
					Borders.Empty // borders
				),
				new CellStyleFormat(
					HAlign.General,
					VAlign.Top,
					false,
					false,
					0
				)
			));
			// The message is passed as both the value and the display text.
			cell?.SetValue(_evalMessage, _evalMessage);
		}
	}
}
