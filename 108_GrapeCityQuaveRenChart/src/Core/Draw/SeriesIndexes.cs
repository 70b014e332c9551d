/*
 * Numbers the per-series value slots, from Count at zero through Value, XValue and YValue to
 * DataPointIndex at four.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    using Draw;

    using GrapeCity.QuaveRen.Chart.Core.Objects;

    internal enum SeriesIndexes
    {
        Count       = 0,
        Value       = 1,
        XValue      = 2,
        YValue      = 3,
        DataPointIndex = 4,
    }
}
