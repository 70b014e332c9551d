using GrapeCity.QuaveRen.Export.Pdf.Settings;
using System;
using System.Collections.Specialized;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
	/// <summary>
	/// Extensions for PDF ouput options
	/// </summary>
	public static class PdfExportExtension
	{
		/// <summary>
		/// PDF output in to stream
		/// </summary>
		/// <param name="export">PDP export</param>
		/// <param name="report">Core report structure</param>
		/// <param name="stream">Output stream</param>
		/// <param name="settings">PDF settings</param>
		public static void Render(this PdfExport export, Extensibility.Rendering.Components.IReport report, Stream stream, NameValueCollection settings = null)
		{
			Render(export, report, stream, new PdfSettings(settings ?? new NameValueCollection()));
		}

		/// <summary>
		/// PDF output in to stream
		/// </summary>
		/// <param name="export">PDF export</param>
		/// <param name="report">Core report structure</param>
		/// <param name="stream">Output stream</param>
		/// <param name="settings">PDF settings</param>
		public static void Render(this PdfExport export, Extensibility.Rendering.Components.IReport report, Stream stream, PdfSettings settings = null)
		{
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			var stg = settings ?? new PdfSettings();
			export.Export(report, stream, stg);
		}
	}
}
