using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.OOXML
{
	/// <summary>
	/// Wrapper for an <see cref="IWorkSheet"/> that adds an evaluation banner when the sheet is disposed.
	/// </summary>
	internal sealed class WorkSheetWithEvalBanner : IWorkSheet
	{
		private readonly IWorkSheet _workSheet;
		private readonly Action _addEvalBanner;

		/// <summary>
		/// Inits a new instance of the class
		/// </summary>
		/// <param name="workSheet">the native IWorkSheet</param>
		/// <param name="addEvalBanner">the action that adds a banner</param>
		public WorkSheetWithEvalBanner(IWorkSheet workSheet, Action addEvalBanner)
		{
			_workSheet = workSheet;
			_addEvalBanner = addEvalBanner;
		}
		/// <summary>
		/// Disposes the sheet. Calling this method flushes all the content written to it.
		/// </summary>
		public void Dispose()
		{
			// The banner has to be written before the inner sheet is disposed. After that, the
			// sheet's content is flushed and closed.
			_addEvalBanner();
			_workSheet.Dispose();
		}

		/// <summary>
		/// Adds a new <paramref name="IRow"/> to this sheet.
		/// </summary>
		/// <param name="length">The length of the row in points.</param>
		/// <param name="header">If true then all contents written into the row are treated as the header for the sheet - that is repeated on every sheet written.</param>
		/// <returns>An instance of <paramref name="IRow"/> representing a row in the Excel sheet.</returns>
		public IRow AddRow(float length, bool header)
		{
			// Rows pass straight through. The banner is only added on dispose, so it always
			// follows the last row.
			return _workSheet.AddRow(length, header);
		}

		/// <summary>
		/// Returns <c>true</c> if the new rows should be treated as if the sheet were already full, otherwise false.
		/// If <c>true</c> the global processor will stop writing new rows to the sheet but will write all content for the rows already opened.
		/// The restriction of the Excel specification is that a sheet may not contain more the 1048576 rows.
		/// </summary>
		public bool OverflowRows => _workSheet.OverflowRows;
  }
}
