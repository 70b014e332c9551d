/*
 * Writes a report to PDF through EldeRaDocument. Init builds and configures the document from the
 * settings. NewPage adds each page and returns a drawing canvas. The outline, bookmark and link
 * calls then add destinations and annotations to pages that already exist. Dispose finishes the
 * output: it either closes a document that Init began streaming, or fixes font embedding, merges
 * the before and after files, and then signs or saves the whole document. Init must run before any
 * other IGenerator member, and the PDF version in the settings decides tagging, conformance,
 * viewer preferences and image handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Threading;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Text;
using Converter = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter;
using DocumentInfo = GrapeCity.QuaveRen.Export.Pdf.Settings.DocumentInfo;
using ViewerPreferences = GrapeCity.QuaveRen.Export.Pdf.Settings.ViewerPreferences;
using IImage = GrapeCity.Documents.Drawing.IImage;
using TextAlignment = GrapeCity.Documents.Text.TextAlignment;
using PdfDateTime = GrapeCity.Documents.Pdf.Spec.PdfDateTime;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
	internal sealed class PdfStreamGenerator : IGenerator, IDisposable, IWatermarkSupported
	{
		private const string DefaultUaTitle = "QuaveRen Pdf Export";

		/// <summary>
		/// Scale handed to Converter for every page size, rectangle and coordinate turned into PDF
		/// values.
		/// </summary>
		private const int PointsPerInch = 72;

		private readonly Stream _outputStream;

		private readonly IRenderersFactory _renderersFactory;

		/// <summary>
		/// Set from settings in the constructor, then replaced in Init by the report's license
		/// level; it gates never-embed fonts and form fields.
		/// </summary>
		private bool _professionalEdition;

		private readonly RenderingInfo _renderingInfo;

		private readonly DocumentInfo _documentInfo;

		private readonly SecurityInfo _securityInfo;

		private readonly ViewerPreferences _viewerPreferences;

		private readonly SigningInfo _signingInfo;

		/// <summary>
		/// Created in Init, and disposed and cleared in Dispose.
		/// </summary>
		private ImageManager _imageManager;

		private IFontsFactory _fontsFactory;

		private readonly IImageConverterService _imageConverter;

		private readonly LineBreakingAlgorithm _lineBreaking;

		private ITextMetricsProvider _metricsProvider;

		private WatermarkSettings _watermark;

		private WatermarkSettings _contentWatermark;

		/// <summary>
		/// Font family names that Dispose leaves unembedded; null unless the professional edition
		/// is active.
		/// </summary>
		private HashSet<string> _neverEmbedFonts;

		/// <summary>
		/// Outline nodes by id, so a later StartOutline can nest under a parent named by its id.
		/// </summary>
		private readonly IDictionary<string, OutlineNode> _outlineNodes = new Dictionary<string, OutlineNode>();

		/// <summary>
		/// Destination names already used by link annotations, kept apart from the document's named
		/// destinations.
		/// </summary>
		private readonly ISet<string> _bookmarkLinks = new HashSet<string>();

		private FormFieldBuilder _formFieldBuilder;

		/// <summary>
		/// Created in Init and set to null once Dispose has ended or saved it.
		/// </summary>
		private EldeRaDocument _document;

		/// <summary>
		/// Only created when RequiresTagging holds; every use goes through ?. so untagged outputs
		/// skip tagging.
		/// </summary>
		private PageTagger _tagger;

		public readonly List<AdditionalMetadataInfo> _additionalMetadata;

		public readonly List<AttachmentInfo> _attachments;

		internal const string LicenseKey = "YOUR_ELDERA_LICENSE_KEY";

		public PdfStreamGenerator(Stream outputStream, IRenderersFactory renderersFactory, PdfSettings settings, IFontsFactory fonts,
			WatermarkSettings watermark, WatermarkSettings contentWatermark, IImageConverterService converterService,
			LineBreakingAlgorithm lineBreaking)
		{
			_outputStream = outputStream;
			_renderersFactory = renderersFactory ?? RenderersFactory.Instance;
			_renderingInfo = settings.RenderingInfo;
			_documentInfo = settings.DocumentInfo;
			_viewerPreferences = settings.ViewerPreferences;
			_signingInfo = settings.SigningInfo;
			_securityInfo = settings.SecurityInfo;
			_fontsFactory = fonts ?? FontsFactory.Instance;
			_imageConverter = converterService;
			_lineBreaking = lineBreaking;
			_watermark = watermark;
			_contentWatermark = contentWatermark;
			_professionalEdition = settings.ProfessionalEdition;

			_additionalMetadata = settings.AdditionalMetadata;
			_attachments = settings.Attachments;
		}

		void IDisposable.Dispose()
		{
			if (_document != null)
			{
				// Init called StartDoc in this same case, so the document is already bound to the
				// stream and EndDoc finishes it; the font, merge and signing steps below run only
				// for documents kept whole until now.
				if (_renderingInfo.OptimizeLargeDocument && !IsSigned)
				{
					_document.EndDoc();
				}
				else
				{
					// if some fonts has to be never embedded (not embed)
					if (_renderingInfo.EmbedFonts != FontEmbedding.All)
					{
						// Only families listed in _neverEmbedFonts switch to NotEmbed; other
						// handlers keep the mode Init set from EmbedFonts, and outside the
						// professional edition the set is null, so nothing changes.
						foreach (var font in _document.FontHandlers)
						{
							if (_neverEmbedFonts != null && _neverEmbedFonts.Contains(font.Font.FontFamilyName))
								font.EmbedMode = FontEmbedMode.NotEmbed;
						}
					}
					else //embed all fonts
					{
						foreach (var font in _document.FontHandlers)
						{
							font.EmbedMode = FontEmbedMode.EmbedFullFont;
						}
					}

					if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddBeforeReport))
					{
						// The whole file is read into memory and loaded as a separate document
						// before merging.
						var documentToAddBefore = new MemoryStream(File.ReadAllBytes(_documentInfo.DocumentToAddBeforeReport));
						var docToAdd = CreateDocument();
						docToAdd.Load(documentToAddBefore);

						// Index 0 inserts the loaded pages ahead of the report's pages; outlines,
						// fields, embedded files and structure are merged as well.
						var mergeOptions = new MergeDocumentOptions
						{
							Index = 0,
							CopyDocumentLevelEmbeddedFiles = true,
							CopyFields = true,
							OutlineMergeMode = OutlineMergeMode.All,
							DestinationOutlines = _document.Outlines,
							DestinationStructTreeItems = new StructTreeItemCollection(),
							MergeStructTree = true
						};

						// The report's existing structure elements are listed as destination
						// items, so the merged structure tree keeps them next to the inserted
						// ones.
						foreach (var child in _document.StructTreeRoot.Children)
						{
							mergeOptions.DestinationStructTreeItems.Add(child);
						}

						_document.MergeWithDocument(docToAdd, mergeOptions);
					}

					if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddAfterReport))
					{
						var documentToAddAfter = new MemoryStream(File.ReadAllBytes(_documentInfo.DocumentToAddAfterReport));
						var docToAdd = CreateDocument();
						docToAdd.Load(documentToAddAfter);

						// Index -1 appends the loaded pages after the report's pages; the other
						// options match the merge above.
						var mergeOptions = new MergeDocumentOptions
						{
							Index = -1,
							CopyDocumentLevelEmbeddedFiles = true,
							CopyFields = true,
							OutlineMergeMode = OutlineMergeMode.All,
							DestinationOutlines = _document.Outlines,
							DestinationStructTreeItems = new StructTreeItemCollection(),
							MergeStructTree = true
						};

						foreach (var child in _document.StructTreeRoot.Children)
						{
							mergeOptions.DestinationStructTreeItems.Add(child);
						}

						_document.MergeWithDocument(docToAdd, mergeOptions);
					}

					// PdfSigner writes to the output stream itself, so Save runs only for unsigned
					// documents.
					if (IsSigned)
					{
						PdfSigner.Sign(_document, _signingInfo, _outputStream, _fontsFactory);
					}
					else
					{
						_document.Save(_outputStream, _renderingInfo.Linearization);
					}
				}

				_document = null;
			}

			_neverEmbedFonts = null;

			_watermark = null;

			_outlineNodes.Clear();
			_bookmarkLinks.Clear();

			_fontsFactory = null;
			_metricsProvider = null;
			if (_imageManager != null)
			{
				_imageManager.Dispose();
				_imageManager = null;
			}
		}

		/// <summary>
		/// False in streaming mode (OptimizeLargeDocument without signing) and also whenever the
		/// output is signed.
		/// </summary>
		bool IGenerator.IsDelayedContentSupported => !_renderingInfo.OptimizeLargeDocument && !IsSigned;

		bool IGenerator.ProfessionalEdition => _professionalEdition;

		InteractivityType IGenerator.InteractivitySupport => InteractivityType.Links;

		ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;

		IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

		/// <summary>
		/// Signing is on whenever a certificate is present; it disables streaming and makes Dispose
		/// sign instead of save.
		/// </summary>
		private bool IsSigned => _signingInfo.Certificate != null;

		private EldeRaDocument CreateDocument()
		{
			return new EldeRaDocument(LicenseKey);
		}

		void IGenerator.Init(IReport report)
		{
			// This overwrites the constructor's flag: only the Standard and Professional license
			// levels enable never-embed fonts and form fields.
			_professionalEdition = report.LicenseLevel == LicenseLevel.Standard ||
				 report.LicenseLevel == LicenseLevel.Professional; //Prevent pro-features usage with trial licensing
			// PDF/A-1a and PDF/A-1b get ConvertingImageManager, which flattens images onto white;
			// every other version uses the plain ImageManager.
			_imageManager = _renderingInfo.Version != PdfVersion.PdfA1a && _renderingInfo.Version != PdfVersion.PdfA1b
				? new ImageManager(_imageConverter)
				: new ConvertingImageManager(_imageConverter);
			// Null outside the professional edition, which Dispose treats as no font to leave
			// unembedded.
			_neverEmbedFonts = _professionalEdition ? new HashSet<string>(_renderingInfo.NeverEmbedFonts.ParseNeverEmbedFonts(_fontsFactory)) : null;
			// Both editions emulate missing bold, italic and small-caps faces; the engine's metrics take no line-breaking choice.
			_metricsProvider = new TextMetricsProvider(_fontsFactory, true);
			// Merged documents could break PDF/A or PDF/UA conformance, so they are rejected here
			// before any page is produced, and before the document is made, so that
			// disposing the generator writes nothing.
			if (IsPdfAConformant || IsPdfUa)
			{
				if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddBeforeReport))
				{
					throw new InvalidOperationException(Resources.DocumentToAddBeforeReportException);
				}

				if (!string.IsNullOrEmpty(_documentInfo.DocumentToAddAfterReport))
				{
					throw new InvalidOperationException(Resources.DocumentToAddAfterReportException);
				}
			}

			_document = CreateDocument();
			// _tagger stays null otherwise, so every tagging call made later is skipped.
			if (RequiresTagging)
			{
				_tagger = new PageTagger(_document, _renderingInfo.Version);
			}

			_document.CompressionLevel = _renderingInfo.Compression;
			_document.ImageOptions.JpegQuality = 100;
			// Document-wide default; Dispose may override it per font handler.
			_document.FontEmbedMode = ToFontEmbedMode(_renderingInfo.EmbedFonts);
			_document.PdfVersion = ToPdfVersion(_renderingInfo.Version);
			_document.ConformanceLevel = ToConformanceLevel(_renderingInfo.Version);
			if (IsPdfUa)
			{
				_document.MarkInfo.Marked = true;
				_document.Metadata.PdfUa = 1;
				// PDF/UA output always gets a title: the given title, else the application name,
				// else DefaultUaTitle. _documentInfo itself is updated, so DocumentInfo.Title
				// below receives the same value.
				if (string.IsNullOrEmpty(_documentInfo.Title))
				{
					_documentInfo.Title = !string.IsNullOrEmpty(_documentInfo.Application) ? _documentInfo.Application : DefaultUaTitle;
				}

				_document.Metadata.Title = _documentInfo.Title;
				// The shared viewer preferences are changed too, so DisplayDocTitle below is
				// turned on.
				_viewerPreferences.DisplayTitle = true;
				// The language comes from the report culture, then the current thread's culture,
				// then en-US.
				_document.Lang = !string.IsNullOrEmpty(report.Culture.Name)
					? report.Culture.Name
					: Thread.CurrentThread.CurrentCulture?.Name ?? "en-US";
			}

			if (_renderingInfo.PrintOnOpen && !IsPdfAConformant && !IsPdfUa)
			{
				_document.OpenAction = new ActionNamed("Print");
			}

			// The assignment sets the info-dictionary author and also adds the same value to the
			// metadata creators.
			_document.Metadata.Creators.Add(_document.DocumentInfo.Author = _documentInfo.Author);
			_document.Metadata.Keywords.AddRange(_documentInfo.Keywords.ParseKeywords());
			var dm = _document.Metadata;
			var mm = _document.Metadata;
			// Creator and Producer in the info dictionary, and CreatorTool and Producer in the
			// metadata, all receive the application name.
			_document.DocumentInfo.Creator = _document.DocumentInfo.Producer = _documentInfo.Application;
			dm.CreatorTool = mm.Producer = _documentInfo.Application;
			// The creation time is the local time when Init runs, not when Dispose saves.
			_document.DocumentInfo.CreationDate = (PdfDateTime)DateTime.Now;
			_document.DocumentInfo.Keywords = _documentInfo.Keywords;
			_document.DocumentInfo.Subject = _documentInfo.Subject;
			_document.DocumentInfo.Title = _documentInfo.Title;
			_document.ViewerPreferences.CenterWindow = _viewerPreferences.CenterWindow;
			_document.ViewerPreferences.DisplayDocTitle = _viewerPreferences.DisplayTitle;
			_document.ViewerPreferences.FitWindow = _viewerPreferences.FitWindow;
			_document.ViewerPreferences.HideMenubar = _viewerPreferences.HideMenubar;
			_document.ViewerPreferences.HideToolbar = _viewerPreferences.HideToolbar;
			_document.ViewerPreferences.HideWindowUI = _viewerPreferences.HideWindowUI;
			_document.ViewerPreferences.PageMode = ToPageMode(_viewerPreferences.DisplayMode);

			// PDF 1.6 gets only print scaling. PDF 1.7, PDF 2.0, PDF/A-2, PDF/A-3 and PDF/UA also
			// get duplex, copy count, tray choice and page range. Other versions keep the
			// defaults.
			if (_renderingInfo.Version == PdfVersion.Pdf16)
			{
				_document.ViewerPreferences.PrintScaling = _viewerPreferences.PageScaling == PageScaling.None
					? PrintScaling.None
					: PrintScaling.AppDefault;
			}
			else if (_renderingInfo.Version == PdfVersion.Pdf17 || _renderingInfo.Version == PdfVersion.Pdf20 || IsPdfA2Profile || IsPdfA3Profile || IsPdfUa)
			{
				// Any mode other than Simplex or DuplexFlipLongEdge maps to DuplexFlipShortEdge.
				_document.ViewerPreferences.Duplex = _viewerPreferences.DuplexMode == DuplexMode.Simplex
					? Duplex.Simplex
					: _viewerPreferences.DuplexMode == DuplexMode.DuplexFlipLongEdge
						? Duplex.DuplexFlipLongEdge
						: Duplex.DuplexFlipShortEdge;
				_document.ViewerPreferences.NumCopies = _viewerPreferences.NumberOfCopies;
				_document.ViewerPreferences.PrintScaling = _viewerPreferences.PageScaling == PageScaling.None
					? PrintScaling.None
					: PrintScaling.AppDefault;
				_document.ViewerPreferences.PickTrayByPDFSize = _viewerPreferences.PaperSourceByPageSize;
				// A blank or whitespace range leaves PrintPageRange unset; any other text is
				// parsed by OutputRange.
				if (!string.IsNullOrWhiteSpace(_viewerPreferences.PrintPageRange))
				{
					_document.ViewerPreferences.PrintPageRange = new OutputRange(_viewerPreferences.PrintPageRange);
				}
			}

			// Uses the revision 6 standard handler with AES; since Encrypt is true inside this
			// branch, metadata, streams and strings are all encrypted.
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
					PrintingPermissions = ToPrintingPermissions(_securityInfo.Permissions),
					EditingPermissions = ToEditingPermissions(_securityInfo.Permissions),
					CopyContentPermissions = ToCopyContentPermissions(_securityInfo.Permissions)
				};
			}

			if (_additionalMetadata != null)
			{
				MetadataExtensions.SetAdditionalMetadata(_document, _additionalMetadata);
			}

			if (_attachments != null)
			{
				AttachmentExtensions.SetAttachments(_document, _attachments);
			}

			// Runs last among the document-level setup. Signed output is never streamed, since
			// PdfSigner works on the whole document in Dispose.
			if (_renderingInfo.OptimizeLargeDocument && !IsSigned)
			{
				_document.StartDoc(_outputStream);
			}

			// Needs the document, so it is built after CreateDocument; the form-field callback in
			// NewPage relies on it.
			_formFieldBuilder = new FormFieldBuilder(_document, _fontsFactory);
		}

		IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF pageSize)
		{
			var page = _document.NewPage();
			// PDF 2.0 pages visit annotations in structure order; other versions keep the default
			// order.
			if (_renderingInfo.Version == PdfVersion.Pdf20)
			{
				page.AnnotationsTabsOrder = AnnotationsTabsOrder.StructureOrder;
			}

			page.Size = Converter.ToSize(pageSize, PointsPerInch);
			IWatermarkSupported iws = this;

			// Show content watermark below content-annotations
			iws?.AddWatermark<WatermarkAnnotation>(_contentWatermark, page.Size, e => page.Annotations.Add(e)); 

			// Added after the content watermark, so it follows that watermark in the page's
			// annotation order.
			iws?.AddWatermark<WatermarkAnnotation>(_watermark, page.Size, w => page.Annotations.Add(w));

			// The callback runs for each input field the canvas meets. Outside the professional
			// edition the field is dropped; otherwise each widget the builder creates is also
			// tagged when a tagger exists.
			var canvas = PdfDrawingCanvas.Create(page, _imageManager, _fontsFactory, _lineBreaking, _tagger, RequiresTagging, IsPdfA1Profile, _professionalEdition,
				EmulateFontStyle.Always, (rect, field) =>
				{
					if (_professionalEdition)
					{
						var widgets = _formFieldBuilder.AddInputToPage(pageNumber, rect, field)
							.Widgets;
						foreach (var widget in widgets)
						{
							_tagger?.AddInputField(page, widget, field.Name, widget.Rect);
						}
					}
				});
			// Clips drawing to the page rectangle, given in the same units as pageSize.
			canvas.IntersectClip(new RectangleF(PointF.Empty, pageSize));
			return canvas;
		}

		/// <summary>
		/// True for PDF/A-1a, the a and u levels of PDF/A-2 and PDF/A-3, and PDF/UA-1; the b levels
		/// get no structure tags.
		/// </summary>
		internal bool RequiresTagging => _renderingInfo.Version == PdfVersion.PdfA1a
													   || _renderingInfo.Version == PdfVersion.PdfA2a || _renderingInfo.Version == PdfVersion.PdfA2u
													   || _renderingInfo.Version == PdfVersion.PdfA3a || _renderingInfo.Version == PdfVersion.PdfA3u || IsPdfUa;

		internal bool IsPdfAConformant => IsPdfA1Profile || IsPdfA2Profile || IsPdfA3Profile;

		internal bool IsPdfA1Profile => IsPdfA1(_renderingInfo.Version);

		internal bool IsPdfA2Profile => _renderingInfo.Version == PdfVersion.PdfA2a || _renderingInfo.Version == PdfVersion.PdfA2u
						   || _renderingInfo.Version == PdfVersion.PdfA2b;

		internal bool IsPdfA3Profile => _renderingInfo.Version == PdfVersion.PdfA3a || _renderingInfo.Version == PdfVersion.PdfA3u
							|| _renderingInfo.Version == PdfVersion.PdfA3b;

		internal bool IsPdfUa => _renderingInfo.Version == PdfVersion.PdfUA1;

		void IGenerator.StartOutline(string id, string parentId, int page, RectangleF coords, string title)
		{
			// Pages arrive 1-based, and DestinationXYZ takes a 0-based index and PDF's bottom-up y.
			var outline = new OutlineNode(title, new DestinationXYZ(page - 1, _document.Pages[page - 1].Size.Height - Converter.ToValue(coords.Top, PointsPerInch)));
			// For example, page 3 on a 792-point-high page with a converted top of 72 gives page
			// index 2 and y 720. An unknown parentId makes the node top-level, so a parent must be
			// started before its children can nest under it. A repeated id replaces the earlier
			// map entry.
			if (_outlineNodes.TryGetValue(parentId, out var parentOutline))
			{
				parentOutline.Children.Add(outline);
			}
			else
			{
				_document.Outlines.Add(outline);
			}

			_outlineNodes[id] = outline;
		}

		void IGenerator.EndOutline(string id)
		{}

		void IGenerator.AddBookmark(string id, int page, RectangleF coords, int pageIndex,
			RectangleF rect)
		{
			// Names start as page_id and fall back to id_2, id_3 and so on while taken. For
			// example, page 3 and id a give 3_a, then a_2 if 3_a exists.
			var str = page + "_" + id;
			var i = 2;
			while (_document.NamedDestinations.ContainsKey(str))
			{
				str = id + "_" + i++;
			}

			// The destination goes on pageIndex, not page. The left edge stays as converted, and
			// the top is flipped against the page height into PDF's bottom-up y.
			var top = Converter.ToValue(rect.Top, PointsPerInch);
			var bottom = _document.Pages[pageIndex - 1].Size.Height - top;
			var left = Converter.ToValue(rect.Left, PointsPerInch);
			_document.NamedDestinations.Add(str, new DestinationXYZ(pageIndex - 1, left, bottom));
		}

		void IGenerator.BookmarkGoTo(string id, int page, RectangleF coords)
		{
			// Links to pages not yet created are skipped without error.
			if (page > _document.Pages.Count)
			{
				return;
			}

			// Uses the same naming as AddBookmark, so the first link for page 3 and id a targets
			// destination 3_a. The counter is checked against _bookmarkLinks, not against the
			// named destinations.
			var str = page + "_" + id;
			var i = 2;
			while (_bookmarkLinks.Contains(str))
			{
				str = id + "_" + i++;
			}

			_bookmarkLinks.Add(str);
			var rectangleF = Converter.ToRect(coords, PointsPerInch);
			// The Print flag keeps the link in printed output too; the target is a named
			// destination.
			var linkAnnotation = new LinkAnnotation(rectangleF, new DestinationRef(str))
			{
				Flags = AnnotationFlags.Print
			};
			var annotation = linkAnnotation;
			_document.Pages[page - 1].Annotations.Add(annotation);
			_tagger?.AddLink(_document.Pages[page - 1], annotation, str, rectangleF);
		}

		void IGenerator.UrlGoTo(string url, int page, RectangleF coords)
		{
			if (page > _document.Pages.Count)
			{
				return;
			}

			var rectangleF = Converter.ToRect(coords, PointsPerInch);
			url = NormalizeUrl(url);
			var linkAnnotation = new LinkAnnotation(rectangleF, new ActionURI(url))
			{
				Flags = AnnotationFlags.Print
			};
			var annotation = linkAnnotation;
			_document.Pages[page - 1].Annotations.Add(annotation);
			_tagger?.AddLink(_document.Pages[page - 1], annotation, url, rectangleF);
		}

		void IGenerator.DrillthroughGoTo(string reportId, IDictionary<string, object> parameters, int page,
			RectangleF coords)
		{
			//For now drill-through is not supported in action/go to
		}

		void IGenerator.FinishLinks()
		{
		}

		void IGenerator.AddToggle(string id, int page, RectangleF coords)
		{
			// not supported
		}

		void IGenerator.AddSorting(string id, int page, RectangleF coords)
		{
			// not supported
		}

		internal static bool IsModernPdfVersion(PdfVersion version)
		{
			// Compares by the enum's numeric order: versions after Pdf17 count as modern, except
			// PDF/A-1a and PDF/A-1b.
			return version > PdfVersion.Pdf17 && !IsPdfA1(version);
		}

		/// <summary>
		/// PDF 2.0 and PDF/UA ask viewers to visit annotations in the structure tree's order.
		/// </summary>
		internal static bool RequiresStructureTabOrder(PdfVersion version)
		{
			return IsPdf20(version) || version == PdfVersion.PdfUA1;
		}

		private static PageMode ToPageMode(DisplayMode mode)
		{
			switch (mode)
			{
				case DisplayMode.Outlines:
					return PageMode.UseOutlines;
				case DisplayMode.Thumbs:
					return PageMode.UseThumbs;
				case DisplayMode.FullScreen:
					return PageMode.FullScreen;
				default:
					return PageMode.UseNone;
			}
		}

		internal static bool IsPdf20(PdfVersion version)
		{
			return version == PdfVersion.Pdf20;
		}

		internal static bool IsPdfA1(PdfVersion version)
		{
			return version == PdfVersion.PdfA1a || version == PdfVersion.PdfA1b;
		}

		private static PdfAConformanceLevel ToConformanceLevel(PdfVersion version)
		{
			switch (version)
			{
				case PdfVersion.PdfA1a:
					return PdfAConformanceLevel.PdfA1a;
				case PdfVersion.PdfA1b:
					return PdfAConformanceLevel.PdfA1b;
				case PdfVersion.PdfA2a:
					return PdfAConformanceLevel.PdfA2a;
				case PdfVersion.PdfA2b:
					return PdfAConformanceLevel.PdfA2b;
				case PdfVersion.PdfA2u:
					return PdfAConformanceLevel.PdfA2u;
				case PdfVersion.PdfA3a:
					return PdfAConformanceLevel.PdfA3a;
				case PdfVersion.PdfA3b:
					return PdfAConformanceLevel.PdfA3b;
				case PdfVersion.PdfA3u:
					return PdfAConformanceLevel.PdfA3u;
				default:
					return PdfAConformanceLevel.None;
			}
		}

		/// <summary>
		/// PDF/A-1 maps to 1.4; PDF/A-2, PDF/A-3 and PDF/UA-1 map to 1.7; any unlisted value falls
		/// back to 1.4.
		/// </summary>
		private static string ToPdfVersion(PdfVersion version)
		{
			switch (version)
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
		/// Any value besides All and None embeds subsets.
		/// </summary>
		private static FontEmbedMode ToFontEmbedMode(FontEmbedding embedding)
		{
			switch (embedding)
			{
				case FontEmbedding.All:
					return FontEmbedMode.EmbedFullFont;
				case FontEmbedding.None:
					return FontEmbedMode.NotEmbed;
				default:
					return FontEmbedMode.EmbedSubset;
			}
		}

		/// <summary>
		/// Copying stays enabled when either AllowCopy or AllowAccessibleReaders is set; it is
		/// disabled only when both are missing.
		/// </summary>
		private static CopyContentPermissions ToCopyContentPermissions(PdfPermissions permissions)
		{
			if ((permissions & PdfPermissions.AllowCopy) == 0 && (permissions & PdfPermissions.AllowAccessibleReaders) == 0)
			{
				return CopyContentPermissions.Disabled;
			}

			return CopyContentPermissions.Enabled;
		}

		/// <summary>
		/// Each report permission adds one flag. For example, AllowFillIn with AllowModifyContents
		/// gives FillFieldValues | CreateModifyFormFields, and no permissions gives Disabled.
		/// </summary>
		private static EditingPermissions ToEditingPermissions(PdfPermissions permissions)
		{
			var num = EditingPermissions.Disabled;
			if ((permissions & PdfPermissions.AllowAssembly) != 0)
			{
				num |= EditingPermissions.AssembleDocument;
			}

			if ((permissions & PdfPermissions.AllowFillIn) != 0)
			{
				num |= EditingPermissions.FillFieldValues;
			}

			if ((permissions & PdfPermissions.AllowModifyAnnotations) != 0)
			{
				num |= EditingPermissions.CreateModifyAnnotationsFillFieldValues;
			}

			if ((permissions & PdfPermissions.AllowModifyContents) != 0)
			{
				num |= EditingPermissions.CreateModifyFormFields;
			}

			return num;
		}

		private static PrintingPermissions ToPrintingPermissions(PdfPermissions permissions)
		{
			if ((permissions & PdfPermissions.AllowPrint) == 0)
			{
				return PrintingPermissions.Disabled;
			}

			return PrintingPermissions.Enabled;
		}

		/// <summary>
		/// Well-formed strings, and strings Uri cannot parse, come back unchanged. Others are
		/// rebuilt by Uri and escaped unless already user-escaped. For example, docs/a b.pdf
		/// becomes docs/a%20b.pdf.
		/// </summary>
		private static string NormalizeUrl(string url)
		{
			if (Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
			{
				return url;
			}

			if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var result))
			{
				return url;
			}

			var uri = result.ToString();
			if (!result.UserEscaped)
			{
				uri = Uri.EscapeUriString(uri);
			}

			return uri;
		}


		/// <summary>
		/// Image manager for PDF/A-1 output, where transparency is not allowed. Each image passes
		/// through the optional converter, is loaded as a bitmap, and has its alpha flattened onto
		/// white.
		/// </summary>
		private class ConvertingImageManager : ImageManager
		{
			private readonly IImageConverterService _converter;

			public ConvertingImageManager(IImageConverterService converterService = null) : base(null)
			{
				_converter = converterService;
			}

			protected override IImage LoadGcImage(ImageInfo imageInfo, string key)
			{
				imageInfo = _converter?.Convert(imageInfo) ?? imageInfo;
				var gcBitmap = new GcBitmap();
				gcBitmap.ApplyLicenseKey(LicenseKey);
				gcBitmap.Load(imageInfo.Stream, 0);
				gcBitmap.ConvertToOpaque(Color.White);
				return gcBitmap;
			}
		}

		/// <summary>
		/// Nothing is added when settings is null or the title is empty.
		/// </summary>
		void IWatermarkSupported.AddWatermark<T>(WatermarkSettings settings, SizeF pageSize, System.Action<T> addAnnotation)
		{
			if (string.IsNullOrEmpty(settings?.Title))
			{
				return;
			}

			var pageRectangle = new RectangleF(PointF.Empty, pageSize);
			var textFormat = new TextFormat
			{
				ForeColor = settings.Color,
				FontSize = settings.Font.Size,
				FontBold = settings.Font.Weight.HasFlag(GrapeCity.QuaveRen.Drawing.FontWeight.Bold),
				Underline = settings.Font.Decoration.HasFlag(GrapeCity.QuaveRen.Drawing.FontDecoration.Underline),
				Strikethrough = settings.Font.Decoration.HasFlag(GrapeCity.QuaveRen.Drawing.FontDecoration.Linethrough),
				FontItalic = settings.Font.Style.HasFlag(GrapeCity.QuaveRen.Drawing.FontStyle.Italic),
			};

			// The first font the factory returns is used; with none, only the family name is set
			// and the layout falls back to other fonts.
			var fonts = _fontsFactory.GetFonts(settings.Font);
			if (fonts.Count > 0)
			{
				textFormat.Font = fonts[0];
			}
			else
			{
				textFormat.FontName = settings.Font.Family;
			}

			var annotation = new WatermarkAnnotation()
			{
				Name = "Watermark",
				Text = settings.Title,
				Contents = settings.Title,
				Rect = pageRectangle,
				TextFormat = textFormat,
				LockedContents = true,
				Locked = true
			};

			// PrintOnly watermarks print but are hidden on screen.
			if (settings.PrintOnly)
			{
				annotation.Flags = AnnotationFlags.Print | AnnotationFlags.NoView;
			}

			// The annotation is handed to the caller before its appearance stream is built.
			addAnnotation(annotation as T);

			// 2π − Angle·π/180 equals a rotation by −Angle about the page centre. For example, 45
			// gives 7π/4 ≈ 5.50 radians, the same as −π/4.
			var watermarkMatrix = Matrix3x2.CreateRotation((float)(2 * Math.PI - settings.Angle * Math.PI / 180),
				new Vector2(pageSize.Width / 2, pageSize.Height / 2));

			var wm = annotation.CreateAppearanceContentStream();
			var wmg = wm.Graphics;

			// The text is laid out in the full page box and centred both ways, so rotating about
			// the centre keeps it in the middle of the page.
			var textLayout = new TextLayout(wm.Graphics.Resolution)
			{
				FontCollection = fonts,
				ParagraphAlignment = ParagraphAlignment.Center,
				TextAlignment = TextAlignment.Center,
				MaxWidth = pageRectangle.Width,
				MaxHeight = pageRectangle.Height
			};
			// When a font was found, fallback is limited to that collection; otherwise the default
			// fallback applies.
			textLayout.FontFallbackScope = fonts.Count > 0
				? FontFallbackScope.FontCollectionOnly
				: FontFallbackScope.Default;
			textLayout.Append(annotation.Text, annotation.TextFormat);

			textLayout.PerformLayout(false);

			wmg.Transform = watermarkMatrix;
			wmg.DrawTextLayout(textLayout, PointF.Empty);

			// The drawn stream becomes the annotation's normal appearance.
			annotation.AppearanceStreams.Normal.Default = wm;
		}
	}
}
