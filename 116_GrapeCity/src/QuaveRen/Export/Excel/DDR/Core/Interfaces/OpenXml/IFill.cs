/*
 * A read-only cell fill made of a System.Drawing color, an OpenXml pattern and an Index.
 */
using System.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IFill
    {
        Color ForegroundColor { get; }

        PatternValues Pattern { get; }

        int Index { get; }
    }
}
