/*
 * Unit label settings: text, a label style, a separate style and an optional label angle.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IUnitLabelOption : IOption
    {
        string text { get; set; }
        ILabelStyleOption textStyle { get; set; }
        IStyleOption style { get; set; }
        double? labelAngle { get; set; }
    }
}
