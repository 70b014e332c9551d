/*
 * Map grid lines: style, visibility, interval, and whether and where labels show.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
    public interface IMapGridLines
    {
        IStyle Style { get; }
        bool Hidden { get; }
        double Interval { get; }
        bool ShowLabels { get; }
        MapLabelPositionType LabelPosition { get; }
    }
}
