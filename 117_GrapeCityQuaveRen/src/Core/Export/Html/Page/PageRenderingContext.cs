/*
 * Collects the HTML output of one report page. Unless header and footer writing is turned off,
 * head and body markup go to two in-memory buffers. CloseHtmlPage then appends them to the page
 * stream, head first. When it is turned off, HeadWriter and BodyWriter both write straight to the
 * page stream. The helpers write style blocks and the positioned tags for pages and sections,
 * taking style names and units from the shared RenderingExtensionContext. Callers open the page,
 * write content, call CloseHtmlPage, and only then flush or close the page stream.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Html.Page.Core;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
    internal class PageRenderingContext : IPageRenderingContext, IDisposable
    {
        internal IHtmlRenderingExtensionContextInternal MainContext
        {
            get { return _context; }
        }

        IHtmlRenderingExtensionContextInternal IPageRenderingContext.MainContext
        {
            get { return _context; }
        }

        private readonly StreamWrapper _head;
        private readonly StreamWrapper _body;
        private readonly RenderingExtensionContext _context;
        /// <summary>
        /// When true, no head or body buffers exist, and every writer property resolves to the page
        /// writer.
        /// </summary>
        private readonly bool _doNotWriteHeaderFooter;

        public XhtmlTextWriter PageWriter
        {
            get { return _page.Writer; }
        }

        private Uri Uri
        {
            get { return _page.StreamUri; }
        }


        /// <summary>
        /// Not readonly because ClosePrimaryStream sets it to null. PageWriter, Uri and the
        /// page-closing helpers must not be used after that call.
        /// </summary>
        private StreamWrapper _page;
        public int PageNumber { get; }
        public bool IsPageLast { get; }
        public EvaluationBannerSettings EvaluationBanner { get; set; } = new EvaluationBannerSettings();

        public XhtmlTextWriter BodyWriter
        {
            get
            {
                if (_doNotWriteHeaderFooter)
                {
                    return _page.Writer;
                }

                return _body.Writer;
            }
        }

        public XhtmlTextWriter HeadWriter
        {
            get
            {
                if (_doNotWriteHeaderFooter)
                {
                    return _page.Writer;
                }

                return _head.Writer;
            }
        }

        /// <summary>
        /// The buffers use the same encoding as the page. This lets CombineWith skip exactly that
        /// encoding's preamble when it appends them.
        /// </summary>
        public PageRenderingContext(
            StreamWrapper streamPage,
            RenderingExtensionContext context,
            bool doNotWriteHeaderFooter,
            int pageNumber,
            bool isLastInDocument,
            Encoding encoding)
        {
            _page = streamPage;
            _context = context;
            _doNotWriteHeaderFooter = doNotWriteHeaderFooter;
            PageNumber = pageNumber;
            IsPageLast = isLastInDocument;
            if (!_doNotWriteHeaderFooter)
            {
                _body = new StreamWrapper(encoding);
                _head = new StreamWrapper(encoding);
            }
        }

        /// <summary>
        /// If this page has an absolute URI, the target is made relative to it. Otherwise the
        /// target, relative or absolute, is returned unchanged.
        /// </summary>
        public string GetRelativeUri(Uri toUri)
        {
            if (Uri.IsAbsoluteUri)
            {
                return Uri.MakeRelativeUri(toUri).ToString();
            }

            return toUri.ToString();
        }

        internal void WriteImportedStyle(Uri styleUri)
        {
            WriteStyleOpenTag();
            HeadWriter.Write(string.Format(CultureInfo.InvariantCulture, "@import \"{0}\";", GetRelativeUri(styleUri)));
            HeadWriter.WriteLine();
            WriteStyleEndTag();
        }

        /// <summary>
        /// The CDATA markers sit inside CSS comments, so the block is read as character data by
        /// XHTML parsers and ignored by CSS parsers. WriteStyleEndTag must follow to close the
        /// markers and the tag.
        /// </summary>
        internal void WriteStyleOpenTag()
        {
            HeadWriter.RenderBeginTag("style");
            HeadWriter.AddAttribute("type", "text/css");
            HeadWriter.WriteLine();
            HeadWriter.WriteLine("/*<![CDATA[*/");
        }

        internal void WriteStyleEndTag()
        {
            HeadWriter.WriteLine();
            HeadWriter.WriteLine("/*]]>*/");
            HeadWriter.RenderEndTag();
            HeadWriter.WriteLine();
        }
        
        /// <summary>
        /// Returns false and writes nothing for a zero-height area, so the caller must call
        /// ClosePageSectionDiv only after a true result. The style is resolved once. It is either
        /// referenced through a registered class name, or in mail message mode appended inline to
        /// the style attribute.
        /// </summary>
        internal bool OpenPageSectionDiv(ILayoutArea area, float height, float width, IStyle style, bool isMailMessageMode)
        {
            if (height == 0) // skip empty containers
                return false;

            string styleString = _context.StyleManager.GetStyle(style, area, this, RenderOptions.HideOverflowStyle);

            var divAttributes = new NameValueCollection();
            if (!isMailMessageMode)
            {
                divAttributes.Add("class", _context.StyleManager.GetStyleName(styleString, this.PageNumber));
            }

            var sb = new StringBuilder();
            // Width and height are translated in the context's units, and the section is
            // relatively positioned so its children can be placed inside it.
            sb.AppendFormat(CultureInfo.InvariantCulture,
                "position:relative;width:{0};height:{1};", HtmlUtils.GetTranslatedLength(width, _context.Units),
                HtmlUtils.GetTranslatedLength(height, _context.Units));
            sb.Append("box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");

            if (isMailMessageMode)
            {
                sb.Append(styleString);
            }

            divAttributes.Add("style", sb.ToString());

            BodyWriter.WriteCustomDivTag(divAttributes);
            return true;
        }

        internal void ClosePageSectionDiv()
        {
            BodyWriter.RenderEndTag();
        }
        
        /// <summary>
        /// Adds the style and class entries to the caller's collection, so a passed-in collection
        /// comes back modified.
        /// </summary>
        internal void OpenPageTag(string tag, string width, string height, NameValueCollection attributes = null)
        {
            var sb = new StringBuilder();
            sb.Append("page-break-inside:avoid;page-break-after:always;position:relative;width:");
            sb.Append(width);
            sb.Append(";height:");
            sb.Append(height);
            sb.Append(";box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");


            attributes = attributes ?? new NameValueCollection();

            // A "frozen" attribute that parses as true keeps the content visible. A missing,
            // unparsable or "false" value clips the page with overflow:hidden.
            if (!bool.TryParse(attributes["frozen"], out var frozen) || !frozen)
                sb.Append("overflow:hidden;");

            attributes.Add("style", sb.ToString());

            attributes.Add("class", _context.StyleManager.GetStylesPrefix() + "page");

            BodyWriter.WriteCustomTag(tag, attributes);
        }

        /// <summary>
        /// The CSS margin shorthand runs top, right, bottom, left, so the margins are written in a
        /// different order than the parameters. This overload never adds overflow:hidden.
        /// </summary>
        internal void OpenPageTag(string tag, string width, string height, string marginTop, string marginLeft, string marginBottom, string marginRight, NameValueCollection attributes = null)
        {
            var sb = new StringBuilder();
            sb.Append( "page-break-inside:avoid;page-break-after:always;position:relative;width:" );
            sb.Append( width );
            sb.Append( ";height:" );
            sb.Append( height );
            sb.Append( ";margin:" );
            sb.Append( marginTop );
            sb.Append( " " );
            sb.Append( marginRight );
            sb.Append( " " );
            sb.Append( marginBottom );
            sb.Append( " " );
            sb.Append( marginLeft );
            sb.Append( ";box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;" );

            attributes = attributes ?? new NameValueCollection();
            attributes.Add("style", sb.ToString());

            attributes.Add("class", _context.StyleManager.GetStylesPrefix() + "page");

            BodyWriter.WriteCustomTag(tag, attributes);
        }

        internal void ClosePageDiv()
        {
            BodyWriter.RenderEndTag();
        }

        /// <summary>
        /// In fragment mode no document-level opening tags are written, and the output is meant to
        /// be embedded elsewhere.
        /// </summary>
        internal void OpenHtmlPage()
        {
            if (_context.HtmlSettings != null && _context.HtmlSettings.Fragment)
                return;
            RenderingExtensionCore.WriteOpeningTags(this);
        }

        internal void CloseHtmlPage()
        {
            // Merging happens before the fragment check, so buffered head and body content reaches
            // the page stream in fragment mode too.
            CombineHeadAndBodyWriters();
            if (_context.HtmlSettings != null && _context.HtmlSettings.Fragment)
                return;
            RenderingExtensionCore.WriteClosingHtmlTag(this);
        }

        private void CombineHeadAndBodyWriters()
        {
            if (_doNotWriteHeaderFooter)
            {
                return;
            }

            // Head before body keeps head markup ahead of body markup in the stream. CombineWith
            // closes each buffer's writer, so HeadWriter and BodyWriter return null afterwards.
            _page.CombineWith(_head);
            _page.CombineWith(_body);
        }

        /// <summary>
        /// Only flushes, and the page stream stays open for further writes or a later
        /// ClosePrimaryStream.
        /// </summary>
        public void ClosePageWriter()
        {
            _page.Writer?.Flush();
        }

        public void ClosePrimaryStream()
        {
            _page?.Close();
            _page = null;
        }

        /// <summary>
        /// Closes whichever of the page, body and head streams are still open.
        /// </summary>
        public void Dispose()
        {
            _page?.Close();
            _body?.Close();
            _head?.Close();
        }
    }
}
