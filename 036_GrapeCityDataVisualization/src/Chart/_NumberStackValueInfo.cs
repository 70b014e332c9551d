/*
 * A number value for stacked data that also carries the preceding stacked value; its text comes
 * from `_NumberValueInfo`, which does not include `previous`.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberStackValueInfo : _NumberValueInfo, INumberStackValue
    {
        private readonly double? _previous;

        #region INumberStackValue

        public double? previous => _previous;

        #endregion

        public _NumberStackValueInfo(double? value, double? previous) : base(value)
        {
            _previous = previous;
        }
    }
}
