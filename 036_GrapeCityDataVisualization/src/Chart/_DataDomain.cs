/*
 * Holds an optional minimum and maximum for a data domain; the constructor stores both through the
 * _min and _max properties, which simply read and write the backing fields.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DataDomain : IDataDomain
    {
        private double? _minValue;
        private double? _maxValue;
        public _DataDomain(
            double? min,
            double? max) 
        { 
            _min = min;
            _max = max;
        }

        public double? _min
        {
            get => _minValue;
            set => _minValue = value;
        }
        public double? _max
        {
            get => _maxValue;
            set => _maxValue = value;
        }
    }
}
