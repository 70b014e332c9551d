/*
 * Holds a reference-line label offset as a string rather than a number.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IKrewRadarReferenceLineLabelOffsetOption : IOption
    {
        string offset { get; set; }
    }
}
