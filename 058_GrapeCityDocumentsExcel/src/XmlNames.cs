/*
 * Holds the string names used when serializing workbook data: file extensions, value prefixes,
 * folder names and element or attribute names. Many names are one or two letters, and the same
 * letter is reused under different fields, so its meaning depends on the element it appears in.
 * All are public static fields rather than constants, so any code can reassign them while the
 * program runs.
 */
namespace GrapeCity.Documents.Excel
{
    class XmlNames
    {
        /// <summary>
        /// The two file extensions include the leading dot, so they can be appended directly to a
        /// name.
        /// </summary>
        public static string JsonExtension = ".json";
        public static string XmlExtension = ".xml";
        /// <summary>
        /// Prefixes are short tags with a trailing underscore, meant to be placed in front of a
        /// value or key.
        /// </summary>
        public static string NumberPrefix = "n_";
        public static string ColorPrefix = "c_";
        public static string LosslessMode = "lossless";
        public static string RelsFolder = "rels";
        public static string RelationshipsElement = "Relationships";
        public static string XmlNamespaceAttr = "xmlns";
        public static string SharedColorsElement = "sharedColors";
        public static string NumFmtsElement = "numFmts";
        /// <summary>
        /// Holds the same text as DrawingMlPrefixAlt at the end of this class.
        /// </summary>
        public static string AnsPrefix = "a";
        /// <summary>
        /// "f" is also the value of FontTag and FamilyElement.
        /// </summary>
        public static string FormulaElement = "f";
        public static string FontsElement = "fonts";
        public static string FontTag = "f";
        /// <summary>
        /// "v" is also used by VerticalBorderElement and VerticalAlignElement, while
        /// VerticalAlignAttr uses "va".
        /// </summary>
        public static string ValueElement = "v";
        public static string DataElement = "d";
        /// <summary>
        /// "c" is shared with ColorElement and CharsetElement.
        /// </summary>
        public static string ColumnElement = "c";
        public static string TextElement = "t";
        public static string FillsElement = "fills";
        public static string StyleElement = "s";
        public static string PatternElement = "p";
        public static string ColorElement = "c";
        public static string DiagonalBorderElement = "d";
        /// <summary>
        /// TopBorderText and TopBorderElement both hold "t", the same text as TextElement.
        /// </summary>
        public static string TopBorderText = "t";
        public static string PatternTag = "p";
        public static string BorderItemsElement = "borderItems";
        public static string BorderStyleElement = "s";
        /// <summary>
        /// Border sides use one letter each: l, r, t, b, with v and h for inner lines and "d" for
        /// the diagonal.
        /// </summary>
        public static string BordersElement = "borders";
        public static string LeftBorderElement = "l";
        public static string RightBorderElement = "r";
        public static string TopBorderElement = "t";
        public static string BottomBorderElement = "b";
        public static string VerticalBorderElement = "v";
        public static string HorizontalBorderElement = "h";
        public static string UnderlineElement = "u";
        public static string DiagonalElement = "d";
        public static string CellXfsElement = "cellXfs";
        public static string CellStyleXfsElement = "cellStyleXfs";
        public static string CharsetElement = "c";
        public static string FamilyElement = "f";
        public static string HeightElement = "h";
        public static string VerticalAlignElement = "v";
        public static string BoldElement = "b";
        public static string LineElement = "l";
        public static string WidthElement = "w";
        /// <summary>
        /// Two-letter names such as "se" and "st" are distinct from the one-letter "s" used by
        /// StyleElement, BorderStyleElement and ShadowElement.
        /// </summary>
        public static string SeparatorElement = "se";
        public static string StrikeElement = "st";
        public static string ShadowElement = "s";
        public static string TableStyleElement = "ts";
        public static string QuotePrefixElement = "q";
        public static string VerticalAlignAttr = "va";
        public static string YearElement = "y";
        public static string ZoomElement = "z";
        public static string RowElement = "r";
        public static string ErrorElement = "e";
        public static string UnderlineStyleElement = "u";
        public static string GradientElement = "g";
        public static string IndexedElement = "i";
        public static string ImageElement = "im";
        public static string OutlineElement = "o";
        public static string BlipElement = "bl";
        public static string XElement = "x";
        public static string BlipFillElement = "bi";
        public static string NameElement = "n";
        public static string KeyElement = "k";
        public static string PageElement = "p";
        public static string TableElement = "tb";
        public static string LockElement = "lo";
        public static string ContentTypeElement = "ct";
        public static string CellBorderElement = "cb";
        public static string DataDescriptorElement = "dd";
        public static string JustifyElement = "j";
        /// <summary>
        /// The names from here on are full words rather than abbreviations.
        /// </summary>
        public static string NamedStylesMap = "namedStylesMap";
        public static string HtmlFonts = "htmlFonts";
        public static string CommonSharedStrings = "commonSharedStrings";
        public static string FormatStrings = "formatStrings";
        public static string RefAttribute = "ref";
        public static string AllowCellOverflow = "allowCellOverflow";
        public static string DrawingMlPrefixAlt = "a";
    }
}
