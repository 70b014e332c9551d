/*
 * Exports a report as a Word package written into the caller's stream. Every public overload ends
 * in RenderImpl. It checks the DPI settings, fetches the page report model through the report's
 * service provider, and then runs a fixed series of writers on one WordprocessingDocument:
 * numbering, document-level parts, the main body, VBA macros, custom and document properties, and
 * compatibility settings. A cancellation during that series is swallowed, and the stream is always
 * handed to TemplatesPatcher once the package is disposed.
 */
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Core.Export.Word.Page.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.IO;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Drawing;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
	public static class DocxRenderer
	{
		public static void Render(IReport report, Stream stream, WordExportSettings wordSettings, IRenderersFactory renderersFactory)
		{
			// Uses no cancellation and no font name resolver.
			Render(report, stream, wordSettings, renderersFactory, CancellationToken.None, null);
		}
		public static void Render(IReport report, Stream stream, WordExportSettings wordSettings, IRenderersFactory renderersFactory, CancellationToken cancel, IFontNameResolver fontNameResolver)
		{
			RenderImpl(report, stream, wordSettings, renderersFactory, cancel, fontNameResolver);						
		}

		[Obsolete("Do not use this overload. Use the overload with IFontNameResolver")]
		public static void Render(IReport report, Stream stream, WordExportSettings wordSettings, IRenderersFactory renderersFactory, CancellationToken cancel)
		{
			RenderImpl(report, stream, wordSettings, renderersFactory, cancel);
		}
		private static void RenderImpl(IReport report, Stream stream, WordExportSettings wordSettings, IRenderersFactory renderersFactory, CancellationToken cancel, IFontNameResolver fontNameResolver = null)
		{
			// Runs before the package exists, so a DpiX or DpiY of zero or less throws before
			// anything reaches the stream.
			new Validator().ValidateAndTrow(wordSettings);

			// The "as" cast gives null when the service returned is not a Report.
			var pageReport = ((IServiceProvider)report).GetService(typeof(Report)) as Report;

			// Turning on TOC auto-update makes the package the macro-enabled document type.
			bool macroEnabled = wordSettings.TOCAutoUpdate;
			try
			{
				using (WordprocessingDocument package = CreateDocument(stream, macroEnabled))
				{
					NumberingBuilder.BuildNumbering(package, report, pageReport);
					DocumentWriter.Write(package, report, pageReport, fontNameResolver);
					// The cast through object turns the interface into ReportBase, and it throws
					// InvalidCastException at run time if the report is not one.
					MainDocumentWriter.Write(package, (ReportBase)(object)report, wordSettings, renderersFactory, cancel, fontNameResolver);
					VbaMacroEmbedder.Write(package, wordSettings);
					CustomDocXProperties.Write(package, wordSettings);
					DocumentPropertiesWriter.Write(package, wordSettings);
					CompatibilityWriter.Write(package, wordSettings);

				}
			}
			catch (OperationCanceledException)
			{ }
			// Runs only after the using block has disposed the package, including after a
			// swallowed cancellation.
			TemplatesPatcher.Patch(stream);
		}

		private static WordprocessingDocument CreateDocument(Stream stream, bool macroEnabled)
		{
			var documentType = macroEnabled ? WordprocessingDocumentType.MacroEnabledDocument : WordprocessingDocumentType.Document;
			// With autoSave, the package writes its parts to the stream when it is disposed.
			var package = WordprocessingDocument.Create(stream, documentType, autoSave: true);
			package.AddMainDocumentPart().Document = new Document();
			return package;
		}

		private class Validator : GrapeCity.QuaveRen.Rendering.Tools.ValidatorBase<WordExportSettings>
		{
			public Validator()
			{
				RuleFor(s => s.DpiX).GreaterThan(0, "'DpiX' must be greater than 0");
				RuleFor(s => s.DpiY).GreaterThan(0, "'DpiY' must be greater than 0");
			}
		}
	}
}
