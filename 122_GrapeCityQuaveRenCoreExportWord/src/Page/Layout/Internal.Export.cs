/*
 * Builds the main document body from a report. Write first adds a bookmarked empty paragraph at
 * the start of the body. It then maps section labels to TOC bookmark links and passes each visible
 * section to RenderSection. RenderSection gives every visible page to RenderPage. RenderPage
 * renders the page's header and footer parts, appends the body content, and closes the page with
 * its own section properties, so each report page becomes one Word section. Finally the document
 * background is taken from the first section's body style. CreatePageSetup turns the report page
 * and the user's paper settings into the size and orientation that the section properties use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using PageSettings = GrapeCity.QuaveRen.Core.Export.Word.PartWriters.PageSize;
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;

  internal static partial class MainDocumentWriter
  {
    /// <summary>
    /// The bookmark name placed around the paragraph that opens the body, giving the start of the
    /// document a reference target.
    /// </summary>
    public const string FirstPageRefId = "A4077B1411954AA08F418DC4532AB007";
    public const string FirstPageRefBookmarkId = "0"; // decimal, below the ids BookmarkWriter hands out
    /// <summary>
    /// Writes every visible section in report order into a new body, then sets the document
    /// background from the first section. Hidden sections are skipped and do not count toward the
    /// last-section check.
    /// </summary>
    public static void Write(WordprocessingDocument wordDocument, ReportBase report, WordExportSettings wordSettings, IRenderersFactory rendersFactory, CancellationToken cancel, GrapeCity.QuaveRen.Drawing.IFontNameResolver fontNameResolver = null)
    {
      Body mainBody = wordDocument.MainDocumentPart.Document.AppendChild(new Body());
      // This empty paragraph exists only to carry the first-page bookmark, and it comes before any
      // section content.
      Paragraph firstParagraph = ParagraphFactory.EmptyParagraph("1");
      BookmarkWriter.InsertBookmarkAround(FirstPageRefId, firstParagraph, FirstPageRefBookmarkId);
      mainBody.AppendChild(firstParagraph);

      // table of contents generation
      var tocDictionary = GetTocAllReports(report);


      for (int i = 0; i < report.ReportSections.Count; i++)
      {
        var section = report.ReportSections[i];
        string bookmarkId = null;
        // The lookup runs before the hidden check. The id is passed on only when the section has a
        // non-empty label, and it stays null when no TOC entry matches.
        if (tocDictionary.Count > 0 && section.Label != null)
        {
          tocDictionary.TryGetValue(section.Label, out bookmarkId);
        }
        if (section.Hidden)
          continue;
        // The evaluation message is passed only for license levels other than Professional and
        // Ultimate. Otherwise it is null, and RenderPage then adds no banner.
        var sectionWriter = new PageContext(wordSettings, wordDocument.MainDocumentPart, report.LicenseLevel != LicenseLevel.Professional && report.LicenseLevel != LicenseLevel.Ultimate ? report.GetEvaluationMessage(true) : null, rendersFactory, cancel, section.Label, string.IsNullOrEmpty(section.Label) ? null : bookmarkId, fontNameResolver: fontNameResolver);
        // isLast marks the last visible section, so hidden trailing sections do not stop the final
        // page's properties from going directly in the body.
        var isLast = !report.ReportSections.Skip(i + 1).Any(s => !s.Hidden);
        // The dictionary is non-empty only when at least one TOC text box matched a visible
        // section label. In that case every section's context starts with IsFirstItemRendered
        // false.
        if (tocDictionary.Count > 0)
        {
            sectionWriter.IsFirstItemRendered = false;
        }
        // i counts hidden sections too. If section 0 is hidden, no section receives the report's
        // start page number.
        int startPageNumber = i == 0 ? report.StartPageNumber : -1; // Start Page number should be applied only for first section.
        RenderSection(sectionWriter, section, isLast, startPageNumber, cancel, report.EvaluationPosition);
      }
      // The background is computed from ReportSections[0] after all sections are written, whether
      // or not that section is hidden.
      wordDocument.MainDocumentPart.Document.DocumentBackground = GetDocumentBackground(wordDocument, report);
    }

    private static void RenderSection(PageContext writer, ReportSectionBase section, bool isLast, int startPageNumber, CancellationToken token, EvalPosition evaluationPosition)
    {
      // Hidden pages are removed before indexing, so suffixes count only visible pages. For a
      // section named "S" with visible pages p1 and p2, the refs are "S" and "S_1".
      var pages = section.Pages.Where(p => !p.Hidden).ToList();
      for (int i = 0; i < pages.Count; i++)
      {
        var page = pages[i];
        var isNotLast = i != pages.Count - 1;
        // Only the last visible page of the last visible section gets isLast true. The start page
        // number reaches only the first visible page.
        RenderPage(writer, page, i == 0 ? section.Name : $"{section.Name}_{i}", isLast && !isNotLast, i == 0 ? startPageNumber : -1, token, evaluationPosition);
      }
    }

    private static void RenderPage(PageContext writer, PageBase page, string pageRef, bool isLast, int startPageNumber, CancellationToken token, EvalPosition evaluationPosition)
    {
      // Page size and orientation are recomputed for every page, so pages with different sizes
      // produce sections with different sizes.
      PageSettings pg = CreatePageSetup(page, writer.WordSettings.PageSettings);
      var parts = (MainDocumentPart)writer.CurrentPart;      
      var mainBody = parts.Document.Body;

      var headerId = string.Empty;
      var footerId = string.Empty;
      // The banner goes to the header for Top and to the footer for Bottom. Any other position
      // produces no banner.
      var licenseOnHeader = !string.IsNullOrEmpty(writer.LicenseMessage) && evaluationPosition == EvalPosition.Top;
      var licenseOnFooter = !string.IsNullOrEmpty(writer.LicenseMessage) && evaluationPosition == EvalPosition.Bottom;

      if (page.PageHeader != null || licenseOnHeader)
      {
        // The relationship id is the header prefix plus pageRef. The same id is later written into
        // this page's section properties to link the header.
        headerId = ContentAlignment.HeaderId + pageRef;
        var headerPart = parts.AddNewPart<HeaderPart>(headerId);
        headerPart.Header = new Header();
        if (page.PageHeader != null)
        {
          // The header items are rendered through a context forked onto the header part rather
          // than the main part.
          headerPart.Header.Append(SectionRenderer.RenderSection(page.PageHeader.ReportItems, writer.Fork(headerPart), page, pg));
        }
        if (licenseOnHeader)
        {
          headerPart.Header.AppendChild(ParagraphFactory.LicenseBanner(writer.LicenseMessage));
        }
      }

      if (page.PageFooter != null || licenseOnFooter)
      {
        // The footer part is built the same way as the header part, with its own prefix and a
        // context forked onto the footer part.
        footerId = ContentAlignment.FooterId + pageRef;
        var footerpart = parts.AddNewPart<FooterPart>(footerId);
        footerpart.Footer = new Footer();
        if (page.PageFooter != null)
        {
          footerpart.Footer.Append(SectionRenderer.RenderSection(page.PageFooter.ReportItems, writer.Fork(footerpart), page, pg));
        }
        if (licenseOnFooter)
        {
          footerpart.Footer.AppendChild(ParagraphFactory.LicenseBanner(writer.LicenseMessage));
        }
      }

      // The body is appended before the section properties are built. WithCancellation lets the
      // token stop rendering.
      mainBody.Append(SectionRenderer.RenderBody(page.Body, writer, pg).WithCancellation(token));
      // headerId and footerId stay empty when the page has neither a header nor a banner, or
      // neither a footer nor a banner.
      var sectionProperties = MainDocumentWriter.GetSectionProperties(page, pg, startPageNumber, headerId, footerId);

      // In WordprocessingML every section except the last closes with section properties inside
      // its last paragraph's properties. The final section's properties sit directly in the body,
      // which the else branch does.
      if (!isLast)
      {
        var par = mainBody.LastChild as Paragraph;
        // A new paragraph is added when the body does not end with one, or when it already closes an
        // earlier section. Reusing it would overwrite that section's properties.
        if (par == null || par.ParagraphProperties?.SectionProperties != null)
          mainBody.AppendChild(par = ParagraphFactory.EmptyParagraph("1"));

        // The paragraph properties are created when the paragraph has none, so the section
        // properties always have a place to go.
        par.ParagraphProperties ??= new ParagraphProperties();
        par.ParagraphProperties.SectionProperties = sectionProperties;
      }
      else
        mainBody.AppendChild(sectionProperties);
    }

    private static DocumentBackground GetDocumentBackground(WordprocessingDocument wordDocument, ReportBase report)
    {
      // Only the first section's body decides the background of the whole document.
      var style = GetStyle(report.ReportSections[0].Body);
      // Without an image, a non-empty background color becomes a solid color background. An empty
      // color gives null, meaning no background.
      if (style.BackgroundImage == null)
      {
        if (!string.IsNullOrEmpty(style.BackgroundColor))
        {
          var backgroundColor = new DocumentBackground();
          backgroundColor.Color = StyleConverter.HexColor(style.BackgroundColor);
          return backgroundColor;
        }
        return null;
      }
      // The image is stored as a new image part and shown as a VML frame fill, which stretches one
      // copy over the page.
      var background = new DocumentFormat.OpenXml.Vml.Background(
        new DocumentFormat.OpenXml.Vml.Fill()
        {
          Type = DocumentFormat.OpenXml.Vml.FillTypeValues.Frame,
          RelationshipId = PictureRenderer.AddImagePart(wordDocument.MainDocumentPart, style.BackgroundImage)
        });
      // White is set as the base color alongside the image fill.
      var result = new DocumentBackground(background) { Color = "FFFFFF" };
      return result;
    }

    private static IStyle GetStyle(IBody body)
    {
      // When the body holds a fixed page with content, the style comes from that content's first
      // non-hidden page. For pages [hidden, visible], pageIndex is 1.
      var fixedPage = ((IReportItemContainer)body).ReportItems.OfType<IFixedPage>().FirstOrDefault();
      var fixedPageContent = fixedPage?.Contents.FirstOrDefault();
      var pageIndex = 0;
      if (fixedPageContent != null)
      {
        pageIndex = fixedPageContent.Pages.ToList().FindIndex(
          page => !((IToggleReceiver)page).Hidden
        );
      }
      // If there is no fixed-page content or all pages are hidden (pageIndex -1), the body's own
      // style is used.
      return fixedPageContent != null && pageIndex != -1 ? fixedPage.GetStyle(pageIndex) : body.Style;
    }

    internal static PageSettings CreatePageSetup(PageBase page, WordPageSettings settings)
    {
      // Margins always come from the report page. Width and height may be replaced below by a
      // named paper size.
      var pg = new PageSettings
      {
        Width = page.PageWidth,
        Height = page.PageHeight,
        LeftMargin = page.LeftMargin,
        RightMargin = page.RightMargin
      };
      // A named paper size replaces the dimensions with its portrait width and height, but only
      // when both are valid.
      if (settings.PaperSize != WordPageSettings.PaperKind.Custom)
      {
        var (width, height) = PaperSizesProvider.GetPaperSize(settings.PaperSize, PaperSizesProvider.PageOrientation.Portrait);
        if (width.IsValid && height.IsValid)
        {
          pg.Width = width;
          pg.Height = height;
        }
      }

      // The Default orientation follows the report page's own orientation and leaves the
      // dimensions as they are.
      if (settings.Orientation == WordPageSettings.PageOrientation.Default)
      {
        pg.OrientationHint = page.PaperOrientation == PaperOrientation.Landscape ? PageOrientationValues.Landscape : PageOrientationValues.Portrait;
      }
      else
      {
        pg.OrientationHint = settings.Orientation == WordPageSettings.PageOrientation.Portrait ? PageOrientationValues.Portrait : PageOrientationValues.Landscape;
        // Custom paper keeps the report's dimensions, which already match the report's
        // orientation. They are swapped only when the forced orientation differs from it.
        if (settings.PaperSize == WordPageSettings.PaperKind.Custom && pg.OrientationHint == PageOrientationValues.Landscape &&
            page.PaperOrientation == PaperOrientation.Portrait)
        {
          SwitchOrientation(ref pg);
        }

        if (settings.PaperSize == WordPageSettings.PaperKind.Custom && pg.OrientationHint == PageOrientationValues.Portrait &&
            page.PaperOrientation == PaperOrientation.Landscape)
        {
          SwitchOrientation(ref pg);
        }
        // Named sizes arrive in portrait, so a landscape result must swap them. For example, a
        // paper with portrait size 8.27×11.69 in and forced Landscape becomes 11.69×8.27 in.
        if (pg.OrientationHint == PageOrientationValues.Landscape && settings.PaperSize != WordPageSettings.PaperKind.Custom)
        {
          SwitchOrientation(ref pg);
        }
      }
      return pg;
    }

    private static void SwitchOrientation(ref PageSettings pg)
    {
      (pg.Width, pg.Height) = (pg.Height, pg.Width);
    }

    /// <summary>
    /// Depth-first search in item order that returns the first TOC list found, or null when there
    /// is none.
    /// </summary>
    private static ITocList FindToc(IReportItem repObj)
    {
      ITocList toc = null;
      switch (repObj)
      {
          case ITocList list:
              return list;
          case IReportItemContainer container:
          {
              foreach (var item in container.ReportItems)
              {
                  var found = FindToc(item);
                  if (found != null)
                      return found;
              }

              break;
          }
      }

      return toc;
    }

    /// <summary>
    /// Maps each label of a visible, labeled section to the bookmark link of the first TOC text box
    /// whose value equals that label. The first match wins, and later duplicates are ignored.
    /// Without such labels the result is empty.
    /// </summary>
    private static Dictionary<string, string> GetTocAllReports(ReportBase report)
    {
      var dict = new Dictionary<string, string>();
      var labels = report.ReportSections.Where(r => !r.Hidden && !string.IsNullOrEmpty(r.Label)).Select(c=>c.Label).ToList();
      if (labels.Count > 0)
      {
        // Pages of hidden sections are scanned too, so a TOC placed in a hidden section still
        // supplies links.
        foreach (var item in report.ReportSections.SelectMany(s=>s.Pages).SelectMany(p=>p.Body.ReportItems))
        {
          var toc = FindToc(item);
          if (toc != null &&
              toc.Contents.SelectMany(content => content.ReportItems).OfType<ITextBox>().ToList() is { } textBoxes)
          {
            for (int codeIndex = 0; codeIndex < textBoxes.Count; codeIndex++)
            {
              var tbox = textBoxes[codeIndex];
              // A value that is not a string becomes null and never matches, because labels hold
              // only non-empty strings. The short-circuit also keeps ContainsKey from seeing null.
              if (labels.Contains(tbox.Value as string) && !dict.ContainsKey(tbox.Value as string))
              {
                dict.Add(tbox.Value as string, tbox.Action.BookmarkLink);
              }
            }
          }
        }
      }
      return dict;
    }
  }
}
