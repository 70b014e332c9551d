using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Excel.Page;
using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport;
using GrapeCity.QuaveRen.Export.Excel.Page.TablesExport.Traversal;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;
using JetBrains.Annotations;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// QuaveRen consumer API. DataExcelExport is used to export <see cref="GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport"/> and <see cref="IPageDocument"/> to
	/// Excel.
	/// </summary>
	public class DataExcelExport
	{
		private readonly ITextMetricsProvider _metricsProvider;
		private readonly IRenderersFactory _renderersFactory;
		private readonly Action<Stream, Stream, string> _encryptionTool;
		/// <summary>
		/// Creates new instance of <see cref="DataExcelExport"/> intended for exporting data using low-level consumer APIs with <see cref="DocumentFormat.OpenXml"/> encryption.
		/// </summary>
		/// <param name="metricsProvider"><see cref="ITextMetricsProvider"/> to use.</param>
		/// <param name="renderersFactory"><see cref="IRenderersFactory"/> to use.</param>
		/// <param name="encryptionTool">Action to encrypt given stream (representing usual xlsx) to given stream using given password. Will be used when Excel encryption is requested.</param>
		public DataExcelExport(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory, Action<Stream, Stream, string> encryptionTool = null)
		{
			this._metricsProvider = metricsProvider;
			this._renderersFactory = renderersFactory;
			this._encryptionTool = encryptionTool;
		}

		/// <summary>
		/// Exports a provided <see cref="IReport"/> to CSV using <see cref="TextWriter"/> instances provided via <paramref name="streams"/> delegate. A <see cref="TextWriter"/>
		/// instance is requested for each -Report_Name prefixed subdocument or sheet separately.<para/>
		/// Each data set contained in a report or page document is converted to a separate CSV. Resulting file is named after data set name plus <c>.csv</c> extension.
		/// </summary>
		/// <param name="report">A report to export the data.</param>
		/// <param name="streams">A function which provides <see cref="TextWriter"/> objects and takes file name as a parameter.</param>
		/// <param name="settings">To setup CSV output with.</param>
		/// <param name="cancel">To cancel export with.</param>
		public void ExportToCsv([NotNull] IReport report, [NotNull] Func<string, TextWriter> streams, [CanBeNull] DataCsvSettings settings = null, CancellationToken cancel = default)
		{
			// A null settings object falls back to the DataCsvSettings defaults, which use a
			// comma, CRLF and a double quote.
			settings = settings ?? new DataCsvSettings();
			// Layout uses the invariant culture, so the CSV text does not depend on the machine's
			// culture.
			var txtLayoutService = new TextLayoutService(System.Globalization.CultureInfo.InvariantCulture);
			var writers = new List<TextWriter>();
			void Flush()
			{
				foreach (var writer in writers)
					writer.Flush();
			}
			try
			{
				// Every writer handed out by the caller is recorded, so all of them can be flushed
				// later. The caller still owns the writers and must dispose them.
				using (var csvWriting = new TablesExport.CSV.WorkBook(name => 
					{
						var writer = streams.Invoke(name);
						writers.Add(writer);
						return writer;
					}, settings))
				{
					RenderingTreeTraversal.Visit(report, new TableToExcelVisitor(csvWriting, null, SizeF.Empty, false), cancel);
				}
			}
			finally
			{
				// Flushing in finally pushes out partial output even when the export is cancelled
				// or throws.
				Flush();
			}
		}

		/// <summary>
		/// Exports a provided <see cref="IReport"/> to XLSX using <see cref="Stream"/> given.
		/// </summary>
		/// <param name="report">A report to export the data.</param>
		/// <param name="stream">A <see cref="Stream"/> to write Excel data to.</param>
		/// <param name="settings">To setup XLSX output with.</param>
		/// <param name="cancel">To cancel export with.</param>
		public void ExportToXlsx(IReport report, Stream stream, DataXlsxSettings settings = null, CancellationToken cancel = default)
		{
			settings = settings ?? new DataXlsxSettings();
			var password = settings.Password;
			// The file can be written straight to the target only when no encryption will happen
			// and the stream is seekable. The seek is needed because the Transitional patch
			// rewrites the finished package in place.
			if (string.IsNullOrEmpty(password) || _encryptionTool == null)
			{
				if (stream.CanSeek)
				{
					ExportToXlsxStream(report, stream, settings, cancel);
					return;
				}
			}
			// In every other case the workbook is built in memory first, then either encrypted
			// into the target or copied to it unchanged.
			using (Stream temp = new MemoryStream())
			{
				ExportToXlsxStream(report, temp, settings, cancel);
				// On cancellation nothing is written to the target stream.
				if (cancel.IsCancellationRequested)
					return;
				temp.Position = 0;
				// A password with no encryption tool gives an unencrypted file; the password is
				// ignored.
				if (!string.IsNullOrEmpty(password) && _encryptionTool != null)
					_encryptionTool(temp, stream, password);
				else
					temp.CopyTo(stream);
			}
		}

		private void ExportToXlsxStream(IReport report, Stream stream, DataXlsxSettings settings, CancellationToken cancel = default)
		{
			// With a Standard license the eval text is empty, so the workbook is not wrapped.
			var eval = report.LicenseLevel == LicenseLevel.Standard
				? string.Empty
				: report.GetEvaluationMessage(true);

			// The character width comes from Arial 10, the same font as CellFont.Default.
			var cpix = CalculateCharactersPerInchX(_metricsProvider, new FontInfo("Arial", 10));

			IWorkBook xlsx = new TablesExport.OOXML.WorkBook(stream, cpix, settings);

			if (!string.IsNullOrEmpty(eval))
				xlsx = new TablesExport.OOXML.WorkBookWithEvalBanner(xlsx, eval, report.EvaluationPosition == EvalPosition.Top);

			using (xlsx)
				RenderingTreeTraversal.Visit(report, new TableToExcelVisitor(xlsx, this._renderersFactory, new SizeF(96, 96), settings.RightToLeft), cancel);

			// The patch always runs for Transitional output, because settings was already
			// defaulted to a non-null value in ExportToXlsx.
			if (settings == null || settings.OpenXmlStandard == OpenXmlStandard.Transitional)
				OpenXmlTransitionalPatcher.Patch(stream, OpenXmlTransitionalPatchSettings.All);
		}

		/// <summary>
		/// The result is 1440 divided by the rounded width of the widest digit, using integer
		/// division. For example, a width of 7 gives 1440 / 7 = 205. A width that rounds to 0
		/// returns 0 instead of dividing by zero.
		/// </summary>
		private static float CalculateCharactersPerInchX(ITextMetricsProvider metricsProvider, FontInfo fontInfo)
		{
			var sf = StringFormatEx.GetGenericTypographic;
			// Trailing-space measuring is enabled on the shared format, so the change is also seen
			// by any other code that uses it.
			sf.MeasureTrailingSpaces = true;
			var cpi = (int)Math.Round("0123456789".Max(d => metricsProvider.MeasureString(fontInfo, d.ToString(), sf, float.MaxValue, float.MaxValue).Width));
			return cpi > 0 ? 1440 / cpi : 0;
		}
	}
}
