/*
 * Draws a line that can run across several page sections as one vertical segment per piece, at the
 * piece's X from its Start to its End. Each segment is passed to a Line control with this
 * control's weight, style and color, which renders it on the page. The pieces are built from the
 * drawing log first and cleared afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document.Section;
using Graphics = GrapeCity.QuaveRen.Document.Drawing.ARGraphics;

namespace GrapeCity.QuaveRen.Controls
{
    internal class EngineCrossSectionLine : CrossSectionControlBase
    {
        public EngineCrossSectionLine(CrossSectionCoordinate start, CrossSectionCoordinate end, float lineWeight, LineStyle lineStyle, Color color)
            : base(start, end, lineWeight, lineStyle, color) { }

        public override void Render(Page page, LayoutDrawingLog drawingLog, System.Collections.Generic.ICollection<CanvasItem> backitems)
        {
            CreateDrawInstances(page, drawingLog);

            foreach (DrawInstance instance in _instances)
            {
                var line = new Line();
                line.X2 = line.X1 = instance.X;
                line.Y1 = instance.Start;
                line.Y2 = instance.End;
                line.LineWeight = _lineWeight;
                line.LineStyle = _lineStyle;
                line.LineColor = _color;
                line.Render(null, page, new PointF(0, 0), 0, 0);
            }

            ClearDrawInstances();
        }
    }
}
