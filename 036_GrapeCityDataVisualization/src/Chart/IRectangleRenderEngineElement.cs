/*
 * A rectangle element for a render engine. Its position and size are read-only. Fill, stroke,
 * their opacities, stroke width, dash pattern and stroke scaling are settable, and the numeric and
 * bool settings among them are nullable.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IRectangleRenderEngineElement : IRenderEngineElement
    {
        double left { get; }

        double top { get; }

        double width { get; }

        double height { get; }

        double? fillOpacity { get; set; }

        IColor fill { get; set; }

        double? strokeOpacity { get; set; }

        IColor stroke { get; set; }

        double? strokeWidth { get; set; }

        string strokeDasharray { get; set; }

        bool? scalingStroke { get; set; }
    }
}
