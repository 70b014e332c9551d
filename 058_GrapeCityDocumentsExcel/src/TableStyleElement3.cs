/*
 * Describes one table style element: its type, a fill colour, a font and four border edges. Fill
 * is nullable, so it can be left unset.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class TableStyleElement3
    {
        public TableStyleElementType ElementType;
        public Nullable<ExcelColor> Fill;
        public FontStyle2 Font;
        public BorderEdge Top;
        public BorderEdge Bottom;
        public BorderEdge Left;
        public BorderEdge Right;
    }
}
