/*
 * Data label view for a radial bar point. It has a text position, settable connecting line points,
 * text location and angle, a rotate angle and a connecting line width, and it measures within a
 * suggested size. It computes label rectangles either from a center, angle, radius and label size,
 * or from an outside end point.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IBarRadialCartesianPointDataLabelView : IPointDataLabelView, IDataLabelView
    {
       TextPosition _position();

        List<IPoint> linePoints { get; set; }

        double _getRotateAngle();
        void _setTextLocation(IPoint value);
        void _setTextAngle(double? value);
        double getConnectingLineWidth();

        _RectangleShape getDefaultLabelRectangle(TextPosition textPosition, IPoint center, double angle, double radius, ISize labelSize);

        /// <summary>
        /// ensureInbound is a flag passed with the end point, center and label size.
        /// </summary>
        _RectangleShape _getOutsideLabelRectangleByPoint(IPoint endPosition, IPoint center, ISize labelSize, bool ensureInbound);

        IPlotConfigTextOption __option { get; }
        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);
    }
}
