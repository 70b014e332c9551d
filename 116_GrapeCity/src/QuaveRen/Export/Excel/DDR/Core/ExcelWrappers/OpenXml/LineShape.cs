/*
 * Describes a straight line drawn over a cell range, converting the caller's integer style codes
 * into OpenXml drawing values at construction. Anchors use the same shift as images: start numbers
 * become zero-based and end numbers are kept.
 */
using System.Drawing;
using DocumentFormat.OpenXml.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization;
using GrapeCity.SharpCells.Implementation;
using LineCapValues = DocumentFormat.OpenXml.Drawing.LineCapValues;
using PresetLineDashValues = DocumentFormat.OpenXml.Drawing.PresetLineDashValues;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class LineShape : CellRange, ILineShape
    {
        public LineShape(Color color, int lineStyle, int lineCap, float lineWidth, bool flip, int compound,
            int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber) : base(startRowNumber,
            startColumnNumber, endRowNumber, endColumnNumber)
        {
            Color = color;
            // 0 gives Round, 1 gives Square, and any other value gives Flat.
            LineCap = lineCap == 0 ? LineCapValues.Round : lineCap == 1 ? LineCapValues.Square : LineCapValues.Flat;
            LineWidth = lineWidth;
            Flip = flip;
            // lineStyle and compound are cast to the SharpCells enums before StyleTransformer
            // converts them, so the integers must match those enum values.
            LineDashing = StyleTransformer.LineDashingToOpenXml((ShapeLineDashing) lineStyle);
            Compound = StyleTransformer.CompoundToOpenXml((GrapeCity.SharpCells.Implementation.Compound) compound);
        }

        public int FromColumnId => StartColumnNumber - 1;
        public int FromRowId => StartRowNumber - 1;
        public int ToColumnId => EndColumnNumber;
        public int ToRowId => EndRowNumber;
        public bool Flip { get; }
        public Color Color { get; }
        public PresetLineDashValues LineDashing { get; }
        public float LineWidth { get; }
        public LineCapValues LineCap { get; }
        public CompoundLineValues Compound { get; }
    }
}
