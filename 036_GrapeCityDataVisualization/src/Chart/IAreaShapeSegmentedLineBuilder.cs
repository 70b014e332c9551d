/*
 * Builds a segmented line for one area piece from a list of points and two cross points; TLocation
 * may be any IXyLocation type.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAreaShapeSegmentedLineBuilder
    {
        ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation;
    }
}
