using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.IO.Mht;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
	/// <summary>
	/// The HTML export of page reports as a rendering extension (PageDocument.Render, the viewers'
	/// export, the web handlers): renders the report through <see cref="HtmlRendering"/> with the
	/// settings read by name into <see cref="HtmlSettings"/>. The first HTML page is the primary
	/// stream; the other pages, the style sheet, images and data are secondary streams. With
	/// MhtOutput set, all of them are packed into one web archive (MHT) as the primary stream.
	/// Written from its callers.
	/// </summary>
	public sealed class HtmlRenderingExtension : IRenderingExtension, IConfigurable
	{
		private NameValueCollection _config;

		/// <summary>
		/// Renders the report as HTML (or MHT) into <paramref name="streams"/>.
		/// </summary>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			// The copy is kept so that GetSupportedSettings reports the values of the last Render.
			_config = new NameValueCollection(settings ?? new NameValueCollection());
			var htmlSettings = new HtmlSettings(_config);
			try
			{
				var rendering = new HtmlRendering(new TextMetricsProvider(new FontsFactory(true, null, null, true)), new GdiRenderersFactory(null));
				if (!htmlSettings.MhtOutput)
				{
					rendering.Render(report, GetStreams(streams), htmlSettings);
					return;
				}

				// A report named "Sales.rdlx" gives "Sales"; an empty name gives "MhtReport".
				var documentName = Path.GetFileNameWithoutExtension(report.Name);
				var archive = new MhtStreamProvider(string.IsNullOrEmpty(documentName) ? "MhtReport" : documentName);
				rendering.Render(report, GetStreams(archive), htmlSettings);
				archive.Finish(streams);
			}
			catch
			{
				// No half-written output is left behind.
				streams.CleanUpOnError();
				throw;
			}
		}

		/// <summary>
		/// Hands the engine its streams: the first HTML stream asked for is the primary one.
		/// </summary>
		private static Func<HtmlStreamInfo, HtmlStream> GetStreams(StreamProvider streams)
		{
			var primaryCreated = false;
			return info =>
			{
				// "image/svg+xml" gives ".svg", "text/html" ".html", "application/json" ".json".
				var subtype = info.MimeType.Substring(info.MimeType.IndexOf('/') + 1);
				var extension = "." + (subtype == "svg+xml" ? "svg" : subtype == "jpeg" ? "jpg" : subtype);
				StreamInfo stream;
				if (!primaryCreated && info.MimeType == "text/html")
				{
					primaryCreated = true;
					stream = streams.CreatePrimaryStream(info.MimeType, extension);
				}
				else
				{
					stream = streams.CreateSecondaryStream(info.Name, info.MimeType, extension);
				}
				return new HtmlStream(stream.OpenStream(), stream.Uri);
			};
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
		/// The HTML settings, filled from the configuration of the last Render.
		/// </summary>
		public ISettings GetSupportedSettings(bool fpl)
		{
			return new HtmlSettings(_config);
		}
	}
}
