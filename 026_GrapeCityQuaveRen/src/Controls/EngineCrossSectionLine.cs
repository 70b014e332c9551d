/*
 * Draws one vertical line per page piece of a cross section. Each piece becomes a `Line` at the
 * instance's X, running from its Start to its End, and is rendered onto the page with a zero
 * offset. The draw instances are cleared after all pieces are drawn.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls
{
    internal class EngineCrossSectionLine : CrossSectionControlBase
    {
        public EngineCrossSectionLine(CrossSectionCoordinate start, CrossSectionCoordinate end,
            float lineWeight, LineStyle lineStyle, Color color)
            : base(start, end, lineWeight, lineStyle, color)
        {
        }

        public override void Render(Page page, LayoutDrawingLog drawingLog, ICollection<CanvasItem> backitems)
        {
            CreateDrawInstances(page, drawingLog);
            foreach (var instance in _instances)
            {
                var line = new Line { X2 = instance.X, X1 = instance.X, Y1 = instance.Start, Y2 = instance.End, LineWeight = _lineWeight, LineStyle = _lineStyle, LineColor = _color };
                // The line's coordinates are already absolute on the page, so it is rendered with
                // a zero origin and a null first argument.
                line.Render(null, page, new PointF(0,0), 0, 0);
            }
            ClearDrawInstances();
        }
    }
}
