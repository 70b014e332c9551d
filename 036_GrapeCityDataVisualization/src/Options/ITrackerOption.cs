/*
 * Tracker settings: a style that callers can set and a type they can only read.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITrackerOption : IOption
    {
        TrackerType type { get; }
        IStyleOption style { get; set; }
    }
}
