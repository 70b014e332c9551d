/*
 * Computes an axis minimum and maximum from the given values, returned through out parameters.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IAxisRangeCalculator {
        void Calculate(IAxisValues values, out double min, out double max);
    }
}
