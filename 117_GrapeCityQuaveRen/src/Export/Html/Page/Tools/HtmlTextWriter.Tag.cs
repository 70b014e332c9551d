/*
 * Holds lowercase HTML element names as string constants used when writing tags. Some values, such
 * as style and title, equal constants in HtmlTextWriterAttribute; the class used tells whether an
 * element or an attribute is meant.
 */
namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
    internal static class HtmlTextWriterTag
    {
        public const string A = "a";
        public const string Area = "area";
        public const string Body = "body";
        public const string Br = "br";
        public const string Col = "col";
        public const string Colgroup = "colgroup";
        public const string Div = "div";
        public const string Head = "head";
        public const string Html = "html";
        public const string Img = "img";
        public const string Li = "li";
        public const string Map = "map";
        public const string P = "p";
        public const string Style = "style";
        public const string Span = "span";
        public const string Table = "table";
        public const string Title = "title";
        public const string Td = "td";
        public const string Th = "th";
        public const string Tr = "tr";
        public const string Ul = "ul";
        /// <summary>
        /// Unlike its neighbours this constant's name is lowercase, so callers write
        /// HtmlTextWriterTag.thead.
        /// </summary>
        public const string thead = "thead";
        /// <summary>
        /// Frameset, Frame and Noframes are HTML 4 frame elements, which HTML5 documents do not
        /// support.
        /// </summary>
        public const string Frameset = "frameset";
        public const string Frame = "frame";
        public const string Noframes = "noframes";
        public const string Meta = "meta";
    }
}
