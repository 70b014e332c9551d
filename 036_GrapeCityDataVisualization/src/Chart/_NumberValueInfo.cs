/*
 * Wraps a nullable number; `_toString` ignores the format and type arguments and uses the
 * `toString` extension on the nullable double.
 */
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _NumberValueInfo : _ValueInfo, INumberValue
    {
        private readonly double? _value;

        #region INumberValue

        public double? value => _value;

        #endregion

        public _NumberValueInfo(double? value)
        {
            _value = value;
        }

        public override string _toString(string? format = null, string? type = null)
        {
            return _value.toString();
        }
    }
}
