/*
 * Builds a PDF from rendered report pages through the IGenerator interface. Init creates and
 * configures one EldeRaDocument from the settings: conformance level, metadata, viewer
 * preferences, encryption and tagging. NewPage adds a page and returns a drawing canvas for it,
 * and the outline, bookmark and link methods then attach navigation to pages that already exist.
 * Incoming page numbers are 1-based and become 0-based page indexes, and vertical positions are
 * flipped from the report's top-down space into PDF's bottom-up space. The image manager, fonts,
 * metrics provider and tag writer are built in Init and shared by every page canvas. Dispose must
 * come last, because it writes or finishes the output and releases that shared state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Numerics;
using System.Threading;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Export.RDF;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Export.Pdf.EldeRa
{
	internal sealed class PdfGenerator : IGenerator, IWatermarkSupported
	{
		private const string DefaultUaTitle = "QuaveRen Pdf Export";
		private const int PointsPerInch = 72;
		private readonly Stream _outputStream;
		private readonly IRenderersFactory _renderersFactory;
		/// <summary>
		/// Set from the settings in the constructor, then replaced in Init by the report's license
		/// level. It decides font style emulation, whether the never-embed list is read, and
		/// whether input fields are added.
		/// </summary>
		private bool _proLicense;
		private readonly RenderingInfo _renderingInfo;
		private readonly DocumentInfo _documentInfo;
		private readonly SecurityInfo _securityInfo;
		private readonly ViewerPreferences _viewerPreferences;
		private readonly SigningInfo _signingInfo;
		/// <summary>
		/// Created in Init and passed to every page canvas. Dispose disposes it and clears it.
		/// </summary>
		private ImageManager _images;
		private IFontsFactory _fonts;
		private readonly IImageConverterService _converterService;
		private readonly LineBreakingAlgorithm _lineBreaking;
		private ITextMetricsProvider _metricsProvider;
		private WatermarkSettings _signingWatermark;
		private WatermarkSettings _contentWatermark;
		/// <summary>
		/// Holds font family names, filled only for professional licenses. When it is null, Dispose
		/// leaves every font's embed mode as it is.
		/// </summary>
		private HashSet<string> _notEmbeddedFonts;
		/// <summary>
		/// Keyed by the caller's outline key, so a later StartOutline can find its parent node.
		/// </summary>
		private readonly IDictionary<string, OutlineNode> _outlines = new Dictionary<string, OutlineNode>();
		/// <summary>
		/// Link destination names already handed out by BookmarkGoTo, used to keep each name
		/// unique.
		/// </summary>
		private readonly HashSet<string> _bookmarks = new HashSet<string>();
		private InputFieldManager _inputFieldManager;
		private EldeRaDocument _document;
		private PdfTagsWriter _tags;
		public readonly List<AdditionalMetadataInfo> _additionalMetadata;
		public readonly List<AttachmentInfo> _attachments;
		internal const string LicenseKey = "<LICENSE_KEY>";
		/// <summary>
		/// A certificate turns signing on. Signing switches off streaming in Init and Dispose, and
		/// it also switches off delayed content.
		/// </summary>
		private bool _signPdf => _signingInfo.Certificate != null;

		public PdfGenerator(Stream outputStream, IRenderersFactory renderersFactory, PdfSettings settings,
			IFontsFactory fonts, WatermarkSettings watermark, WatermarkSettings contentWatermark, IImageConverterService converterService, LineBreakingAlgorithm lineBreaking)
		{
			_outputStream = outputStream;
			// A null factory falls back to the shared instance.
			_renderersFactory = renderersFactory ?? RenderersFactory.Instance;
			_renderingInfo = settings.RenderingInfo;
			_documentInfo = settings.DocumentInfo;
			_securityInfo = settings.SecurityInfo;
			_viewerPreferences = settings.ViewerPreferences;
			_signingInfo = settings.SigningInfo;
			_fonts = fonts ?? FontsFactory.Instance;
			_converterService = converterService;
			_lineBreaking = lineBreaking;
			_signingWatermark = watermark;
			_contentWatermark = contentWatermark;
			_proLicense = settings.ProfessionalEdition;
			_additionalMetadata = settings.AdditionalMetadata;
			_attachments = settings.Attachments;
		}

		/// <summary>
		/// All output is written here. With OptimizeLargeDocument and no certificate the pages were already streamed
		/// since Init, so only EndDoc runs and the font overrides, merges and signing below are
		/// skipped. Otherwise fonts are adjusted and other PDFs merged before the single save or
		/// sign.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_document != null)
			{
				if (_renderingInfo.OptimizeLargeDocument && !_signPdf)
				{
					_document.EndDoc();
				}
				else
				{
					if (_renderingInfo.EmbedFonts != FontEmbedding.All)
					{
						foreach (var font in _document.FontHandlers)
						{
							// Matching is by family name. Only the families listed in the
							// never-embed set are forced to Never.
							if (_notEmbeddedFonts != null && _notEmbeddedFonts.Contains(font.Font.FontFamilyName))
							{
								font.EmbedMode = FontEmbedMode.Never;
							}
						}
					}
					else
					{
						// When all fonts are to be embedded, every handler is set to AllText,
						// whatever mode it had during rendering.
						foreach (var font in _document.FontHandlers)
						{
							font.EmbedMode = FontEmbedMode.AllText;
						}
					}
					if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddBeforeReport))
					{
						using (var fs = new FileStream(Path.Combine(_documentInfo.DocumentToAddBeforeReport), FileMode.Open, FileAccess.Read))
						{
							// The leading PDF is loaded into a separate document and merged in at
							// Index 0, copying its embedded files, form fields, outlines and
							// structure tree.
							var documentToAdd = NewPdf();
							documentToAdd.Load(fs);
							var mergeDocumentOptions = new MergeDocumentOptions
							{
								Index = 0,
								CopyDocumentLevelEmbeddedFiles = true,
								CopyFields = true,
								OutlineMergeMode = OutlineMergeMode.CopyAsFirstChild,
								DestinationOutlines = _document.Outlines,
								MergeStructTree = true,
							};
							// The report's existing structure-tree children are passed as
							// destination items so the merged tag structure is joined to them.
							foreach (var item in _document.StructTreeRoot.Children)
							{
								mergeDocumentOptions.DestinationStructTreeItems.Add(item);
							}
							_document.MergeWithDocument(documentToAdd, mergeDocumentOptions);
						}
					}
					if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddAfterReport))
					{
						using (var fs = new FileStream(Path.Combine(_documentInfo.DocumentToAddAfterReport), FileMode.Open, FileAccess.Read))
						{
							var documentToAdd = NewPdf();
							documentToAdd.Load(fs);
							// Same merge as above, but with Index -1 for the document that follows
							// the report.
							var mergeDocumentOptions = new MergeDocumentOptions
							{
								Index = -1,
								CopyDocumentLevelEmbeddedFiles = true,
								CopyFields = true,
								OutlineMergeMode = OutlineMergeMode.CopyAsFirstChild,
								DestinationOutlines = _document.Outlines,
								MergeStructTree = true,
							};
							foreach (var item in _document.StructTreeRoot.Children)
							{
								mergeDocumentOptions.DestinationStructTreeItems.Add(item);
							}
							_document.MergeWithDocument(documentToAdd, mergeDocumentOptions);
						}
					}
					// When signing, the signer writes to the output stream. Save is used only when
					// there is no certificate.
					if (_signPdf)
					{
						PdfSigner.Sign(_document, _signingInfo, _outputStream, _fonts);
					}
					else
					{
						_document.Save(_outputStream, _renderingInfo.Linearization);
					}
				}

				// Clearing the document makes a second Dispose skip all writing.
				_document = null;
			}

			// These releases run whether or not a document was ever created.
			_notEmbeddedFonts = null;
			_signingWatermark = null;
			_outlines.Clear();
			_bookmarks.Clear();
			_fonts = null;
			_metricsProvider = null;
			if (_images != null)
			{
				_images.Dispose();
				_images = null;
			}
		}

		/// <summary>
		/// Delayed content needs the whole document kept in memory until Dispose. A streamed or
		/// signed document does not allow that.
		/// </summary>
		bool IGenerator.IsDelayedContentSupported => !_renderingInfo.OptimizeLargeDocument && !_signPdf;
		bool IGenerator.ProfessionalEdition => _proLicense;
		InteractivityType IGenerator.InteractivitySupport => InteractivityType.Full;
		ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;
		IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

		private EldeRaDocument NewPdf() => new EldeRaDocument(LicenseKey);

		void IGenerator.Init(IReport report)
		{
			// Only Ultimate and Professional count as professional. The local copy keeps the rest
			// of Init readable.
			var pro = _proLicense = report.LicenseLevel == LicenseLevel.Ultimate || report.LicenseLevel == LicenseLevel.Professional;

			// PDF/A-1 does not allow transparency, so for both A-1 levels images are flattened
			// onto white by NoTransparencyImageManager.
			_images = _renderingInfo.Version == PdfVersion.PdfA1a || _renderingInfo.Version == PdfVersion.PdfA1b
				? new NoTransparencyImageManager(_converterService)
				: new ImageManager(_converterService);

			// The never-embed list is parsed against the available fonts for professional licenses
			// only. Otherwise it stays null.
			_notEmbeddedFonts = pro ? new HashSet<string>(_renderingInfo.NeverEmbedFonts.ParseNeverEmbedFonts(_fonts)) : null;

			// The same style emulation choice (no emulation for professional, Akzidenz otherwise)
			// is passed to each canvas in NewPage, so measuring and drawing agree.
			_metricsProvider =
			   new TextMetricsProvider(_fonts, new TextMetricsProvider.TextSettings
			   {
				   LineBreaking = _lineBreaking,
				   FontStyleEmulation = pro ? EmulateFontStyle.NotEmulate : EmulateFontStyle.Akzidenz
			   });
			_document = NewPdf();
			// The tag writer exists only for tagged output. Elsewhere _tags stays null, and the ?.
			// calls below skip tagging.
			if (IsTagged)
			{
				_tags = new PdfTagsWriter(_document);
			}

			_document.CompressionLevel = _renderingInfo.Compression;
			// JPEG quality is fixed at the maximum.
			_document.ImageOptions.JpegQuality = 100;
			_document.FontEmbedMode = GetEmbedMode(_renderingInfo.EmbedFonts);
			_document.PdfVersion = GetPdfVersion(_renderingInfo.Version);
			_document.ConformanceLevel = GetConformanceLevel(_renderingInfo.Version);
			// Merging other PDFs is refused for PDF/A and PDF/UA. It fails here, before any page
			// is rendered, rather than at Dispose.
			if (IsPdfA || IsPdfUA)
			{
				if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddBeforeReport))
				{
					throw new InvalidOperationException("Resources.DocumentToAddBeforeReportException");
				}
				if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddAfterReport))
				{
					throw new InvalidOperationException("Resources.DocumentToAddAfterReportException");
				}
			}
			// PDF/UA output is marked and gets a title shown in the viewer. A missing title falls
			// back to Application, then to DefaultUaTitle. This changes the shared DocumentInfo
			// settings object.
			if (IsPdfUA)
			{
				_document.MarkInfo.Marked = true;
				_document.Metadata.PdfUa = 1;
				if (string.IsNullOrEmpty(_documentInfo.Title))
				{
					_documentInfo.Title = !string.IsNullOrEmpty(_documentInfo.Application) ? _documentInfo.Application : DefaultUaTitle;
				}
				_document.Metadata.Title = _documentInfo.Title;
				_viewerPreferences.DisplayTitle = true;
				// The language comes from the report culture first, then the current thread
				// culture, then en-US.
				_document.Lang = (PdfLang)(!string.IsNullOrEmpty(report.Culture.Name) ? report.Culture.Name : Thread.CurrentThread.CurrentCulture?.Name ?? "en-US");
			}

			// Auto-print on open is not set for PDF/A or PDF/UA even when requested.
			if (_renderingInfo.PrintOnOpen && !IsPdfA && !IsPdfUA)
			{
				_document.OpenAction = new ActionNamed("Print");
			}

			// Author is stored in the document info and added to the metadata creators in one
			// expression. Application fills four producer and creator fields the same way.
			_document.Metadata.Creators.Add(_document.DocumentInfo.Author = _documentInfo.Author);
			_document.Metadata.Keywords.AddRange(_documentInfo.Keywords.ParseKeywords());
			_document.Metadata.CreatorTool = _document.Metadata.Producer =
				_document.DocumentInfo.Creator = _document.DocumentInfo.Producer = _documentInfo.Application;
			// Local time, not UTC.
			_document.DocumentInfo.CreationDate = DateTime.Now;
			_document.DocumentInfo.Keywords = _documentInfo.Keywords;
			_document.DocumentInfo.Subject = _documentInfo.Subject;
			_document.DocumentInfo.Title = _documentInfo.Title;
			_document.ViewerPreferences.CenterWindow = _viewerPreferences.CenterWindow;
			_document.ViewerPreferences.DisplayDocTitle = _viewerPreferences.DisplayTitle;
			_document.ViewerPreferences.FitWindow = _viewerPreferences.FitWindow;
			_document.ViewerPreferences.HideMenubar = _viewerPreferences.HideMenubar;
			_document.ViewerPreferences.HideToolbar = _viewerPreferences.HideToolbar;
			_document.ViewerPreferences.HideWindowUI = _viewerPreferences.HideWindowUI;
			_document.ViewerPreferences.PageMode = _viewerPreferences.DisplayMode;

			// PDF 1.6 gets only print scaling. PDF 1.7, 2.0, PDF/A-2, PDF/A-3 and PDF/UA also get
			// duplex, copies, tray choice and page range. Other versions get none of these print
			// settings.
			if (_renderingInfo.Version == PdfVersion.Pdf16)
			{
				_document.ViewerPreferences.PrintScaling = _viewerPreferences.PageScaling != PageScaling.None ?
					GrapeCity.Documents.Pdf.PrintScaling.AppDefault : GrapeCity.Documents.Pdf.PrintScaling.None;
			}
			else if (_renderingInfo.Version == PdfVersion.Pdf17 || _renderingInfo.Version == PdfVersion.Pdf20 ||
				IsPdfA2 || IsPdfA3 || IsPdfUA)
			{
				_document.ViewerPreferences.Duplex = _viewerPreferences.DuplexMode;
				_document.ViewerPreferences.NumCopies = _viewerPreferences.NumberOfCopies;
				_document.ViewerPreferences.PrintScaling = _viewerPreferences.PageScaling != PageScaling.None ?
					GrapeCity.Documents.Pdf.PrintScaling.AppDefault : GrapeCity.Documents.Pdf.PrintScaling.None;
				_document.ViewerPreferences.PickTrayByPDFSize = _viewerPreferences.PaperSourceByPageSize;
				// A blank page range is left unset rather than parsed.
				if (!string.IsNullOrWhiteSpace(_viewerPreferences.PrintPageRange))
				{
					_document.ViewerPreferences.PrintPageRange = new OutputRange(_viewerPreferences.PrintPageRange);
				}
			}

			// Encryption uses the revision 6 handler with AES. The three permission groups are
			// mapped from the single flags value by the helpers below.
			if (_securityInfo != null && _securityInfo.Encrypt)
			{
				_document.Security.EncryptHandler = new StandardSecurityHandlerRev6
				{
					EncryptMetadata = _securityInfo.Encrypt,
					EncryptStreams = _securityInfo.Encrypt,
					EncryptStrings = _securityInfo.Encrypt,
					EncryptionAlgorithm = EncryptionAlgorithm.AES,
					OwnerPassword = _securityInfo.OwnerPassword,
					UserPassword = _securityInfo.UserPassword,
					PrintingPermissions = GetPrintingPermissions(_securityInfo.Permissions),
					EditingPermissions = GetEditingPermissions(_securityInfo.Permissions),
					CopyContentPermissions = GetCopyContentPermissions(_securityInfo.Permissions)
				};
			}

			if (_additionalMetadata != null)
			{
				_document.SetAdditionalMetadata(_additionalMetadata);
			}
			if (_attachments != null)
			{
				_document.SetAttachments(_attachments);
			}

			// When streaming, writing starts now and pages go out as they are produced. That is
			// why delayed content is not supported in this mode.
			if (_renderingInfo.OptimizeLargeDocument && !_signPdf)
			{
				_document.StartDoc(_outputStream);
			}
			// Created last, after the document is fully configured, and used by the canvas
			// callback in NewPage.
			_inputFieldManager = new InputFieldManager(_document, _fonts);
		}

		IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF size)
		{
			var page = _document.NewPage();
			// Tab order follows the structure tree, which matches the tags written for links and
			// fields.
			page.AnnotationsTabsOrder = AnnotationsTabsOrder.Structure;
			page.Size = size.ToSize();
			((IWatermarkSupported)this)?.AddWatermark<WatermarkAnnotation>(_contentWatermark, page.Size, (w) => { page.Annotations.Add(w); });
			((IWatermarkSupported)this)?.AddWatermark<WatermarkAnnotation>(_signingWatermark, page.Size, (w) => { page.Annotations.Add(w); });
			// The canvas calls this back for each input field it draws. Fields are added only for
			// professional licenses, and each resulting widget is tagged when tagging is on.
			var canvas = PdfGraphicsCanvas.Create(page, _images, _fonts, _lineBreaking, _tags, IsTagged, IsPdfA1, _proLicense, _proLicense ? EmulateFontStyle.NotEmulate : EmulateFontStyle.Akzidenz, (rect, field) =>
			{
				if (_proLicense)
				{
					foreach (var annotation in _inputFieldManager.AddInputToPage(pageNumber, rect, field).Widgets)
					{
						_tags?.AddInputField(page, annotation, field.Name, annotation.Rect);
					}
				}
			});
			// Clips drawing to the page rectangle at the origin, so nothing lands outside the
			// page.
			canvas.IntersectClip(new RectangleF(PointF.Empty, size));
			return canvas;
		}

		/// <summary>
		/// Only the a and u levels of PDF/A, plus PDF/UA, are tagged. The b levels are not.
		/// </summary>
		internal bool IsTagged => _renderingInfo.Version == PdfVersion.PdfA1a || _renderingInfo.Version == PdfVersion.PdfA2a || _renderingInfo.Version == PdfVersion.PdfA2u || _renderingInfo.Version == PdfVersion.PdfA3a || _renderingInfo.Version == PdfVersion.PdfA3u || IsPdfUA;
		internal bool IsPdfA => IsPdfA1 || IsPdfA2 || IsPdfA3;
		internal bool IsPdfA1 => _renderingInfo.Version == PdfVersion.PdfA1a || _renderingInfo.Version == PdfVersion.PdfA1b;
		internal bool IsPdfA2 => _renderingInfo.Version == PdfVersion.PdfA2a || _renderingInfo.Version == PdfVersion.PdfA2u || _renderingInfo.Version == PdfVersion.PdfA2b;
		internal bool IsPdfA3 => _renderingInfo.Version == PdfVersion.PdfA3a || _renderingInfo.Version == PdfVersion.PdfA3u || _renderingInfo.Version == PdfVersion.PdfA3b;
		internal bool IsPdfUA => _renderingInfo.Version == PdfVersion.PdfUA1;

		void IGenerator.StartOutline(string key, string parentKey, int targetPage, RectangleF targetArea, string name)
		{
			// The top position is flipped from the report's top edge: with a page height of 792
			// and an area top of 72 after ToValue, the destination top is 720.
			var outline = new OutlineNode(name, new DestinationXYZ(targetPage - 1, left: targetArea.Left.ToValue(),/* top:*/ _document.Pages[targetPage - 1].Size.Height - targetArea.Top.ToValue()), false);
			// If the parent key is not yet registered, the node becomes a top-level outline.
			if (_outlines.TryGetValue(parentKey, out var parent))
			{
				parent.Children.Add(outline);
			}
			else
			{
				_document.Outlines.Add(outline);
			}
			// A repeated key replaces the stored node, so later children attach to the newest
			// node.
			_outlines[key] = outline;
		}

		void IGenerator.EndOutline(string key)
		{

		}

		void IGenerator.AddBookmark(string key, int sourcePage, RectangleF sourceArea, int targetPage, RectangleF targetArea)
		{
			// The name is page plus key, for example page 3 and key A gives 3_A. On a collision
			// the page prefix is dropped and a counter from 2 is used: A_2, A_3.
			var bookmarkName = sourcePage.ToString() + "_" + key;
			int counter = 2;
			while (_document.NamedDestinations.ContainsKey(bookmarkName))
			{
				bookmarkName = key + "_" + (counter++).ToString();
			}
			float y = targetArea.Top.ToValue();
			// Converts the area top into PDF's bottom-up coordinate, measured on the target page.
			var height = (_document.Pages[targetPage - 1].Size.Height - y); //convert to pdf's coordinates
			var x = targetArea.Left.ToValue();

			_document.NamedDestinations.Add(bookmarkName, new DestinationXYZ(targetPage - 1, left: x,/* top:*/ height));
		}

		void IGenerator.BookmarkGoTo(string key, int sourcePage, RectangleF sourceArea)
		{
			// Links for pages not yet created are ignored.
			if (sourcePage > _document.Pages.Count)
			{
				return;
			}
			// Uses the same naming scheme as AddBookmark, but uniqueness is checked against
			// _bookmarks, the names this method has already issued.
			var bookmark = sourcePage.ToString() + "_" + key;
			int counter = 2;
			while (_bookmarks.Contains(bookmark))
			{
				bookmark = key + "_" + (counter++).ToString();
			}
			_bookmarks.Add(bookmark);

			var rect = sourceArea.ToRect();
			// The Print flag makes the link annotation appear in printed output as well.
			var link = new LinkAnnotation(rect, new DestinationRef(bookmark, null)) { Flags = AnnotationFlags.Print };
			_document.Pages[sourcePage - 1].Annotations.Add(link);
			_tags?.AddLink(_document.Pages[sourcePage - 1], link, bookmark, rect);
		}

		void IGenerator.UrlGoTo(string link, int sourcePage, RectangleF sourceArea)
		{
			if (sourcePage > _document.Pages.Count)
			{
				return;
			}

			var rect = sourceArea.ToRect();
			// The link is escaped first so the URI action gets an encoded address.
			link = EncodeUrl(link);
			var linkAnnotation = new LinkAnnotation(rect, new ActionURI(link));
			linkAnnotation.Flags = AnnotationFlags.Print;
			var annotation = linkAnnotation;
			_document.Pages[sourcePage - 1].Annotations.Add(annotation);
			_tags?.AddLink(_document.Pages[sourcePage - 1], annotation, link, rect);
		}

		void IGenerator.DrillthroughGoTo(string reportName, IDictionary<string, object> parameters, int sourcePage, RectangleF sourceArea)
		{
		}

		void IGenerator.FinishLinks()
		{
		}

		void IGenerator.AddToggle(string key, int sourcePage, RectangleF sourceArea)
		{
		}
		void IGenerator.AddSorting(string key, int sourcePage, RectangleF sourceArea)
		{
		}

		/// <summary>
		/// Non-PDF/A versions, including PDF/UA, get the Default conformance level.
		/// </summary>
		private static PdfAConformanceLevel GetConformanceLevel(PdfVersion pdfVersion)
		{
			switch (pdfVersion)
			{
				case PdfVersion.PdfA1a:
					return PdfAConformanceLevel.A1a;
				case PdfVersion.PdfA1b:
					return PdfAConformanceLevel.A1b;
				case PdfVersion.PdfA2a:
					return PdfAConformanceLevel.A2a;
				case PdfVersion.PdfA2b:
					return PdfAConformanceLevel.A2b;
				case PdfVersion.PdfA2u:
					return PdfAConformanceLevel.A2u;
				case PdfVersion.PdfA3a:
					return PdfAConformanceLevel.A3a;
				case PdfVersion.PdfA3b:
					return PdfAConformanceLevel.A3b;
				case PdfVersion.PdfA3u:
					return PdfAConformanceLevel.A3u;
				default:
					return PdfAConformanceLevel.Default;
			}
		}

		/// <summary>
		/// PDF/A-1 maps to 1.4, and PDF/A-2, PDF/A-3 and PDF/UA map to 1.7. Any unlisted value
		/// falls back to 1.4.
		/// </summary>
		private static string GetPdfVersion(PdfVersion pdfVersion)
		{
			switch (pdfVersion)
			{
				case PdfVersion.Pdf12:
					return "1.2";
				case PdfVersion.Pdf13:
					return "1.3";
				case PdfVersion.Pdf14:
				case PdfVersion.PdfA1b:
				case PdfVersion.PdfA1a:
					return "1.4";
				case PdfVersion.Pdf15:
					return "1.5";
				case PdfVersion.Pdf16:
					return "1.6";
				case PdfVersion.Pdf17:
				case PdfVersion.PdfA2b:
				case PdfVersion.PdfA2u:
				case PdfVersion.PdfA2a:
				case PdfVersion.PdfA3b:
				case PdfVersion.PdfA3u:
				case PdfVersion.PdfA3a:
				case PdfVersion.PdfUA1:
					return "1.7";
				case PdfVersion.Pdf20:
					return "2.0";
				default:
					return "1.4";
			}
		}

		/// <summary>
		/// Any mode other than All or None embeds whole fonts.
		/// </summary>
		private static FontEmbedMode GetEmbedMode(FontEmbedding fontEmbedding)
		{
			switch (fontEmbedding)
			{
				case FontEmbedding.All:
					return FontEmbedMode.AllText;
				case FontEmbedding.None:
					return FontEmbedMode.Never;
				default:
					return FontEmbedMode.WholeFont;
			}
		}

		/// <summary>
		/// Copying is allowed if either AllowCopy or AllowAccessibleReaders is set, and denied only
		/// when both are clear.
		/// </summary>
		private static CopyContentPermissions GetCopyContentPermissions(PdfPermissions permissions)
		{
			if ((permissions & PdfPermissions.AllowCopy) == 0 && (permissions & PdfPermissions.AllowAccessibleReaders) == 0)
			{
				return CopyContentPermissions.Deny;
			}
			return CopyContentPermissions.Allow;
		}

		private static EditingPermissions GetEditingPermissions(PdfPermissions permissions)
		{
			// Each matching permission flag adds one editing right. No flags leaves None.
			var editingPermissions = EditingPermissions.None;
			if ((permissions & PdfPermissions.AllowAssembly) != 0)
			{
				editingPermissions = editingPermissions | EditingPermissions.AllowPageAssembly;
			}
			if ((permissions & PdfPermissions.AllowFillIn) != 0)
			{
				editingPermissions = editingPermissions | EditingPermissions.AllowForm;
			}
			if ((permissions & PdfPermissions.AllowModifyAnnotations) != 0)
			{
				editingPermissions = editingPermissions | EditingPermissions.AllowAnnotations;
			}
			if ((permissions & PdfPermissions.AllowModifyContents) != 0)
			{
				editingPermissions = editingPermissions | EditingPermissions.AllowEditing;
			}
			return editingPermissions;
		}

		/// <summary>
		/// Printing is all or nothing, decided by AllowPrint alone.
		/// </summary>
		private static PrintingPermissions GetPrintingPermissions(PdfPermissions permissions)
		{
			if ((permissions & PdfPermissions.AllowPrint) == 0)
			{
				return PrintingPermissions.Deny;
			}
			return PrintingPermissions.Allow;
		}

		/// <summary>
		/// A well-formed string is returned unchanged, and so is one that does not parse as a Uri.
		/// Otherwise the parsed form is escaped unless it was already user-escaped, so a space
		/// becomes %20.
		/// </summary>
		private static string EncodeUrl(string link)
		{
			if (Uri.IsWellFormedUriString(link, UriKind.RelativeOrAbsolute))
			{
				return link;
			}
			if (!Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out Uri uri))
			{
				return link;
			}
			string encodedUrl = uri.ToString();
			if (!uri.UserEscaped)
			{
				encodedUrl = Uri.EscapeUriString(encodedUrl);
			}
			return encodedUrl;
		}
		/// <summary>
		/// Used for PDF/A-1 output, where every image is flattened onto white.
		/// </summary>
		class NoTransparencyImageManager : ImageManager
		{
			private readonly IImageConverterService _converterService;

			/// <summary>
			/// The base class gets no converter because conversion happens in LoadGcImage here.
			/// </summary>
			public NoTransparencyImageManager(IImageConverterService converterService = null) : base(null) => _converterService = converterService;

			protected override GrapeCity.Documents.Drawing.IImage LoadGcImage(ImageInfo image, string cacheId)
			{
				// Falls back to the original image when there is no converter or it returns null.
				image = _converterService?.Convert(image) ?? image;
				var converted = new GcBitmap();
				converted.ApplyLicenseKey(LicenseKey);
				converted.Load(image.Stream);
				// Transparent areas become white so the image carries no transparency.
				converted.ConvertToOpaque(Color.White);
				return converted;
			}
		}

		void IWatermarkSupported.AddWatermark<T>(WatermarkSettings settings, SizeF pageSize, Action<T> processWatermark)
		{
			// Null settings or an empty title add no watermark.
			if (string.IsNullOrEmpty(settings?.Title))
			{
				return;
			}

			var rect = new RectangleF(PointF.Empty, pageSize);
			var textFormat = new TextFormat()
			{
				ForeColor = settings.Color,
				FontSize = settings.Font.Size,
				FontBold = settings.Font.Weight.HasFlag(GrapeCity.QuaveRen.Drawing.FontWeight.Bold),
				Underline = settings.Font.Decoration.HasFlag(FontDecoration.Underline),
				DoubleUnderline = settings.Font.Decoration.HasFlag(FontDecoration.DoubleUnderline),
				Strikethrough = settings.Font.Decoration.HasFlag(FontDecoration.Strikethrough),
				FontItalic = settings.Font.Style.HasFlag(GrapeCity.QuaveRen.Drawing.FontStyle.Italic),
				TreatHyphenMinusAsHyphen = _lineBreaking == LineBreakingAlgorithm.GraphemeClusters
			};
			// Uses the first matching font when one is found. Otherwise only the family name is
			// set.
			var fonts = _fonts.GetFonts(settings.Font);
			if (fonts.Count > 0)
			{
				textFormat.Font = fonts[0];
			}
			else
			{
				textFormat.FontName = settings.Font.Family;
			}

			var watermark = new WatermarkAnnotation()
			{
				Name = "Watermark",
				Text = settings.Title,
				Contents = settings.Title,
				Rect = rect,
				TextFormat = textFormat,
				LockedContents = true,
				Locked = true
			};
			if (settings.PrintOnly)
			{
				// Print-only watermarks are hidden on screen and appear only when printed.
				watermark.Flags = AnnotationFlags.NoView | AnnotationFlags.Print;
			}

			// The annotation is handed to the caller before its appearance is built. The cast
			// gives null if T is not compatible with WatermarkAnnotation.
			processWatermark(watermark as T);

			// Rotates about the page centre by 2π minus the angle in radians. For example, an
			// angle of 90 gives 3π/2.
			var transform = Matrix3x2.CreateRotation((float)(2 * Math.PI - settings.Angle * Math.PI / 180), new System.Numerics.Vector2(pageSize.Width / 2, pageSize.Height / 2));

			var text = watermark.CreateAppearanceContentStream();
			var graphics = text.Graphics;
			var append = new GrapeCity.Documents.Text.TextLayout(graphics.Resolution)
			{
				FontCollection = fonts,
				ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center,
				TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center,
				MaxWidth = rect.Width,
				MaxHeight = rect.Height
			};
			if (_lineBreaking == LineBreakingAlgorithm.GraphemeClusters)
			{
				append.LineBreakingRules = GrapeCity.Documents.Text.LineBreakingRules.GraphemeClusters;
			}
			// Fallback is limited to the single found font, or turned off when no font was found.
			append.FontFallbackScope = fonts.Count > 0 ? GrapeCity.Documents.Text.FontFallbackScope.SingleFont : GrapeCity.Documents.Text.FontFallbackScope.None;
			append.Append(watermark.Text, watermark.TextFormat);
			// The text is laid out centred in the page rectangle, and the rotation is then applied
			// only to the drawing.
			append.PerformLayout(false);
			graphics.Transform = transform;
			graphics.DrawTextLayout(append, PointF.Empty);
			// The drawn text becomes the watermark's normal appearance.
			watermark.AppearanceStreams.Normal.Default = text;
		}
	}
}
