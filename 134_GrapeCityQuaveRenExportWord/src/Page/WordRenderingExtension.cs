using System.Collections.Specialized;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Export.Word;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources;
using GrapeCity.QuaveRen.Export.Word.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.IO.Mht;
using GrapeCity.SpreadBuilder;
using Resources = GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources.Resources;

namespace GrapeCity.QuaveRen.Export.Word.Page
{
	/// <summary>
	/// Represents a MS Word rendering extension.
	/// </summary>
	public sealed class WordRenderingExtension : IRenderingExtension, IConfigurable
	{
		#region Public Interface

		/// <summary>
		/// Constructs <see cref="WordRenderingExtension"/>.
		/// </summary>
		public WordRenderingExtension()
		{
		}

		/// <summary>The rendering method.</summary>
		/// <param name="report">The report to render.</param>
		/// <param name="streams">The streams of the rendered report.</param>
		public void Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection(), CancellationToken.None);
		}

		/// <summary>The rendering method.</summary>
		/// <param name="report">The report to render.</param>
		/// <param name="streams">The streams of the rendered report.</param>
		/// <param name="settings">The source of the report's properties.</param>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			Render(report, streams, settings, CancellationToken.None);
		}

		/// <summary>The rendering method.</summary>
		/// <param name="report">The report to render.</param>
		/// <param name="streams">The streams of the rendered report.</param>
		/// <param name="settings">The source of the report's properties.</param>
		/// <param name="cancel">Cancellation token.</param>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings, CancellationToken cancel)
		{
			// Both arguments are required; a null settings collection is allowed and means
			// defaults.
			if (report == null)
			{
				throw new System.ArgumentException(AssemblyResources.Resources.GetString(ResourceKey.ReportNullMessage), "report");
			}
			if (streams == null)
			{
				throw new System.ArgumentException(AssemblyResources.Resources.GetString(ResourceKey.StreamsNullMessage), "streams");
			}
			Settings reportSettings = new Settings();
			if (settings != null)
			{
				reportSettings.DeserializeSettings(settings);
			}

			Settings documentSettings = reportSettings;
			try
			{
				// Uses the report's own font service when it has one, otherwise the global fonts,
				// so line breaking matches the report's fonts.
				var linebreaking = report.GetService(typeof(IFontsFactory)) as IFontsFactory ?? FontsFactory.Instance;
				var textMetrics = new TextMetricsProvider(linebreaking);
				if (documentSettings.IsDocx)
				{
					// A TOC that updates itself needs a macro, so the file is written as docm
					// instead of docx.
					var isMacro = documentSettings.TOCAutoUpdate;
					streams.CreatePrimaryStream("application/word", isMacro ? "docm" : "docx");
					using (var primaryStream = streams.GetPrimaryStream().OpenStream())
					{
						// DOCX rendering reads the raw name/value collection, not the deserialized
						// Settings object.
						var wordSettings = new WordExportSettings(settings);
						DocxRenderer.Render(report, primaryStream, wordSettings,
							new BitmapRenderersFactory(linebreaking), cancel,
							textMetrics);
						// Runs while the primary stream is still open, because encryption rewrites
						// that stream in place.
						Encrypt(primaryStream, documentSettings.SecuritySettings);
					}
				}
				else
				{
					// The web archive path renders into an in-memory provider, then packs
					// everything into a single doc stream.
					if (documentSettings.UseMhtOutput)
					{
						var documentName =
							Path.GetFileNameWithoutExtension(report.Name);
						// For example, a report named "Sales.rdlx" gives "Sales"; an empty name
						// gives "MhtReport".
						if (string.IsNullOrEmpty(documentName))
						{
							documentName = "MhtReport";
						}

						var provider = new MhtStreamProvider(documentName);
						try
						{
							using (var renderer = new WordRenderer(report, provider, documentSettings, new BitmapRenderersFactory(linebreaking), textMetrics))
							{
								renderer.Render(cancel);
							}
						}
						finally
						{
							// The finally block still packs whatever was rendered when rendering
							// throws; the error then reaches the outer catch.
							var mime = documentSettings.WebViewer ? "application/word" : "message/rfc822";
							provider.Finish(streams, mime, "doc");
						}
					}
					else
					{
						using (var renderer = new WordRenderer(report, streams, documentSettings, new BitmapRenderersFactory(linebreaking), textMetrics))
						{
							renderer.Render(cancel);
						}
					}
				}
			}
			catch
			{
				streams.CleanUpOnError();
				throw;
			}
		}

		private static void Encrypt(Stream stream, WordSecurity securitySettings)
		{
			// An empty or null password leaves the document unencrypted.
			if (!string.IsNullOrEmpty(securitySettings.Password))
			{
				using (var inputStream = new MemoryStream())
				{
					// Writes the encrypted copy to a buffer, then overwrites the source from the
					// start and cuts it to the new length, so no bytes of the old content remain
					// past the end.
					EncryptedOpenXmlTools.Export(stream, inputStream, securitySettings.Password);
					stream.Position = 0;
					inputStream.WriteTo(stream);
					stream.SetLength(inputStream.Length);
				}
			}
		}

		/// <summary>Returns a list of required settings.</summary>
		/// <returns>A list of required settings.</returns>
		public ISettings GetSupportedSettings() => GetSupportedSettings(false);

		/// <summary>Returns a list of supported extending settings.</summary>
		/// <returns>A list of supported extending settings.</returns>
		public ISettings GetSupportedSettings(bool fpl) => new Settings { FixedPageLayout = fpl };

		#endregion Public Interface
	}
}
