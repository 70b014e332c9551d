/*
 * Declares read-only font settings (bold, italic, strikethrough, OpenXML underline, color, style
 * name and size) plus an integer Index.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IFont2
    {
        bool Bold { get; }
        bool Italic { get; }
        bool Strikethrough { get; }
        UnderlineValues Underline { get; }
        System.Drawing.Color Color { get; }
        string FontStyle { get; }
        double Size { get; }

        int Index { get; }
    }
}
