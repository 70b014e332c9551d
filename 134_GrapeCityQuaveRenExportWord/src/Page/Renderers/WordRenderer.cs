/*
 * Lays out a report and writes it as one Word-style HTML document through the context's
 * WordHtmlWriter. The constructor builds the layout tree and a WordRendererContext that holds the
 * writer, z-index table, renderer lookup and deferred text boxes. Render renumbers z-indexes, then
 * writes the head: Office document properties and an @page rule for each layout page. It then
 * writes one Section div per page holding the header, body and footer areas, followed by an
 * optional evaluation message and any queued text boxes. Dispose releases both the layout tree and
 * the context.
 */
using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using System;
using System.Linq;
using System.Threading;
namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
    using System.Drawing;
    using System.Globalization;
    using System.Text;

    using GrapeCity.QuaveRen.Extensibility.Layout;

    internal sealed class WordRenderer : IDisposable
    {
        #region Fields
        private readonly ILayoutTree _layout;
        private readonly WordRendererContext _context;
        /// <summary>
        /// Set at the end of Dispose so that a second Dispose call returns at once.
        /// </summary>
        private bool _isDisposed;
        private const Extensibility.Rendering.Components.PaperOrientation DefaultPaperOrientation = Extensibility.Rendering.Components.PaperOrientation.Portrait;

        #endregion

        #region Constructors

        /// <summary>
        /// The layout is built here rather than in Render, so a failed layout surfaces at
        /// construction. A null tree throws InvalidOperationException with a localized message
        /// before any context is created.
        /// </summary>
        public WordRenderer(Extensibility.Rendering.Components.IReport report, Extensibility.Rendering.IO.StreamProvider streams, Settings wordSettings, Extensibility.Rendering.IRenderersFactory renderersFactory, Drawing.ITextMetricsProvider metricsProvider)
        {
            var layoutContext = new WordTargetDevice(wordSettings, report);
            this._layout = Utils.ObtainLayoutTree(report, layoutContext, metricsProvider);
            if (this._layout == null)
            {
                throw new InvalidOperationException(AssemblyResources.Resources.GetString(AssemblyResources.ResourceKey.LayoutNullMessage));
            }

            // The context shares this same layout tree, settings, factory and metrics provider
            // with every renderer it hands out. Its bookmark service is seeded from the tree's
            // metadata and the report's start page number.
            _context = new WordRendererContext(streams, wordSettings, this._layout, renderersFactory, metricsProvider)
            {
                BookmarkService = new Rendering.Components.ToC.BookmarkService(_layout.MetadataDictionary, report.StartPageNumber)
            };
        }

        #endregion

        #region Render methods

        public void Render()
        {
            this.Render(CancellationToken.None);
        }

        /// <summary>
        /// Z-indexes are rebuilt before any output because section rendering reads them through the
        /// context. The finally block flushes and closes the writer even when cancellation or a
        /// renderer exception stops the body midway, so whatever was written up to that point
        /// reaches the stream.
        /// </summary>
        public void Render(CancellationToken cancel)
        {
            RebaseAllZIndexes();
            var htmlWriter = _context.WordHtmlWriter;
            try
            {
                htmlWriter.StartHtmlDocument();
                this.RenderHead(htmlWriter);

                this.RenderBody(htmlWriter, cancel);

                htmlWriter.EndHtmlDocument();
            }
            finally
            {
                if (htmlWriter != null)
                {
                    htmlWriter.Flush();
                    htmlWriter.Close();
                }
            }
        }

        #region ZIndex

        /// <summary>
        /// Clears and refills _context.ZIndexes for every page. Each page's body area gets 0 and
        /// numbering restarts at 1 on each page. For example, two owned leaf children A (ZIndex 5)
        /// and B (ZIndex 2) get B=1 and A=2.
        /// </summary>
        private void RebaseAllZIndexes()
        {
            _context.ZIndexes.Clear();
            for (int page = 0; page < _layout.PageCount; page++)
            {
                var layoutPage = _layout[page];
                _context.ZIndexes[layoutPage.BodyArea] = 0;
                int acc = 1;
                Rebase(layoutPage.BodyArea, ref acc);
            }
        }

        /// <summary>
        /// Depth-first walk that skips zero-size children and sorts the rest by their content
        /// owner's ZIndex, using 0 when there is no owner. OrderBy is stable, so equal values keep
        /// tree order. Only children with an owner get a number, but every child is descended into.
        /// Because acc is passed by ref, a child's descendants are numbered right after it and
        /// before its next sibling.
        /// </summary>
        private void Rebase(Extensibility.Layout.ILayoutArea area, ref int acc)
        {
            var children = area.Children.Where(x => !Utils.IsZeroSize(x)).OrderBy(child => child.ContentRange != null && child.ContentRange.Owner != null ? child.ContentRange.Owner.ZIndex : 0);
            foreach (var child in children)
            {
                if ((child.ContentRange != null && child.ContentRange.Owner != null))
                {
                    _context.ZIndexes[child] = acc;
                    ++acc;
                }
                Rebase(child, ref acc);
            }
        }

        #endregion

        #region RenderParts

        /// <summary>
        /// Uses CSS shorthand order: top, right, bottom, left, each in inches. The invariant
        /// culture keeps '.' as the decimal separator, for example "margin:1in 0.5in 1in 0.5in;".
        /// </summary>
        private string Margins
        {
            get
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "margin:{0}in {1}in {2}in {3}in;",
                    _layout.MasterReport.TopMargin.ToInches(),
                    _layout.MasterReport.RightMargin.ToInches(),
                    _layout.MasterReport.BottomMargin.ToInches(),
                    _layout.MasterReport.LeftMargin.ToInches());
            }
        }

        /// <summary>
        /// Size comes from a PageSize built from the master report and the Word settings, written
        /// as width then height in inches.
        /// </summary>
        private string PageSize
        {
            get
            {
                var pageSize = new PageSize(_layout.MasterReport, _context.WordSettings);
                return String.Format(
                    CultureInfo.InvariantCulture,
                    "size:{0}in {1}in;",
                    pageSize.Width.ToInches(),
                    pageSize.Height.ToInches());
            }
        }

        private Extensibility.Rendering.Components.PaperOrientation PaperOrientation
        {
            get
            {
                return _layout.MasterReport.PaperOrientation;
            }
        }

        private string WordPaperOrientation
        {
            get
            {
                // The orientation is written as its enum member name, as formatted by
                // string.Format.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "mso-page-orientation:{0};",
                    this.PaperOrientation);
            }
        }

        /// <summary>
        /// The base tag is written only when BaseUrl is non-empty and the title only when Title is
        /// non-empty. The document properties and the style block follow inside the same head.
        /// </summary>
        private void RenderHead(WordHtmlWriter htmlWriter)
        {
            htmlWriter.StartHead();

            if (!string.IsNullOrEmpty(_context.WordSettings.BaseUrl))
            {
                htmlWriter.WriteBeginTag("base");
                htmlWriter.WriteAttribute("href", _context.WordSettings.BaseUrl);
                htmlWriter.EndTag();
            }

            if (!string.IsNullOrEmpty(_context.WordSettings.Title))
            {
                htmlWriter.WriteBeginTag("title");
                htmlWriter.Write(_context.WordSettings.Title);
                htmlWriter.WriteEndTag("title");
                htmlWriter.WriteLine();
            }

            this.RenderDocumentProperties(htmlWriter);
            this.RenderStyle(htmlWriter);

            htmlWriter.WriteEndTag("head");
            htmlWriter.WriteLine();
        }

        /// <summary>
        /// Writes two XML islands. The first is o:DocumentProperties, where Author is reused as
        /// LastAuthor, the revision is fixed at 1 and the page count comes from the layout. The
        /// second is w:WordDocument, with View set to Print.
        /// </summary>
        private void RenderDocumentProperties(WordHtmlWriter htmlWriter)
        {
            htmlWriter.WriteBeginTag("xml");
            htmlWriter.CloseTag();
            htmlWriter.WriteBeginTag("o:DocumentProperties");
            htmlWriter.CloseTag();

            WriteDocumentProperty(htmlWriter, _context.WordSettings.Author, DocumentProperties.Author);
            WriteDocumentProperty(htmlWriter, _context.WordSettings.Author, DocumentProperties.LastAuthor);
            WriteDocumentProperty(htmlWriter, _context.WordSettings.Categories, DocumentProperties.Category);
            WriteDocumentProperty(htmlWriter, 1, DocumentProperties.Revision);
            WriteDocumentProperty(htmlWriter, _layout.PageCount, DocumentProperties.Pages);
            WriteDocumentProperty(htmlWriter, _context.WordSettings.Generator, DocumentProperties.Generator);

            htmlWriter.WriteEndTag("o:DocumentProperties");
            htmlWriter.WriteLine();
            htmlWriter.WriteEndTag("xml");
            htmlWriter.WriteLine();

            htmlWriter.WriteBeginTag("xml");
            htmlWriter.CloseTag();
            htmlWriter.WriteBeginTag("w:WordDocument");
            htmlWriter.CloseTag();
            
            htmlWriter.WriteBeginTag("w:View");
            htmlWriter.Write("Print");
            htmlWriter.WriteEndTag("w:View");
            htmlWriter.WriteLine();

            htmlWriter.WriteEndTag("w:WordDocument");
            htmlWriter.WriteLine();
            htmlWriter.WriteEndTag("xml");
            htmlWriter.WriteLine();
        }

        /// <summary>
        /// Null values write nothing at all. The tag name is "o:" plus the enum member name, so
        /// DocumentProperties.Pages with a value of 3 yields &lt;o:Pages&gt;3&lt;/o:Pages&gt;.
        /// </summary>
        private static void WriteDocumentProperty(WordHtmlWriter htmlWriter, object value, DocumentProperties property)
        {
            if (value == null)
            {
                return;
            }

            htmlWriter.WriteBeginTag("o:" + property);
            htmlWriter.Write(value.ToString());
            htmlWriter.WriteEndTag("o:" + property);
            htmlWriter.WriteLine();
        }

        private void RenderStyle(WordHtmlWriter htmlWriter)
        {
            htmlWriter.StartStyle();

            for (int sectionNumber = 1; sectionNumber <= _layout.PageCount; sectionNumber++)
            {
                this.RenderPageSettings(htmlWriter, sectionNumber);
            }

            htmlWriter.WriteEndTag("style");
            htmlWriter.WriteLine();
        }

        private void RenderPageSettings(WordHtmlWriter htmlWriter, int sectionNumber)
        {
            var pageStyle = string.Format(CultureInfo.InvariantCulture, "@{0}{1}", "page Section", sectionNumber);
            htmlWriter.WriteLine(pageStyle);
            htmlWriter.WriteLine("{");
            if (this.PaperOrientation != Extensibility.Rendering.Components.PaperOrientation.Portrait)
            {
                htmlWriter.WriteLine(this.WordPaperOrientation);
            }

            htmlWriter.WriteLine(this.PageSize);
            htmlWriter.WriteLine(this.Margins);
            htmlWriter.WriteLine("}");

            pageStyle = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "div.Section", sectionNumber);
            htmlWriter.Write(pageStyle);
            htmlWriter.Write("{");
            pageStyle = string.Format(CultureInfo.InvariantCulture, "{0}{1};", "page:Section", sectionNumber);
            htmlWriter.Write(pageStyle);
            htmlWriter.Write("}");
            htmlWriter.WriteLine();
        }

        /// <summary>
        /// Cancellation is checked at the start of each page, so a cancelled render stops between
        /// pages. Each page becomes a div whose class is Section plus the 1-based page number,
        /// holding header, body and footer in that order. The evaluation message and deferred text
        /// boxes are written after the div closes. A section-break br separates pages but is not
        /// written after the last one.
        /// </summary>
        private void RenderBody(WordHtmlWriter htmlWriter, CancellationToken cancel)
        {
            htmlWriter.WriteBeginTag("body");
            htmlWriter.CloseTag();
            for (int page = 0; page < _layout.PageCount; page++)
            {
                cancel.ThrowIfCancellationRequested();
                var layoutPage = _layout[page];
                string divClass = string.Format(CultureInfo.InvariantCulture, "Section{0}", page + 1);
                htmlWriter.WriteBeginTag("div");
                htmlWriter.WriteAttribute("class", divClass);
                htmlWriter.CloseTag();
                var masterReport = _layout.MasterReport;
                this.RenderHeaderFooterSection(layoutPage.Header, masterReport.PageHeader);

                this.RenderBodySection(layoutPage.BodyArea, masterReport.Body);

                this.RenderHeaderFooterSection(layoutPage.Footer, masterReport.PageFooter);

                htmlWriter.WriteEndTag("div");
                htmlWriter.WriteLine();

                var evalPos = layoutPage.CalculateEvaluationBounds(true, masterReport.EvaluationPosition);
                RenderEval(evalPos.Left, evalPos.Top, _layout.EvaluationMessage, htmlWriter);
                // Each queued item is rendered through its renderer cast to TextBoxRenderer, so
                // only items resolving to that renderer can be queued here.
                foreach (var pair in _context.RenderAfterPage)
                {
                    ((TextBoxRenderer)_context.GetRenderer(pair.Key, _context.Target)).RenderWithId(pair.Key, _context, pair.Value);
                }

                // Clearing the queue here keeps items deferred on this page from being written
                // again after the next page.
                _context.RenderAfterPage.Clear();

                if (page != _layout.PageCount - 1)
                {
                    htmlWriter.WriteLine(@"<br clear=""all"" style='page-break-before:always;mso-break-type:section-break' />");
                }
            }

            htmlWriter.WriteEndTag("body");
            htmlWriter.WriteLine();
        }

        /// <summary>
        /// Writes nothing for a null or empty message. Otherwise it writes a red 9pt Arial div at
        /// the given position, with z-index 9999 so it sits above the numbered page content.
        /// </summary>
        private static void RenderEval(float left, float top, string text, WordHtmlWriter writer)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            writer.WriteBeginTag("div");
            StringBuilder resultStyle = new StringBuilder();
            resultStyle.Append("font-family:Arial,sans-serif;");
            resultStyle.Append("color:red;");
            resultStyle.Append("font-size:9pt;");
            resultStyle.Append(ReportItemRenderer.GetLocationStyle(null, null, left, top));
            resultStyle.Append("z-index:9999;");
            writer.WriteAttribute("style", resultStyle.ToString());
            writer.WriteLine(text);
            writer.WriteEndTag("div");
        }

        /// <summary>
        /// A page that the master report gives no header or footer is skipped. Otherwise the area
        /// is drawn with that page section's style.
        /// </summary>
        private void RenderHeaderFooterSection(ILayoutArea section, Extensibility.Rendering.Components.IPageSection pageSection)
        {
            if (pageSection == null)
            {
                return;
            }

            this.RenderSection(section, pageSection.Style);
        }

        private void RenderBodySection(ILayoutArea section, Extensibility.Rendering.Components.IBody body)
        {
            if (body == null)
            {
                return;
            }

            this.RenderSection(section, body.Style);
        }

        /// <summary>
        /// Nothing is written for a null area or one without children. Children are sorted by their
        /// report item's ZIndex, using 0 when there is no item, not by the owner ZIndex used in
        /// Rebase. Zero-size children, hidden children and children without a renderer are skipped.
        /// </summary>
        private void RenderSection(ILayoutArea section, Extensibility.Rendering.Components.IStyle style)
        {
            if (section == null)
            {
                return;
            }

            if (section.Children == null)
            {
                return;
            }

            if (style != null)
            {
                this.RenderSectionStyle(section, style);
            }

            var children = section.Children.Where(x => !Utils.IsZeroSize(x)).OrderBy(x => x.ReportItem == null ? 0 : (int)x.ReportItem.ZIndex);
            foreach (var child in children)
            {
                if (Utils.IsHidden(child))
                {
                    continue;
                }

                ReportItemRenderer renderer = _context.GetRenderer(child, _context.Target);
                if (renderer != null)
                {
                    renderer.Render(child, _context);
                }
            }
        }

        /// <summary>
        /// Returns without output unless the style has a background color, a non-default border, a
        /// border style other than none or empty, or a background image. Otherwise it draws an
        /// absolutely positioned VML rectangle behind the section.
        /// </summary>
        private void RenderSectionStyle(ILayoutArea layoutArea, Extensibility.Rendering.Components.IStyle style)
        {
            var defaultBorder = ReportItemRenderer.UseDefaultBorder(style);
            var backGroundImageKey = _context.ImageManager.GetBackgroundImageKey(layoutArea, _context);
            if (!StyleHasBackgroundColor(style))
            {
                if (defaultBorder && Utils.IsNoneOrEmpty(style.DefaultBorderStyle) && string.IsNullOrEmpty(backGroundImageKey))
                {
                    return;
                }
            }

            _context.WordHtmlWriter.WriteBeginTag("v:rect");
            StringBuilder result = new StringBuilder();
            result.Append("mso-position-horizontal:absolute;mso-position-horizontal-relative:page;mso-position-vertical:absolute;mso-position-vertical-relative:page;position:absolute;");
            // Layout coordinates are in twips and are written in inches, so a Left of 1440 twips
            // becomes "margin-left:1in;".
            var length = PageReportModel.Length.FromTwips(layoutArea.Left);
            var leftMargin = length.ToInches();
            result.AppendFormat(CultureInfo.InvariantCulture, "margin-left:{0}in;", leftMargin);
            length = PageReportModel.Length.FromTwips(layoutArea.Top);
            var topMargin = length.ToInches();
            result.AppendFormat(CultureInfo.InvariantCulture, "margin-top:{0}in;", topMargin);
            length = PageReportModel.Length.FromTwips(layoutArea.Width);
            result.AppendFormat(CultureInfo.InvariantCulture, "width:{0}in;", length.ToInches());
            length = PageReportModel.Length.FromTwips(layoutArea.Height);
            result.AppendFormat(CultureInfo.InvariantCulture, "height:{0}in;", length.ToInches());

            var zIndex = Utils.GetZIndex(layoutArea, _context);
            result.AppendFormat(CultureInfo.InvariantCulture, "z-index:{0};", zIndex);
            _context.WordHtmlWriter.WriteStyle(result.ToString());

            if (StyleHasBackgroundColor(style))
            {
                _context.WordHtmlWriter.WriteAttribute("fillcolor", StyleBackGroundColor(style));
            }

            // A default border is drawn as the rectangle's own stroke. Otherwise the rectangle
            // gets stroked="f", and RenderGroupBorder draws the borders after the rectangle
            // closes, reusing the same position style string.
            if (defaultBorder)
            {
                ReportItemRenderer.RenderBorder(_context.WordHtmlWriter, style, true);
            }
            else
            {
                _context.WordHtmlWriter.WriteAttribute("stroked", "f");
            }

            if (!string.IsNullOrEmpty(backGroundImageKey))
            {
                // The image width is passed in points, and the area is read as an ILayoutSection
                // to pass its section type name.
                var sectionW = PageReportModel.Length.FromTwips(layoutArea.Width, PageReportModel.Length.Unit.Point);
                ReportItemRenderer.RenderBackgroundImage(backGroundImageKey, layoutArea, _context, (layoutArea as ILayoutSection).SectionType.ToString(), sectionW, style);
            }

            _context.WordHtmlWriter.WriteEndTag("v:rect");

            if (!defaultBorder)
            {
                ReportItemRenderer.RenderGroupBorder(layoutArea, _context.WordHtmlWriter, style, result.ToString());   
            }
        }

        private static string StyleBackGroundColor(Extensibility.Rendering.Components.IStyle style)
        {
            return Utils.GetCSSColor(style.BackgroundColor);
        }

        /// <summary>
        /// A background color counts as present only when its CSS form is neither none nor empty.
        /// </summary>
        private static bool StyleHasBackgroundColor(Extensibility.Rendering.Components.IStyle style)
        {
            return !Utils.IsNoneOrEmpty(StyleBackGroundColor(style));
        }
        #endregion

        #endregion

        #region Dispose

        /// <summary>
        /// Calling it more than once is harmless. The layout tree is disposed through an
        /// IDisposable cast, then the context.
        /// </summary>
        public void Dispose()
        {
            if (this._isDisposed)
            {
                return;
            }

            if (this._layout != null)
            {
                ((IDisposable)this._layout).Dispose();
            }

            if (_context != null)
            {
                this._context.Dispose();
            }
            this._isDisposed = true;
        }

        #endregion
    }
}
