/*
 * Renders a report into a PDF stream and decides whether an evaluation watermark is added. The
 * constructor stores the fonts, renderers, image converter and line-breaking choice. It then looks
 * for a localized watermark title in a loaded assembly whose public key matches the stored key.
 * Each Export overload leads into the one that takes progress and cancellation. That overload adds
 * the watermark when the report's license level is not a professional one but the settings use a
 * feature that IsPro treats as professional, then passes a stream generator to a document
 * renderer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Pdf.Settings;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
	/// <summary>
	/// PDF
	/// </summary>
	public sealed class PdfExport
	{
		/// <summary>
		/// Falls back to the shared RenderersFactory instance when the constructor receives null.
		/// </summary>
		private readonly Extensibility.Rendering.IRenderersFactory _renderers;
		private readonly IFontsFactory _fonts;
		private readonly IImageConverterService _converterService;

		/// <summary>
		/// Export settings
		/// </summary>
		public struct ExportSettings
		{
			/// <summary>
			/// Converted service
			/// </summary>
			public IImageConverterService ConverterService;
			/// <summary>
			/// Line breaking algorithm
			/// </summary>
			public LineBreakingAlgorithm LineBreaking;
		}
		/// <summary>
		/// Copied from ExportSettings; the obsolete constructor sets only the converter service, so
		/// this is then default(LineBreakingAlgorithm).
		/// </summary>
		private readonly LineBreakingAlgorithm _lineBreaking;

		/// <summary>
		/// Compared against each loaded assembly's public key written as uppercase hex, two digits
		/// per byte, to find the assembly that holds the localized title.
		/// </summary>
		private const string ArPublicKey =
	"0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";

		/// <summary>
		/// Default watermark text; UpdateEvalWaterMarkTitle replaces it only when it finds a
		/// non-empty localized string.
		/// </summary>
		private string _evalWaterMarkTitle = "PDF/A and PDF/UA conformance, PDF digital signature\n" +
											" and related APIs are only applicable with\n Professional Edition of QuaveRen Developer.";

		/// <summary>
		/// An object that allows to the PDF to convert to other formats
		/// </summary>
		[Obsolete("Please don't forget to specify word breaking")]
		public PdfExport(IFontsFactory fonts = null, Extensibility.Rendering.IRenderersFactory factory = null, IImageConverterService converterService = null) : this(fonts, factory, new ExportSettings { ConverterService = converterService })
		{
		}

		/// <summary>
		/// An object that allows to the PDF to convert to other formats
		/// </summary>
		public PdfExport(IFontsFactory fonts, Extensibility.Rendering.IRenderersFactory renderers, ExportSettings settings)
		{
			_fonts = fonts;
			_renderers = renderers ?? RenderersFactory.Instance;
			_converterService = settings.ConverterService;
			_lineBreaking = settings.LineBreaking;
			UpdateEvalWaterMarkTitle();
		}

		/// <summary>
		/// Runs once from the constructor, so the title follows the culture current at
		/// construction, not at export.
		/// </summary>
		private void UpdateEvalWaterMarkTitle()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies()
				.Where(x => string.Join("", x.GetName().GetPublicKey().Select(b => string.Format("{0:X2}", b))) == ArPublicKey)
				.ToArray();
			// The first dot-separated part of the executing assembly's name is the prefix; for a
			// name "Abc.QuaveRen.Export.Pdf.Page" the lookup is for "Abc.QuaveRen.Export.Pdf".
			var currentBrand = Assembly.GetExecutingAssembly().GetName().Name.Split('.').First();
			var assembly = assemblies.FirstOrDefault(x => x.GetName().Name == $"{currentBrand}.QuaveRen.Export.Pdf");
			if (assembly != null)
			{
				var culture = System.Globalization.CultureInfo.CurrentCulture;

				var baseName = $"GrapeCity.QuaveRen.Export.Pdf.Resources";
				var resources = assembly.GetManifestResourceNames().Where(s => s.Contains(".resources")).ToArray();

				// The parent culture name, e.g. "de" for "de-DE", is wrapped in dots so it matches
				// only a whole segment of a resource name.
				var twoLetterName = "." + culture.Parent.Name + ".";
				var fullName = "." + culture.Name + ".";

				// The parent culture is tried before the full one; with culture "de-DE" and a
				// resource containing ".de.", baseName gains the suffix ".de", since Substring
				// drops the trailing dot.
				if (resources.Any(s => s.Contains(twoLetterName)))
				{
					baseName = baseName + twoLetterName.Substring(0, twoLetterName.Length - 1);
				}
				else if (resources.Any(s => s.Contains(fullName)))
				{
					baseName = baseName + fullName.Substring(0, fullName.Length - 1);
				}

				// When neither culture matches, the neutral base name is used and ResourceManager
				// applies its own culture fallback.
				var resourceManager = new ResourceManager(baseName, assembly);
				// A missing key gives null, which the check below treats like an empty title,
				// keeping the default text.
				var title = resourceManager.GetString("PdfProEvaluation", culture);
				if (!string.IsNullOrEmpty(title))
				{
					_evalWaterMarkTitle = title;
				}
			}
		}

		/// <summary>
		/// Export to PDF format
		/// </summary>
		/// <param name="report">Core report structure</param>
		/// <param name="outStream">Output stream</param>
		/// <param name="settings">Pdf settings</param>
		public void Export(Extensibility.Rendering.Components.IReport report, Stream outStream, PdfSettings settings = null)
		{
			Export(report, outStream, null, settings);
		}

		/// <summary>
		/// Export to PDF format
		/// </summary>
		/// <param name="report">Core report structure</param>
		/// <param name="outStream">Output stream</param>
		/// <param name="settings">Pdf settings</param>
		/// <param name="cancel">Break export process using CancellationToken</param>
		public void Export(Extensibility.Rendering.Components.IReport report, Stream outStream, PdfSettings settings = null, CancellationToken cancel = default)
		{
			Export(report, outStream, null, settings, cancel);
		}

		/// <summary>
		/// Export to PDF format
		/// </summary>
		/// <param name="report">Core report structure</param>
		/// <param name="outStream">Output stream</param>
		/// <param name="progress">Message proccess</param>
		/// <param name="settings">Pdf settings</param>
		/// <param name="cancel">Break export process using CancellationToken</param>
		public void Export(Extensibility.Rendering.Components.IReport report, Stream outStream, IProgress<ProgressInfo> progress, PdfSettings settings = null, CancellationToken cancel = default)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (outStream == null) throw new ArgumentNullException(nameof(outStream));
			// A null settings argument is replaced by a fresh PdfSettings, so the code below never
			// sees null settings.
			var stg = settings ?? new PdfSettings();

			// A report licensed as professional never gets the watermark; otherwise it is added
			// only if the settings use a professional feature.
			var needWatermark = !IsPro(report) && IsPro(stg);
			var evalWatermark = needWatermark ? GetProWatermark(_evalWaterMarkTitle) : null;

			// The generator receives both the evaluation watermark (possibly null) and the user's
			// watermark, and is disposed after rendering even if rendering throws.
			using (var generator = new PdfStreamGenerator(outStream, _renderers, stg, _fonts, evalWatermark, stg.Watermark, _converterService, _lineBreaking))
			{
				var renderer = new DocumentRenderer(report, generator, cancel, stg.ForceLayoutInBackground);
				// When PrintOnOpen is set, the target becomes Paper instead of stg.Target, which
				// the settings constructor sets to Export.
				renderer.Render(stg.RenderingInfo.PrintOnOpen ? PageReportModel.TargetDeviceKind.Paper : stg.Target, true, stg.PageSettings, progress, stg.Watermark, report.EvaluationPosition, null);
			}
		}

		private static bool IsPro(Extensibility.Rendering.Components.IReport report)
		{
			// ProfessionalTrial also counts as professional, so trial-licensed reports get no
			// evaluation watermark.
			return report.LicenseLevel == Extensibility.Rendering.Components.LicenseLevel.Professional || report.LicenseLevel == Extensibility.Rendering.Components.LicenseLevel.ProfessionalTrial;
		}

		private static bool IsPro(PdfSettings pdfSettings)
		{
			// Any one of these is enough: a signing certificate, a version above Pdf17,
			// non-default viewer preferences for that version, or at least one metadata entry or
			// attachment.
			return pdfSettings.SigningInfo.Certificate != null
					|| pdfSettings.RenderingInfo.Version > PdfVersion.Pdf17
					|| !IsDefault(pdfSettings.ViewerPreferences, pdfSettings.RenderingInfo.Version)
					|| pdfSettings.AdditionalMetadata.Any()
					|| pdfSettings.Attachments.Any();
		}

		private static bool IsDefault(ViewerPreferences viewerPreferences, PdfVersion version)
		{
			// Versions up to Pdf15 and both PDF/A-1 variants count as default whatever is set.
			// Pdf16 checks only page scaling. Every other version also needs Simplex duplex, no
			// paper source by page size, an empty page range and one copy. For example,
			// NumberOfCopies = 2 with Pdf17 returns false.
			switch (version)
			{
				case PdfVersion.Pdf12:
				case PdfVersion.Pdf13:
				case PdfVersion.Pdf14:
				case PdfVersion.Pdf15:
				case PdfVersion.PdfA1b:
				case PdfVersion.PdfA1a:
					return true;
				case PdfVersion.Pdf16:
					return viewerPreferences.PageScaling == PageScaling.Default;
				default:
					return (viewerPreferences.PageScaling == PageScaling.Default)
							&& (viewerPreferences.DuplexMode == DuplexMode.Simplex)
							&& (viewerPreferences.PaperSourceByPageSize == false)
							&& string.IsNullOrEmpty(viewerPreferences.PrintPageRange)
							&& (viewerPreferences.NumberOfCopies == 1);
			}
		}

		private static WatermarkSettings GetProWatermark(string title)
		{
			// Only angle and title are set; every other property keeps its WatermarkSettings
			// default.
			return new WatermarkSettings
			{
				Angle = 45f,
				Title = title
			};
		}
	}
}
