/*
 * Declares a line shape that has IShape's anchor rows and columns and adds flip, color and width,
 * plus OpenXML Drawing dash, cap and compound line values.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Abstraction for OpenXML line shape object
    /// </summary>
    internal interface ILine : IShape
    {
        bool Flip { get; }
        Color Color { get; }
        DocumentFormat.OpenXml.Drawing.PresetLineDashValues LineDashing { get; }
        float LineWidth { get; }
        DocumentFormat.OpenXml.Drawing.LineCapValues LineCap { get; }
        DocumentFormat.OpenXml.Drawing.CompoundLineValues Compound { get; }
    }
}
