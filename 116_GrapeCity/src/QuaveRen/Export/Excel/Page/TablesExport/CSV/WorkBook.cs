using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.CSV
{
	/// <summary>
	/// <see cref="IWorkBook"/> that writes every worksheet as CSV text to a writer obtained from the stream provider.
	/// </summary>
	internal sealed class WorkBook : IWorkBook
	{
		private readonly Func<string, TextWriter> _streamProvider;
		private readonly DataCsvSettings _settings;

		public WorkBook(Func<string, TextWriter> streamProvider, DataCsvSettings settings = null)
		{
			_streamProvider = streamProvider;
			// When no settings are given, the defaults from a fresh DataCsvSettings are used.
			_settings = settings ?? new DataCsvSettings();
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
		public IWorkSheet AddWorkSheet(string name, int rows, IList<float> columns, int frozenRows = 0, int frozenColumns = 0)
		{
			// Each sheet gets its own writer from the provider, keyed by sheet name. Widths, row
			// counts and frozen panes are ignored in CSV.
			return new WorkSheet(_streamProvider(name), columns.Count, _settings);
		}

		/// <summary>
		/// Supports image
		/// </summary>
		public bool SupportImages => false;

		/// <summary>
		/// Supports style
		/// </summary>
		public bool SupportStyles => false;

		/// <summary>
		/// Disposes the workbook.
		/// Calling this method flushes all the content written to it.
		/// </summary>
		public void Dispose()
		{
			// nothing to do
		}
	}
}
