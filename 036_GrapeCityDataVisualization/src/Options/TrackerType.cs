/*
 * Tracker kinds returned by ITrackerOption.type; LINE is an alias of Line, while Cross and CrossX
 * are different members.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TrackerType
    {
        CrossX,
        CrossY,
        Area,
        KEEP,
        Line,
        arcAxisMajor,
        axisValue,
        crosshairX,
        dataValue,
        horizontal,
        title,
        tooltip,
        valueAxisMajor,
        LINE = Line,
        Cross
    }
}
