/*
 * Band overlay along one axis between optional start and end values, with a style.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IReferenceBandOverlayOption
        : IOverlayOption, IOption
    {
        AxisType axis { get; set; }
        IStyleOption style { get; set; }

        double? start { get; set; }

        double? end { get; set; }
    }
}
