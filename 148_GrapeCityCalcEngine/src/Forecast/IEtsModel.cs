/*
 * A read-only series of timeline points paired with values, with lookups in both directions
 * between an index and its timeline value.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine.Forecast
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IEtsModel
    {
        int Count { get; }
        double[] Timelines { get; }
        double[] Values { get; }

        double GetTimeline(int index);
        int GetTimelineIndex(double timeline);
    }
}
