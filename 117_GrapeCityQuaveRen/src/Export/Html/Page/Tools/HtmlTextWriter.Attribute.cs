/*
 * Holds lowercase HTML attribute names as string constants, so writers emit them from one place
 * rather than from scattered literals. Besides standard attributes it has three frozen-cell names
 * that are not standard HTML attributes.
 */
namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
    internal static class HtmlTextWriterAttribute
    {
		public const string Alt = "alt";
        public const string Class = "class";
        public const string Colspan = "colspan";
        public const string Coords = "coords";
        public const string Rowspan = "rowspan";
        public const string Height = "height";
        public const string Href = "href";
        public const string Id = "id";
        public const string Name = "name";
        public const string Onclick = "onclick";
        public const string Shape = "shape";
        public const string Src = "src";
        public const string Style = "style";
        public const string Title = "title";
        public const string Width = "width";
        public const string Usemap = "usemap";
		/// <summary>
		/// The value is the bare word data, not a data- prefix; in HTML it is the attribute of an
		/// object element.
		/// </summary>
		public const string Data = "data";
		public const string Target = "target";
        /// <summary>
        /// Cols through Border are presentational table attributes from HTML 4, which browsers
        /// still honour.
        /// </summary>
        public const string Cols = "cols";
        public const string Valign = "valign";
        public const string Bgcolor = "bgcolor";
        public const string Align = "align";
        public const string Cellpadding = "cellpadding";
        public const string Cellspacing = "cellspacing";
        public const string Border = "border";
        /// <summary>
        /// The string has frozenborders with an s while the constant name does not; anything
        /// matching this attribute in the output must use the string.
        /// </summary>
        public const string FrozenBorderOverflow = "frozenbordersoverflow";
        public const string FrozenBorderStyle = "frozenborderstyle";
        public const string FrozenCellStyle = "frozencellstyle";

    }
}
