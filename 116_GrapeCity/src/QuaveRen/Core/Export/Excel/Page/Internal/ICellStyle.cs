/*
 * Declares a read-only cell style that combines a number format index, a font, a fill and borders
 * with OpenXML alignment values, text rotation, indent, wrapping, reading order and an
 * ApplyAlignment flag. The font, fill and borders each expose their own Index, and the style has
 * one too.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICellStyle
    {
        int NumberFormatIndex { get; }

        IFont2 Font { get; }

        IFill Fill { get; }

        ICellBorders CellBorders { get; }

        DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues VerticalAlignment { get; }

        DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues HorizontalAlignment { get; }

        int TextRotation { get; }

        int Indent { get; }

        bool WrapText { get; }

        int ReadingOrder { get; }

        bool ApplyAlignment { get; }

        int Index { get; }
    }
}
