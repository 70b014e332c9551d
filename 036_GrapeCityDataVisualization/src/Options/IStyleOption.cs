/*
 * Basic fill and stroke style; opacities and stroke width are nullable, while fill and stroke
 * colors go through IColorOption.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IStyleOption : IOption
    {
        double? fillOpacity { get; set; }

        double? strokeOpacity { get; set; }

        IColorOption stroke { get; set; }

        double? strokeWidth { get; set; }

        string strokeDasharray { get; set; }

        IColorOption fill { get; set; }
    }
}
