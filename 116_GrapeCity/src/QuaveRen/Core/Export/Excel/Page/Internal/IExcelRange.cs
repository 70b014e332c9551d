/*
 * Declares a rectangular cell range, given by a start row, a start column and row and column
 * counts, that export code both writes into and reads back. Setters cover value, font, background
 * color, borders, alignment, orientation, direction, indent, number format and wrapping, and
 * getters expose the current text, value and formatting. SetImage, AddHyperlink and SetLine place
 * content on the range, and Merge joins its cells.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IExcelRange
    {
        int StartRowNumber { get; }
        int RowCount { get; }
        int StartColumnNumber { get; }
        int ColumnCount { get; }

        /// <summary>
        /// autoSize defaults to true when omitted; the result comes back as an untyped object.
        /// </summary>
        object SetImage(byte[] imageData, System.Drawing.Color bgColor, bool autoSize = true);
        void AddHyperlink(string address, string textToDisplay);
        void SetLine(System.Drawing.Color color, int lineStyle, int lineCap, float lineWidth, bool flip, int compoundStyle);
        string Text { get; }
        object Value { get; }
        void Merge();
        void SetFont(FontInfo2 fontInfo);
        IDelayedContext GetDelayedContext();
        void SetValue(object value);
        double FontSize { get; }
        void SetBackgroundColor(System.Drawing.Color color);
        void SetBorders(IReadOnlyDictionary<BorderIndex, BorderEntry> borders);
        void SetOrientation(int angle);
        void SetDirection(string direction);
        /// <summary>
        /// The alignment getters return SharpCells HAlign and VAlign values, while the setters
        /// below take CellHorizontalAlign and CellVerticalAlign, so a value read here is not passed
        /// back to a setter without conversion.
        /// </summary>
        GrapeCity.SharpCells.HAlign HorizontalAlignment { get; }
        GrapeCity.SharpCells.VAlign VerticalAlignment { get; }
        void SetHorizontalAlignment(CellHorizontalAlign align);
        void SetVerticalAlignment(CellVerticalAlign align);
        GrapeCity.SharpCells.ReadingOrder Direction { get; }
        void SetIndentLevel(int indentLevel);
        void SetNumberFormat(string format);
        void SetWrapText(bool wrap);
        string NumberFormat { get; }
        bool WrapText { get; }
        System.Drawing.Color BackGroundColor { get; }
        System.Drawing.Color Color { get; }
        string FontName { get; }
        bool Bold { get; }
        bool SingleUnderline { get; }
        bool DoubleUnderline { get; }
        bool LineThrough { get; }
        int Orientation { get; }
        /// <summary>
        /// GetBorder is keyed by SharpCells BordersIndex, whereas SetBorders takes a dictionary
        /// keyed by BorderIndex.
        /// </summary>
        IBorderStyle GetBorder(GrapeCity.SharpCells.BordersIndex index);
    }
}
