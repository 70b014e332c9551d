/*
 * An annotation overlay with start and end given as strings.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILineOverlayOption
        : IAnnotationOverlayOption, IOverlayOption, IOption
    {
        string start { get; set; }
        string end { get; set;  }
    }
}
