namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// Provides a wrapper over a array of double for faster access.
    /// </summary>
    internal class DoubleArrayAsNumberValues : INumericValues
    {
        /// <summary>
        /// The array is kept as given, without copying, so later changes to it show through this
        /// wrapper.
        /// </summary>
        private double[] _values;

        public DoubleArrayAsNumberValues(double[] arr)
        {
            _values = arr;
        }

        public int Count => _values.Length;
        public double GetDoubleValue(int index) => _values[index];
        public NumberValue GetValue(int index) => new NumberValue(GetDoubleValue(index), index);
    }
}
