/*
 * An encoding with an optional aggregate for lightness values.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILightnessEncodingOption: IEncodingOption,IOption
    {
        Aggregate? aggregate { get; set; }
    }
}
