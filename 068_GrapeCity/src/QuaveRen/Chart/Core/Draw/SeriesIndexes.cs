/*
 * Ordinal series positions: First casts to 0 and Fifth to 4.
 */
namespace GrapeCity.QuaveRen.Chart.Core.Draw {
    internal enum SeriesIndexes {
        First,
        Second,
        Third,
        Fourth,
        Fifth
    }
}
