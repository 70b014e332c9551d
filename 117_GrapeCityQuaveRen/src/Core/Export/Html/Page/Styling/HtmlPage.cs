/*
 * Builds one HTML output page. When head and body are buffered, content goes to two in-memory
 * streams, and FinishPageDocument appends them to the page stream before writing the document end;
 * otherwise every writer is the page stream's own writer. Callers write through HeadWriter and
 * BodyWriter, opening and closing style and container elements in pairs. FinishPage writes the
 * document start, and FinishPageDocument merges the buffers and writes the end; in fragment mode
 * both skip the document wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    internal class HtmlPage : IPageContext, System.IDisposable
    {
        private readonly PageStream headStream;

        private readonly PageStream bodyStream;

        /// <summary>
        /// Not readonly because ClosePrimaryStream sets it to null; after that, PageWriter, PageUri
        /// and the unbuffered writers would throw NullReferenceException.
        /// </summary>
        private GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.PageStream pageStream;

        private readonly GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlRenderContext context;
        private readonly bool doNotWriteHeaderFooter;
        private readonly int pageNumber;
        private readonly bool isLastInDocument;

        public IMainRenderContext MainContext
        {
            get { return context; }
        }

        public HtmlWriter PageWriter
        {
            get { return pageStream.Writer; }
        }

        private System.Uri PageUri { get { return pageStream.StreamUri; } }

        public int PageNumber
        {
            get { return pageNumber; }
        }

        public bool IsPageLast
        {
            get { return isLastInDocument; }
        }

        /// <summary>
        /// With doNotWriteHeaderFooter set, head and body share the page stream's writer, so
        /// content appears in the order it is written; otherwise each has its own buffer until
        /// CombineStreams runs.
        /// </summary>
        public HtmlWriter BodyWriter
        {
            get { return doNotWriteHeaderFooter ? pageStream.Writer : bodyStream.Writer; }
        }

        public HtmlWriter HeadWriter
        {
            get { return doNotWriteHeaderFooter ? pageStream.Writer : headStream.Writer; }
        }

        public GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.EvaluationBannerContent EvaluationBanner { get => evaluationBanner; set => evaluationBanner = value; }

        private EvaluationBannerContent evaluationBanner = new EvaluationBannerContent();

        public HtmlPage(PageStream streamPage, HtmlRenderContext context, bool doNotWriteHeaderFooter, int pageNumber, bool isLastInDocument, System.Text.Encoding encoding)
        {
            pageStream = streamPage;
            this.context = context;
            this.doNotWriteHeaderFooter = doNotWriteHeaderFooter;
            this.pageNumber = pageNumber;
            this.isLastInDocument = isLastInDocument;

            // The buffers are in-memory, because PageStream creates a MemoryStream when it is
            // given no stream, and they use the page's encoding.
            if (!this.doNotWriteHeaderFooter)
            {
                bodyStream = new PageStream(encoding);
                headStream = new PageStream(encoding);
            }
        }

        public string GetRelativeUri(System.Uri toUri)
        {
            if (PageUri.IsAbsoluteUri)
                return PageUri.MakeRelativeUri(toUri).ToString();
            return toUri.ToString();
        }
        internal void WriteStyleImport(System.Uri uri)
        {
            BeginStyleElement();
            HeadWriter.WriteRawContent(string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, "@import \"{0}\";", (object)GetRelativeUri(uri)));
            HeadWriter.WriteEmptyLine();
            EndStyleElement();
        }

        /// <summary>
        /// Opens the style element with a CDATA start wrapped in a CSS comment, so the text reads
        /// the same whether it is parsed as HTML or as XML; it must be paired with EndStyleElement.
        /// </summary>
        internal void BeginStyleElement()
        {
            HeadWriter.StartElement("style");
            HeadWriter.AddAttribute("type", "text/css");
            HeadWriter.WriteEmptyLine();
            HeadWriter.WriteRawLine("/*<![CDATA[*/");
        }

        internal void EndStyleElement()
        {
            HeadWriter.WriteEmptyLine();
            HeadWriter.WriteRawLine("/*]]>*/");
            HeadWriter.EndElement();
            HeadWriter.WriteEmptyLine();
        }

        /// <summary>
        /// Opens a relatively positioned div of the given size in points. The div either references
        /// the area's style by class name or, with inlineStyle, appends the string GetStyle
        /// returned to the inline style. A zero height writes nothing and returns false, so the
        /// caller must not call EndBodyElement in that case.
        /// </summary>
        internal bool WriteStyledBox(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area, float height, float width, GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style, bool inlineStyle)
        {
            if (height == 0.0)
                return false;
            string styleName = context.StyleManager.GetStyle(style, area, (GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.IPageContext)this, RenderOptions.HideOverflowStyle);
            NameValueCollection divAttrsCollection = new NameValueCollection();

            if (!inlineStyle)
                divAttrsCollection.Add("class", context.StyleManager.GetStyleName(styleName, this.PageNumber));
            // Border-box sizing, with vendor prefixes, keeps borders and padding inside the stated
            // width and height.
            string str = string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, "position:relative;width:{0};height:{1};", (object)GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleHelper.GetTranslatedLength(width, context.Units), (object)GrapeCity.QuaveRen.Core.Export.Html.Page.Styling.HtmlStyleHelper.GetTranslatedLength(height, context.Units)) + "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";

            if (inlineStyle)
                str += styleName;
            divAttrsCollection.Add("style", str);
            this.BodyWriter.StartDivWithAttributes(divAttrsCollection);
            return true;
        }

        internal void EndBodyElement()
        {
            BodyWriter.EndElement();
        }

        /// <summary>
        /// Opens the page element with a forced break after it. Overflow is hidden unless attrs
        /// holds a "frozen" value that parses as true; for example, "True" keeps overflow visible,
        /// while a missing or unparsable value hides it. The caller's collection gains style and
        /// class entries, and NameValueCollection.Add joins them with any existing values.
        /// </summary>
        internal void WritePageContainer(string name, string width, string height, NameValueCollection attrs = null)
        {
            string styles = "page-break-inside:avoid;page-break-after:always;position:relative;width:" + width + ";height:" + height + ";box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;";
            attrs = attrs ?? new NameValueCollection();
            if (!bool.TryParse(attrs["frozen"], out bool isFrozen) || !isFrozen)
                styles += "overflow:hidden;";
            attrs.Add("style", styles);
            attrs.Add("class", context.StyleManager.GetStylesPrefix() + "page");
            BodyWriter.StartElementWithAttributes(name, attrs);
        }

        /// <summary>
        /// Like WritePageContainer, but it adds margins and never hides overflow; the attrs passed
        /// in are modified the same way.
        /// </summary>
        internal void WritePageWithMargins(string name, string width, string height, string top, string right, string bottom, string left, NameValueCollection attrs = null)
        {
            attrs = attrs ?? new NameValueCollection();
            attrs.Add("style", "page-break-inside:avoid;page-break-after:always;position:relative;width:" + width + ";height:" + height + ";margin:" + top + " " + left + " " + bottom + " " + right + ";box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
            attrs.Add("class", context.StyleManager.GetStylesPrefix() + "page");
            BodyWriter.StartElementWithAttributes(name, attrs);
        }

        internal void EndBodyContainer()
        {
            BodyWriter.EndElement();
        }

        /// <summary>
        /// Writes the document start unless Fragment is set; null settings count as a full
        /// document.
        /// </summary>
        internal void FinishPage()
        {
            if (context.HtmlSettings != null && context.HtmlSettings.Fragment)
                return;
            HtmlPageWriter.WriteDocumentStart(this);
        }

        /// <summary>
        /// Head and body are merged before the fragment check, so fragment output still receives
        /// them; only the document end is skipped.
        /// </summary>
        internal void FinishPageDocument()
        {
            this.CombineStreams();
            if (context.HtmlSettings != null)
            {
                if (context.HtmlSettings.Fragment)
                    return;
            }
            HtmlPageWriter.WriteDocumentEnd(this);
        }

        /// <summary>
        /// Head is appended before body so head content comes first; each CombineWith closes that
        /// buffer's writer.
        /// </summary>
        private void CombineStreams()
        {
            if (doNotWriteHeaderFooter)
                return;
            this.pageStream.CombineWith(this.headStream);
            this.pageStream.CombineWith(this.bodyStream);
        }

        public void ClosePageWriter()
        {
            pageStream.Writer?.Flush();
        }

        /// <summary>
        /// Nulls the field so that a later Dispose skips the page stream.
        /// </summary>
        public void ClosePrimaryStream()
        {
            pageStream?.Close();
            pageStream = null;
        }

        /// <summary>
        /// Closes whatever is still open; PageStream.Close nulls what it closes, so a second close
        /// has no further effect.
        /// </summary>
        public void Dispose()
        {
            pageStream?.Close();
            bodyStream?.Close();
            headStream?.Close();
        }
    }
}
