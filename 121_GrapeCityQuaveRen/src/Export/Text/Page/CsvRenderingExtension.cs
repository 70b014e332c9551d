using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// The CSV export of page reports as a rendering extension (PageDocument.Render, the viewers' export by name):
	/// writes the report's data into the primary stream through <see cref="CsvExport"/>, with the
	/// <see cref="CsvExportSettings"/> read by property name and the text's Encoding (UTF-8 if none). Written from its
	/// callers.
	/// </summary>
	public sealed class CsvRenderingExtension : IRenderingExtension
	{
		private const string EncodingSetting = "Encoding";

		/// <summary>
		/// Renders the report's data as CSV to the primary stream of <paramref name="streams"/>.
		/// </summary>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			settings = settings ?? new NameValueCollection();
			// A value that doesn't convert to its setting's type is refused.
			var csvSettings = settings.ApplyTo(new CsvExportSettings(), false, false);
			var encoding = string.IsNullOrEmpty(settings[EncodingSetting]) ? Encoding.UTF8 : Encoding.GetEncoding(settings[EncodingSetting]);
			try
			{
				using (var output = streams.CreatePrimaryStream("text/csv", ".csv").OpenStream())
				using (var writer = new StreamWriter(output, encoding))
				{
					CsvExport.Export(report, writer, csvSettings);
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
	}
}
