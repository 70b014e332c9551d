/*
 * Holds a label's box and the two ends of its connecting line.
 */
using System.Drawing;

namespace DataVisualization
{
    internal class _DataLabelPosition
    {
        public PointF pt1;
        public PointF pt2;
        public RectangleF rect;
    }
}
