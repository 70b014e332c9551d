using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Export;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelRe;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	/// <summary>
	/// Supports rendering of data provided by an <see cref="IReport"/> to a Excel document.
	/// </summary>
	public sealed class ExcelRenderingExtension : ITrackableRenderingExtension
	{
		/// <summary>
		/// Exports the document to Excel spreadsheets.
		/// </summary>
		/// <param name="report">The paginated report that was generated from an <see cref="IReport"/>.</param>
		/// <param name="streams">A <see cref="StreamProvider"/> that tells the rendering extension how to handle the generated streams.</param>
		public void Render(IReport report, StreamProvider streams)
		{
			// An empty settings collection means every option keeps its default value.
			Render(report, streams, new NameValueCollection(), CancellationToken.None, null);
		}

		/// <summary>
		/// Exports the document to Excel spreadsheets.
		/// </summary>
		/// <param name="report">The paginated report that was generated from an <see cref="IReport"/>.</param>
		/// <param name="streamProvider">A <see cref="StreamProvider"/> that tells the rendering extension how to handle the generated streams.</param>
		/// <param name="settings">A NameValueCollection with the following supported key-value pairs: OutputFormat = "xlsx" or "xls".</param>
		public void Render(IReport report, StreamProvider streamProvider, NameValueCollection settings)
		{
			Render(report, streamProvider, settings, CancellationToken.None, null);
		}

		/// <summary>
		/// Exports the document to Excel spreadsheets.
		/// </summary>
		/// <param name="report">The paginated report that was generated from an <see cref="IReport"/>.</param>
		/// <param name="streamProvider">A <see cref="StreamProvider"/> that tells the rendering extension how to handle the generated streams.</param>
		/// <param name="settings">A NameValueCollection with the following supported key-value pairs: OutputFormat = "xlsx" or "xls".</param>
		/// <param name="cancel">Used to notify the extension that the operation should be cancelled.</param>
		public void Render(IReport report, StreamProvider streamProvider, NameValueCollection settings, CancellationToken cancel)
		{
			Render(report, streamProvider, settings, cancel, null);
		}

		/// <summary>
		/// Exports the document to Excel spreadsheets.
		/// </summary>
		/// <param name="report">The paginated report that was generated from an <see cref="IReport"/>.</param>
		/// <param name="streamProvider">A <see cref="StreamProvider"/> that tells the rendering extension how to handle the generated streams.</param>
		/// <param name="settings">A NameValueCollection with the following supported key-value pairs: OutputFormat = "xlsx" or "xls".</param>
		/// <param name="cancel">Used to notify the extension that the operation should be cancelled.</param>
		/// <param name="progress">Allows to receive current progress of the operation.</param>
		public void Render(IReport report, StreamProvider streamProvider, NameValueCollection settings, CancellationToken cancel,
			IProgress<ProgressInfo> progress)
		{
			// Converts the key/value settings into the typed settings object. All overloads end up
			// in the typed Render below.
			Render(report, streamProvider, new ExcelRenderingExtensionSettings(settings), cancel, progress);
		}

		/// <summary>
		/// Exports the document to <see cref="ExcelRenderingExtension"/> Excel spreadsheets.
		/// </summary>
		/// <param name="report">The paginated report that was generated from an <see cref="IReport"/>.</param>
		/// <param name="streamProvider">A <see cref="StreamProvider"/> that tells the rendering extension how to handle the generated streams.</param>
		/// <param name="settings">Rendering settings.</param>
		/// <param name="cancel">Used to notify the extension that the operation should be cancelled.</param>
		/// <param name="progress">Allows to receive current progress of the operation.</param>
		public void Render(IReport report, StreamProvider streamProvider, ExcelRenderingExtensionSettings settings,
			CancellationToken cancel, IProgress<ProgressInfo> progress)
		{
			if (report == null)
			{
				throw new ArgumentNullException(nameof(report));
			}

			if (streamProvider == null)
			{
				throw new ArgumentNullException(nameof(streamProvider));
			}

			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			// A font factory supplied by the report takes priority. The process-wide GlobalFonts
			// are used only when the report offers none.
			var fonts = report.GetService(typeof(IFontsFactory)) as IFontsFactory ?? new FontsFactory(true, null, null, true);
			var extensibility = new GdiRenderersFactory(null);
			var textMetricsProvider = new TextMetricsProvider(fonts);

			ExcelExport excelExport = new ExcelExport(textMetricsProvider,
				extensibility,
				EncryptedOpenXmlTools.Export);

			// Maps the public settings onto the export settings. FileFormat Xls always gives the
			// binary format, whatever OpenXmlStandard says. Otherwise Transitional gives
			// OpenXmlTransitional, and Strict gives OpenXmlStrict.
			var excelExportSettings = new ExcelExportSettings
			{
				SheetMode = settings.SheetMode,
				UseCompression = settings.UseCompression,
				UseDefaultPalette = settings.UseDefaultPalette,
				Author = settings.Author,
				Title = settings.Title,
				Categories = settings.Categories,
				SheetName = settings.SheetName,
				OutputFormat = settings.FileFormat == FileFormat.Xls ? ExcelOutputFormat.Biff : settings.OpenXmlStandard == OpenXmlStandard.Transitional ? ExcelOutputFormat.OpenXmlTransitional : ExcelOutputFormat.OpenXmlStrict,
				PageSettings =
				{
					Orientation = settings.PageSettings.Orientation,
					PaperSize = settings.PageSettings.PaperSize,
					IncludeMargins = true
				},
				Security =
				{
					Password = settings.Security.Password,
					ProtectedBy = settings.Security.ProtectedBy,
					ReadOnlyRecommended = settings.Security.ReadOnlyRecommended,
					WritePassword = settings.Security.WritePassword
				},
				EnableToggles = !settings.Pagination && settings.EnableToggles,
				RightToLeft = settings.RightToLeft,
				LayoutMode = settings.Pagination ? LayoutMode.Paginated : LayoutMode.Galley
			};

			// Write already cleans up on failure. This outer catch runs CleanUpOnError a second
			// time for the same exception before rethrowing it.
			try
			{
				this.Write(streamProvider, excelExportSettings.OutputFormat,
					stream =>
					{
						try
						{
							excelExport.Export(report, stream, cancel, progress, excelExportSettings);
						}
						catch (SheetNameValidationException e)
						{
							// Turns sheet-name validation failures into a ReportException with a
							// readable message. The original exception is kept as the inner
							// exception.
							throw SheetNameReportException(e);
						}
					});
			}
			catch
			{
				streamProvider.CleanUpOnError();
				throw;
			}
		}

		/// <summary>
		/// Creates a primary stream only when the caller has not already supplied one. Its MIME
		/// type and extension follow the output format: .xls for the binary format, and .xlsx for
		/// both Open XML variants.
		/// </summary>
		private void Write(StreamProvider streams, ExcelOutputFormat outputFormat, Action<Stream> write)
		{
			if (streams.GetPrimaryStream() == null)
			{
				if (outputFormat == ExcelOutputFormat.Biff)
				{
					streams.CreatePrimaryStream("application/vnd.ms-excel", ".xls");
				}
				else
				{
					streams.CreatePrimaryStream("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
						".xlsx");
				}
			}

			try
			{
				StreamInfo primaryStream = streams.GetPrimaryStream();
				// This is checked again after creation, because CreatePrimaryStream may still
				// leave no primary stream.
				if (primaryStream == null)
				{
					throw new InvalidOperationException("InvalidPrimaryStreamInfoErrorMessage");
				}

				Stream stream = primaryStream.OpenStream();
				// A null stream or a read-only stream cannot be written to, so both are rejected
				// before any export work starts.
				if (stream == null || !stream.CanWrite)
				{
					throw new InvalidOperationException("InvalidStreamErrorMessage");
				}

				try
				{
					write(stream);
				}
				finally
				{
					// The stream is closed even when the export throws, so a partly written file
					// is never left open.
					stream.Close();
				}
			}
			catch
			{
				streams.CleanUpOnError();
				throw;
			}
		}

		private static ReportException SheetNameReportException(SheetNameValidationException e)
		{
			// Each known error code formats its resource message with the property name stored in
			// e.Data["PropertyName"]. Unknown codes fall back to the exception's own message.
			switch (e.ErrorCode)
			{
				case ErrorCodes.EmptySheetName:
					return new ReportException(String.Format(ExcelREResources.EmptyPropertyValueMessage,
						e.Data["PropertyName"]), e);
				case ErrorCodes.SheetNameStartsWithQuote:
					return new ReportException(String.Format(ExcelREResources.SheetNameStartsWithQuoteMessage,
						e.Data["PropertyName"]), e);
				case ErrorCodes.LongSheetName:
					return new ReportException(String.Format(ExcelREResources.LongSheetNameMessage,
						e.Data["PropertyName"]), e);
				case ErrorCodes.SheetNameWithForbiddenCharacters:
					return new ReportException(String.Format(ExcelREResources.ForbiddenSheetNameCharactersMessage,
						e.Data["PropertyName"]), e);
				default:
					return new ReportException(e.Message, e);
			}
		}

		/// <summary>
		/// Gets a <see cref="ISettings"/> that lists the settings that the rendering extension supports.
		/// </summary>
		/// <returns>A <see cref="ISettings"/> that lists the settings that the rendering extension supports.</returns>
		public ISettings GetSupportedSettings()
		{
			return new ExcelRenderingExtensionSettings();
		}

		/// <summary>
		/// Gets a <see cref="ISettings"/> that lists the settings that the rendering extension supports.
		/// </summary>
		/// <returns>A <see cref="ISettings"/> that lists the settings that the rendering extension supports.</returns>
		public ISettings GetSupportedSettings(bool fpl)
		{
			// The fpl flag is ignored. Both overloads return the same default settings object.
			return new ExcelRenderingExtensionSettings();
		}
	}
}
