/*
 * A read-only font made of bold, italic and strikethrough flags, an OpenXml underline, a
 * System.Drawing color, a style name, a size and an Index.
 */
using System.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IFont
    {
        bool Bold { get; }

        bool Italic { get; }

        bool Strikethrough { get; }

        UnderlineValues Underline { get; }

        Color Color { get; }

        string FontStyle { get; }

        double Size { get; }

        int Index { get; }
    }

}
