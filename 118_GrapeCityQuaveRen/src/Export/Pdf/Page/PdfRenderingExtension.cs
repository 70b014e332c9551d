using System;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
	/// <summary>
	/// The PDF export of page reports as a rendering extension (PageDocument.Render, the viewers'
	/// export): writes the report into the primary stream as one PDF file, with the settings read by
	/// name into <see cref="PdfSettings"/>. Written from its callers (the viewers and the web service).
	/// </summary>
	public sealed class PdfRenderingExtension : IRenderingExtension, IConfigurable
	{
		private NameValueCollection _config;

		/// <summary>
		/// Renders the report as PDF to the primary stream of <paramref name="streams"/>.
		/// </summary>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			// The copy is kept so that GetSupportedSettings reports the values of the last Render.
			_config = new NameValueCollection(settings ?? new NameValueCollection());
			var pdfSettings = new PdfSettings(_config);
			try
			{
				using (var output = streams.CreatePrimaryStream("application/pdf", ".pdf").OpenStream())
				{
					new PdfExport(null, null, new PdfExport.ExportSettings()).Export(report, output, pdfSettings);
				}
			}
			catch
			{
				// No half-written file is left behind.
				streams.CleanUpOnError();
				throw;
			}
		}

		void IRenderingExtension.Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection());
		}

		public ISettings GetSupportedSettings()
		{
			return GetSupportedSettings(false);
		}

		/// <summary>
		/// The PDF settings, filled from the configuration of the last Render.
		/// </summary>
		public ISettings GetSupportedSettings(bool fpl)
		{
			return new PdfSettings(_config);
		}
	}
}
