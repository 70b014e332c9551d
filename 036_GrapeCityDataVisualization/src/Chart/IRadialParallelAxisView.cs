/*
 * A parallel axis view that adds a read-write centre, radius and degree.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRadialParallelAxisView : IParallelAxisView1
    {
        IPoint _center { get; set; }
        double _radius { get; set; }
        double _degree { get; set; }
    }
}
