/*
 * Turns HTML text into a CssXmlDocument. Input from a string, a file or a reader goes through
 * SgmlReader, which lower-cases names and treats HTML void elements as empty. The document then
 * gets a built-in user-agent stylesheet. XmlLocalResolver answers DTD and entity lookups from
 * resources embedded in the assembly, or else with an empty stream, and LocalEntityResolver routes
 * SgmlReader's entity requests to it.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SgmlReader;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom
{
    internal static class DocumentLoader
    {
        /// <summary>
        /// User-agent CSS given to every loaded document: default display types, margins, font
        /// sizes and weights, list styles and bidirectional rules for HTML elements.
        /// </summary>
        public const string DefaultStyles =
        @"*         { display: inline }html, address,blockquote,body, dd, div,dl, dt, fieldset, form,frame, frameset,h1, h2, h3, h4,h5, h6, noframes,ol, p, ul, center,dir, hr, menu, pre   { display: block }li              { display: list-item }head, style, script,title, param, meta, base                 { display: none }table           { display: table }tr              { display: table-row }thead           { display: table-header-group }tbody           { display: table-row-group }tfoot           { display: table-footer-group }col             { display: table-column }colgroup        { display: table-column-group }td, th          { display: table-cell; }caption         { display: table-caption }th              { font-weight: bold; text-align: center }caption         { text-align: center }body            { margin: 8px; line-height: 1.12em }h1              { font-size: 2em; margin: .67em 0 }h2              { font-size: 1.5em; margin: .75em 0 }h3              { font-size: 1.17em; margin: .83em 0 }h4, p,blockquote, ul,fieldset, form,ol, dl, dir,menu            { margin: 1.12em 0 }h5              { font-size: .83em; margin: 1.5em 0 }h6              { font-size: .75em; margin: 1.67em 0 }h1, h2, h3, h4,h5, h6,strong          { font-weight: bold }b               { font-weight: bold }blockquote      { margin-left: 40px; margin-right: 40px }i, cite, em, dfn,var, address    { font-style: italic }pre, tt, code,kbd, samp       { font-family: monospace }pre             { white-space: pre }button, textarea,input, object, select          { display:inline-block; }big             { font-size: 1.5em }small, sub, sup { font-size: .83em }sub             { vertical-align: sub }sup             { vertical-align: super }table           { border-spacing: 2px; }thead, tbody,tfoot           { vertical-align: middle }td, th          { vertical-align: inherit }s, strike, del  { text-decoration: line-through }hr              { border: 1px inset }ol, ul          { padding-left: 40px }dir, menu, dd   { margin-left: 40px }ol              { list-style-type: decimal }ul              { list-style-type: disc }ol ul, ul ol,ul ul, ol ol    { margin-top: 0; margin-bottom: 0 }u, ins,a          { text-decoration: underline }q:before        {content:""""""}q:after        {content:""""""}q q:before        {content:""'""}q q:after        {content:""'""}:before, :after { white-space: pre-line }center          { text-align: center }abbr, acronym   { font-variant: small-caps; letter-spacing: 0.1em }:link, :visited { text-decoration: underline }:focus          { outline: thin dotted invert }/* Begin bidirectionality settings (do not change) */bdo[dir=""ltr""]  { direction: ltr; unicode-bidi: bidi-override }bdo[dir=""rtl""]  { direction: rtl; unicode-bidi: bidi-override }*[dir=""ltr""]    { direction: ltr; unicode-bidi: embed }*[dir=""rtl""]    { direction: rtl; unicode-bidi: embed }BDO[DIR=""ltr""]  { direction: ltr; unicode-bidi: bidi-override }BDO[DIR=""rtl""]  { direction: rtl; unicode-bidi: bidi-override }*[DIR=""ltr""]    { direction: ltr; unicode-bidi: embed }*[DIR=""rtl""]    { direction: rtl; unicode-bidi: embed }";

        /// <summary>
        /// Only the exact lowercase "&lt;br&gt;" is rewritten as self-closing; other spellings such
        /// as "&lt;BR&gt;" pass through unchanged.
        /// </summary>
        public static CssXmlDocument FromString(string data)
        {
            data = data.Replace("<br>", "<br />");
            return DocumentLoader.FromStreamReader(new StringReader(data));
        }

        public static CssXmlDocument FromFile(string fileName)
        {
            // The reader is disposed whether loading returns or throws.
            using (StreamReader sr = File.OpenText(fileName))
            {
                return DocumentLoader.FromStreamReader(sr);
            }
        }

        public static CssXmlDocument FromStreamReader(TextReader stream)
        {
            var newDoc = new CssXmlDocument
            {
                XmlResolver = XmlLocalResolver.Instance
            };

            // Static is switched on only for the load, and its earlier value is restored at the
            // end.
            bool staticState = newDoc.Static;

            newDoc.Static = true;

            newDoc.AddStyleElement("style");

            // Element names are folded to lower case, and entity content is fetched through
            // LocalEntityResolver.
            SgmlReader sgmlReader = new SgmlReader
            {
                InputStream = stream,
                CaseFolding = CaseFolding.ToLower,
                Resolver = new LocalEntityResolver(),
                ElementIsEmpty = tag =>
                {
                    // HTML void elements: marking them empty keeps the reader from waiting for
                    // closing tags that HTML does not write.
                    if (tag == "img" || tag == "br" || tag == "hr" || tag == "input" || tag == "link" || tag == "source" ||
                        tag == "col" || tag == "area" || tag == "base" || tag == "meta" || tag == "embed" || tag == "param" ||
                        tag == "track" || tag == "wbr" || tag == "keygen")
                        return true;
                    return false;
                }
            };

            newDoc.Load(sgmlReader);

            newDoc.mUserAgentStyleSheet = new ReportsCore.FormattedText.SharpVectors.Dom.Css.CssStyleSheet(DefaultStyles, CssStyleSheetType.UserAgent);

            // An input with no root element fails here; CreateInitialBlock catches
            // FormattedTextException and shows its message instead.
            if (newDoc.DocumentElement == null)
            {
                throw new FormattedTextException();
            }

            // BaseNodeName is static, so every CssXmlDocument shares it, and it holds the root
            // name of the most recently loaded document.
            CssXmlDocument.BaseNodeName = newDoc.DocumentElement.Name;
            newDoc.Static = staticState;

            return newDoc;
        }

        /// <summary>
        /// Adapter that lets SgmlReader fetch entity content through XmlLocalResolver.
        /// </summary>
        private class LocalEntityResolver : IEntityResolver
        {
            #region Implementation of IResolver

            public IEntityContent GetContent(Uri uri)
            {
                var localContent = new LocalContent(uri);
                return localContent;
            }

            private class LocalContent : IEntityContent
            {
                private readonly Uri _uri;

                public LocalContent(Uri uri)
                {
                    _uri = uri;
                    if (!_uri.IsAbsoluteUri)
                    {
                        _uri = new Uri(new Uri("file://local"), _uri);
                    }
                }

                public Stream Open()
                {
                    // The role is empty; the result is an embedded resource stream, an empty
                    // MemoryStream, or null when a named resource is missing from the assembly.
                    return DocumentLoader.XmlLocalResolver.Instance.GetEntity(_uri, string.Empty, typeof(Stream)) as Stream;
                }

                /// <summary>
                /// Encoding and MimeType are never assigned, so both stay null.
                /// </summary>
                public System.Text.Encoding Encoding { get; }
                public string MimeType { get; }

                /// <summary>
                /// Returns the absolute URI built in the constructor.
                /// </summary>
                public Uri Redirect
                {
                    get
                    {
                        return _uri;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Serves the XHTML DTD and entity files from embedded resources by matching the end of the
        /// path; the checks run in order, so any path ending in .dtd gets the strict DTD.
        /// </summary>
        internal class XmlLocalResolver : XmlUrlResolver
        {
            public static readonly XmlLocalResolver Instance = new XmlLocalResolver();

            private const string DTD = ".dtd";
            private const string LatinEntities = "xhtml-lat1.ent";
            private const string SpecialEntities = "xhtml-special.ent";
            private const string SymbolEntites = "xhtml-symbol.ent";

            public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
            {
                if (absoluteUri.LocalPath.EndsWith(DTD))
                {
                    return GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.xhtml1-strict.dtd");
                }
                if (absoluteUri.LocalPath.EndsWith(LatinEntities))
                {
                    return GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.xhtml-lat1.ent");
                }
                if (absoluteUri.LocalPath.EndsWith(SpecialEntities))
                {
                    return GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.xhtml-special.ent");
                }
                if (absoluteUri.LocalPath.EndsWith(SymbolEntites))
                {
                    return GetType().Module.Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Rendering.Res.xhtml-symbol.ent");
                }

                // Any other URI gets an empty stream, so unknown references resolve to no content
                // instead of being fetched.
                return new MemoryStream();
            }
        }

    }
}
