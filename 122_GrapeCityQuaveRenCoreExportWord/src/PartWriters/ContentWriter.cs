/*
 * Builds the main document body of the Word package from a report, then sets the document
 * background. A paragraph carrying the first-page bookmarks is placed first. Each report section
 * then gets its own header and footer parts, its rendered body content and a closing set of
 * section properties. Header and footer parts hang off the main part and are linked by
 * relationship ids built from the section name. Every section except the last keeps its section
 * properties inside its final paragraph, and the last one places them directly at the end of the
 * body, as WordprocessingML requires. GetPageSize resolves page dimensions and orientation from
 * the report page and the export settings.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Vml;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Linq;
using System.Threading;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
	internal static class ContentWriter
	{
		/// <summary>
		/// The two ids are passed together to ReportItemBookmarkHelper.AppendBookmarks for the
		/// leading paragraph, and they are public so code outside this class can refer to the same
		/// first-page anchor.
		/// </summary>
		public const string FirstPageRefId = "A4077B1411954AA08F418DC4532AB007";
		public const string FirstPageRefBookmarkId = "1ef217ec3478435d962ece5bff3d16ef";

		public static void Write(WordprocessingDocument wordDocument, ReportBase report, WordExportSettings wordSettings, IRenderersFactory rendersFactory, CancellationToken cancel)
		{
			var body = wordDocument.MainDocumentPart.Document.AppendChild(new Body());
			// The empty paragraph is appended before any section content, so the bookmark anchor
			// always sits at the very start of the body.
			var firstPageBookmarkRef = OXml.EmptyParagraph("1");
			ReportItemBookmarkHelper.AppendBookmarks(FirstPageRefId, firstPageBookmarkRef, FirstPageRefBookmarkId);
			body.AppendChild(firstPageBookmarkRef);
			for (int i = 0; i < report.ReportSections.Count; i++)
			{
				var section = report.ReportSections[i];
				// Each section gets a fresh context. At license Level4 the license message is
				// null; otherwise it is the evaluation message, which later decides whether a
				// watermark or banner is written.
				DocxContext context = new DocxContext(wordSettings, wordDocument.MainDocumentPart, report.LicenseLevel == LicenseLevel.Level4 ? null : report.GetEvaluationMessage(true), rendersFactory, cancel);
				// Only the first section passes the report's start page number to
				// GeneratePageProperties; later sections pass -1.
				var startPageNumber = i == 0 ? report.StartPageNumber : -1;
				// isLast is true only for the final index, so with three sections only i == 2 ends
				// the body with bare section properties.
				WriteReportSection(context, section, i == report.ReportSections.Count - 1, startPageNumber, cancel, report.EvaluationPosition);
			}
			// GenerateDocumentBackground returns null when the style has neither an image nor a
			// color, which leaves the document without a background.
			wordDocument.MainDocumentPart.Document.DocumentBackground = GenerateDocumentBackground(wordDocument, report);
		}

		private static void WriteReportSection(DocxContext context, ReportSectionBase reportSection, bool isLast, int startPageNumber, CancellationToken cancel, EvalPosition reportEvaluationPosition)
		{
			// One page size is computed per section and shared by the header, footer and body
			// rendering.
			PageSize pageSize = GetPageSize(reportSection.Page, context.WordSettings.PageSettings);
			var part = (MainDocumentPart)context.CurrentPart;
			var body = part.Document.Body;
			// The ids stay empty when the section has no header or footer and no license text to
			// place there.
			string headerRid = string.Empty;
			string footerRid = string.Empty;
			// A non-empty license message goes into the header when the position is Top and into
			// the footer when it is Bottom; any other position places it nowhere.
			var renderWatermark = !string.IsNullOrEmpty(context.LicenseMessage) && reportEvaluationPosition == EvalPosition.Top;
			var renderBanner = !string.IsNullOrEmpty(context.LicenseMessage) && reportEvaluationPosition == EvalPosition.Bottom;
			if (reportSection.Page.PageHeader != null || renderWatermark)
			{
				// The relationship id is HeaderId plus the section name, giving each section its
				// own header part.
				headerRid = DocxConstants.HeaderId + reportSection.Name;
				var headerPart = part.AddNewPart<HeaderPart>(headerRid);
				headerPart.Header = new Header();
				if (reportSection.Page.PageHeader != null)
				{
					// Header items are rendered with a context forked onto the header part rather
					// than the main part.
					headerPart.Header.Append(ReportRenderer.RenderSection(reportSection.Page.PageHeader.ReportItems, context.Fork(headerPart), reportSection, pageSize));
				}
				if (renderWatermark)
				{
					headerPart.Header.AppendChild(OXml.LicenseBanner(context.LicenseMessage));
				}
			}
			if (reportSection.Page.PageFooter != null || renderBanner)
			{
				footerRid = DocxConstants.FooterId + reportSection.Name;
				var footerPart = part.AddNewPart<FooterPart>(footerRid);
				footerPart.Footer = new Footer();
				if (reportSection.Page.PageFooter != null)
				{
					footerPart.Footer.Append(ReportRenderer.RenderSection(reportSection.Page.PageFooter.ReportItems, context.Fork(footerPart), reportSection, pageSize));
				}
				if (renderBanner)
				{
					footerPart.Footer.AppendChild(OXml.LicenseBanner(context.LicenseMessage));
				}
			}
			// The body is rendered with the cancellation token attached, so a cancelled export
			// stops during rendering.
			body.Append(ReportRenderer.RenderBody(reportSection.Body, context, pageSize).WithCancellation(cancel));
			var sectionProperties = GeneratePageProperties(reportSection, pageSize, startPageNumber, headerRid, footerRid);
			if (!isLast)
			{
				var pars = body.ChildElements;
				var lastPar = pars.LastOrDefault() as Paragraph;
				// A new paragraph is needed when the body does not end in a paragraph (for
				// example, it ends in a table) or when its last paragraph already holds an earlier
				// section's break, as happens with an empty section body. This prevents one break
				// from overwriting another.
				if (lastPar == null || lastPar.ParagraphProperties?.SectionProperties != null)
				{
					lastPar = OXml.EmptyParagraph("1");
					body.AppendChild(lastPar);
				}

				lastPar.ParagraphProperties ??= new ParagraphProperties();
				lastPar.ParagraphProperties.SectionProperties = sectionProperties;
			}
			else
			{
				body.AppendChild(sectionProperties);
			}
		}

		private static DocumentBackground GenerateDocumentBackground(WordprocessingDocument wordDocument, ReportBase report)
		{
			// Only the first section's body decides the background for the whole document.
			IStyle documentStyle = GetDocumentStyle(report.ReportSections[0].Body);
			if (documentStyle.BackgroundImage == null)
			{
				return string.IsNullOrEmpty(documentStyle.BackgroundColor) ? null : new DocumentBackground() { Color = DocxTypes.HexColor(documentStyle.BackgroundColor) };
			}

			// An image background is stored as an image part and used as a frame fill, with white
			// set as the base color.
			return new DocumentBackground(
					new Background(
						new Fill()
						{
							Type = FillTypeValues.Frame,
							RelationshipId = PictureRenderer.AddImagePart(wordDocument.MainDocumentPart, documentStyle.BackgroundImage)
						})
					)
			{
				Color = "FFFFFF"
			};
		}


		private static IStyle GetDocumentStyle(IBody body)
		{
			// With a fixed page, the style comes from the first non-hidden page of its first
			// content. For pages [hidden, visible] the index is 1; if every page is hidden,
			// FindIndex returns -1 and the body style is used.
			var fixedPage = body.ReportItems.OfType<IFixedPage>().FirstOrDefault();
			var content = fixedPage?.Contents.FirstOrDefault();
			int pageIndex = 0;
			if (content != null)
                pageIndex = content.Pages.ToList().FindIndex(p => !p.Hidden);
			return content != null && pageIndex != -1
				? fixedPage.GetStyle(pageIndex)
				: body.Style;
		}

		internal static PageSize GetPageSize(PageBase page, WordPageSettings pageSettings)
		{
			PageSize pageSize = new PageSize
			{
				Width = page.PageWidth,
				Height = page.PageHeight,
				LeftMargin = page.LeftMargin,
				RightMargin = page.RightMargin
			};

			if (pageSettings.PaperSize != WordPageSettings.PaperKind.Default)
			{
				// A chosen paper size replaces the report dimensions, always read in portrait
				// form, but only when both values are valid.
				var (width, height) = PaperSizesProvider.GetPaperSize(pageSettings.PaperSize, PaperSizesProvider.PageOrientation.Portrait);
				if (width.IsValid && height.IsValid)
				{
					pageSize.Width = width;
					pageSize.Height = height;
				}
			}

			if (pageSettings.Orientation == WordPageSettings.PageOrientation.Auto)
			{
				// Auto orientation compares the report page's own width and height, not the paper
				// size substituted above.
				pageSize.OrientationHint = page.PageWidth > page.PageHeight ? PageOrientationValues.Landscape : PageOrientationValues.Portrait;
			}
			else
			{
				pageSize.OrientationHint = pageSettings.Orientation == WordPageSettings.PageOrientation.Portrait ? PageOrientationValues.Portrait : PageOrientationValues.Landscape;
			}

			// The dimensions are swapped to agree with the orientation. For example, 11 × 8.5 with
			// Portrait becomes 8.5 × 11.
			if ((pageSize.OrientationHint == PageOrientationValues.Landscape && pageSize.Width < pageSize.Height) ||
				(pageSize.OrientationHint == PageOrientationValues.Portrait && pageSize.Width > pageSize.Height))
			{
				Swap(ref pageSize);
			}

			return pageSize;
		}

		private static void Swap(ref PageSize pageSize)
		{
			(pageSize.Width, pageSize.Height) = (pageSize.Height, pageSize.Width);
		}
	}
}
