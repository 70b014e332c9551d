using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.CSV
{
	/// <summary>
	/// <see cref="IWorkSheet"/> that writes rows as CSV text.
	/// </summary>
	internal class WorkSheet : IWorkSheet
	{
		private readonly TextWriter _textWriter;
		private readonly int _columns;
		private readonly DataCsvSettings _settings;
		private bool _firstRow = true;

		/// <summary>
		/// Inits a new instance of the class.
		/// </summary>
		public WorkSheet(TextWriter textWriter, int columns, DataCsvSettings settings)
		{
			_textWriter = textWriter;
			_columns = columns;
			_settings = settings;
		}

		/// <summary>
		/// Adds a new row to this sheet.
		/// </summary>
		/// <param name="length">The length of the row in points.</param>
		/// <param name="header">If true then all contents written into the row are treated as the header for the sheet - that is repeated on every sheet written.</param>
		/// <returns>An instance of <paramref name="IRow"/> representing a row in the Excel sheet.</returns>
		public IRow AddRow(float length, bool header)
		{
			// From RFC-4180:
			// 2.   Within the header and each record, there may be one or
			// more fields, separated by commas.
			if (!(_settings.NoHeader & header))
			{
				// The row delimiter is written before each row except the first, so the text has
				// no trailing delimiter.
				if (!_firstRow)
					_textWriter.Write(_settings.RowsDelimiter);
				_firstRow = false;
			}
			// A suppressed header row still returns a Row, which then writes nothing.
			return new Row(_textWriter, header, _columns, _settings);
		}
		/// <summary>
		/// Returns <c>true</c> if the new rows should be treated as if the sheet were already full, otherwise false.
		/// If <c>true</c> the global processor will stop writing new rows to the sheet but will write all content for the rows already opened.
		/// </summary>
		public bool OverflowRows => false;

		/// <summary>
		/// Disposes the sheet. Calling this method flushes all the content written to it.
		/// </summary>
		public void Dispose()
		{
			// nothing to do
		}
	}
}
