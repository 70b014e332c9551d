/*
 * A line shape over a cell range with a color, a width, a Flip flag and DrawingML dash, cap and
 * compound styles.
 */
using System.Drawing;
using DocumentFormat.OpenXml.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface ILineShape: IShape, ICellRange
    {
        bool Flip { get; }
        Color Color { get; }
        PresetLineDashValues LineDashing { get; }
        float LineWidth { get; }
        LineCapValues LineCap { get; }
        CompoundLineValues Compound { get; }
    }
}
