/*
 * Presents another INumericValues in a given order: position i reads the wrapped value at
 * sortedIndexes[i], and Count is the length of the index array.
 */
namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal sealed class SortedNumericValues : INumericValues
    {
        private INumericValues _values;
        private int[] _sortedIndexes;

        public SortedNumericValues(INumericValues values, int[] sortedIndexes)
        {
            _values = values;
            _sortedIndexes = sortedIndexes;
        }

        public int Count => _sortedIndexes.Length;
        public double GetDoubleValue(int index) => _values.GetDoubleValue(_sortedIndexes[index]);
        public NumberValue GetValue(int index) => _values.GetValue(_sortedIndexes[index]);
    }
}
