using System;
using System.Collections.Specialized;
using System.IO;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// The XML export of page reports as a rendering extension (PageDocument.Render, the viewers' export by name, the
	/// web service): writes the report's data elements into the primary stream through <see cref="XmlExport"/>, with
	/// the settings read by name into <see cref="Settings"/>. Written from its callers.
	/// </summary>
	public sealed class XmlRenderingExtension : IRenderingExtension, IConfigurable
	{
		private NameValueCollection _config;

		/// <summary>
		/// Renders the report's data as XML to the primary stream of <paramref name="streams"/>.
		/// </summary>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			_config = new NameValueCollection(settings ?? new NameValueCollection());
			var xmlSettings = new Settings();
			xmlSettings.ApplySettings(_config);
			var encoding = xmlSettings.EncodingValue;
			var extension = xmlSettings.SuggestedFileExtension;
			try
			{
				using (var output = streams.CreatePrimaryStream("text/xml", string.IsNullOrEmpty(extension) ? ".xml" : extension).OpenStream())
				using (var writer = new StreamWriter(output, encoding))
				{
					XmlExport.Export(report, writer, new XmlExportSettings
					{
						OutputHiddenMatrixMembers = xmlSettings.OutputHiddenMatrixMembers,
						OutputTextboxConstantValues = xmlSettings.OutputTextboxConstantValues,
						WriteEmptyAttributes = xmlSettings.WriteEmptyAttributes,
						XslStylesheet = xmlSettings.XslStylesheet,
						DefaultDateFormat = xmlSettings.DefaultDateFormat,
					});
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
		/// The XML settings, filled from the configuration of the last Render.
		/// </summary>
		public ISettings GetSupportedSettings(bool fpl)
		{
			var settings = new Settings();
			if (_config != null)
				settings.ApplySettings(_config);
			return settings;
		}
	}
}
