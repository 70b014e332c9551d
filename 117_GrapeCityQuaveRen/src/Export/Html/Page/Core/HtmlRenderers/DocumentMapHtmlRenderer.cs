/*
 * Writes the report's document map as HTML: a div with id "toc" holding nested ul/li lists of
 * anchors built from a bookmark metadata tree. As each entry is written, its layout area is also
 * registered with the rendering context. Plus and minus icons are loaded once, in the static
 * constructor, as base64 data URIs and substituted into the TOC script resource. Render stores the
 * writer that the other instance writers use, so WriteCustomUlTag depends on a prior Render call.
 */
using System;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Resources;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.IO;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers
{
    internal sealed class DocumentMapHtmlRenderer
    {
        /// <summary>
        /// Both image paths are filled once by the static constructor and shared by all instances.
        /// </summary>
        private static readonly string PlusImagePath;
        private static readonly string MinusImagePath;

        private readonly RenderingExtensionContext _context;
        /// <summary>
        /// Set by each Render call; WriteCustomUlTag and AddDocumentMapNodes write through it.
        /// </summary>
        private XhtmlTextWriter _writer;

        static DocumentMapHtmlRenderer()
        {
            Stream minusStream = R.GetResource("minus.png");
            // The whole resource is read by its length and embedded inline, so the script needs no
            // separate image files.
            MinusImagePath = "data:image/png;base64," + Convert.ToBase64String(new BinaryReader(minusStream).ReadBytes((int)minusStream.Length));
            Stream plusStream = R.GetResource("plus.png");
            PlusImagePath = "data:image/png;base64," + Convert.ToBase64String(new BinaryReader(plusStream).ReadBytes((int)plusStream.Length));
        }

        public DocumentMapHtmlRenderer(RenderingExtensionContext context)
        {
            _context = context;
        }

        public void Render(IMetadataDictionary bookmarkMap, XhtmlTextWriter writer)
        {
            // A null map or writer leaves the output and _writer untouched.
            if (bookmarkMap == null)
            {
                return;
            }

            if (writer == null)
            {
                return;
            }

            _writer = writer;

            _writer.WriteCustomDivTag("id", "toc");
            WriteCustomUlTag("class", "toc");
            AddDocumentMapNodes(bookmarkMap);
            // Closes the ul and then the div, the reverse of the order they were opened.
            _writer.RenderEndTag();
            _writer.RenderEndTag();
        }

        public void WriteCustomUlTag(string attributeName, string attributeValue)
        {
            _writer.RenderBeginTag("ul");
            _writer.AddAttribute(attributeName, attributeValue);
        }

        /// <summary>
        /// True only when the entry is a dictionary containing at least one child dictionary that
        /// itself has entries; leaf children and empty sub-dictionaries do not count.
        /// </summary>
        public static bool HasSubTrees(IMetadataDictionaryEntry entry)
        {
            if (!(entry is IMetadataDictionary dic))
            {
                return false;
            }

            return dic.OfType<IMetadataDictionary>().Any(x => x.Any());
        }

        private void AddDocumentMapNodes(IMetadataDictionaryEntry entry)
        {
            if (entry == null)
            {
                return;
            }

            if (!(entry is IMetadataDictionary dic))
            {
                return;
            }

            foreach (var child in dic)
            {
                var subDic = child as IMetadataDictionary;
                // Every child, branch or leaf, is registered with the context before its markup is
                // written.
                _context.AddDocumentMapArea(child.LayoutArea, child.Name);
                // A child with a non-empty sub-dictionary becomes an li whose anchor gets the
                // extra "parent" argument, followed by a nested ul filled recursively and closed
                // before its li. Other children become plain single-anchor items.
                if (subDic != null && subDic.Any())
                {
                    _writer.RenderBeginTag("li");
                    _writer.WriteAnchorTag(Uri.EscapeUriString(_context.LinkProvider.DocumentMapLink(child)), string.Empty, child.Name, "parent");
                    _writer.WriteLine();
                    _writer.RenderBeginTag("ul");
                    _writer.WriteLine();
                    AddDocumentMapNodes(subDic);
                    _writer.RenderEndTag();
                    _writer.WriteLine();
                    _writer.RenderEndTag();
                }
                else
                {
                    _writer.RenderBeginTag("li");
                    _writer.WriteAnchorTag(Uri.EscapeUriString(_context.LinkProvider.DocumentMapLink(child)), string.Empty, child.Name);
                    _writer.RenderEndTag();
                    _writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// The script body sits inside HTML comment markers within the script tag, and the minus
        /// and plus placeholders are replaced with the data URIs.
        /// </summary>
        public string GetTocScript()
        {
            return (
"\n<script type=\"text/javascript\">\n" +
"<!--" + R.GetTextFromResource("tocScript.js") + "\r\n\t//-->\r\n\t\r\n\t</script>\r\n"
).Replace("<%minusImage%>", MinusImagePath).Replace("<%plusImage%>", PlusImagePath);
        }

        public static string GetTocStyles()
        {
            return R.GetTextFromResource("tocStyles.txt");
        }
    }
}
