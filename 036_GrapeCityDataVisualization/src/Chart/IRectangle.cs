/*
 * A rectangle whose left, top, width and height are settable, while right, bottom, location,
 * centre and size are read-only. It supports point containment and intersection tests, plus
 * inflate and offset calls that take x and y amounts and return void.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangle : ICloneable<IRectangle>, IEquatable<IRectangle>
    {
        double left { get; set; }
        double top { get; set; }
        double width { get; set; }
        double height { get; set; }
        double right { get; }
        double bottom { get; }
        IPoint location { get; }
        IPoint center { get; }
        ISize size { get; }
        bool contains(IPoint point);
        bool intersectsWith(IRectangle other);
        void inflate(double dx, double dy);
        void offset(double dx, double dy);
    }
}
