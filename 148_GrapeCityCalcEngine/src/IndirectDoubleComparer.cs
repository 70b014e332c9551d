/*
 * Orders int indexes by the doubles they point to in a shared array, ascending or descending, with
 * NaN placed by a flag. ArrayHelper hands it to Array.Sort to reorder index arrays without moving
 * the values.
 */
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// IndirectDoubleComparer.
    /// </summary>
    internal sealed class IndirectDoubleComparer : IComparer<int>
    {
        private double[] _values;
        private bool _ascending;
        private bool _isNaNAtEnd;
        public IndirectDoubleComparer(double[] values, bool ascending = true, bool isNaNAtEnd = false)
        {
            _values = values;
            _ascending = ascending;
            _isNaNAtEnd = isNaNAtEnd;
        }
        internal static int Compare(double val1, double val2, bool ascending, bool isNaNAtEnd)
        {
            // Two NaNs are equal. When ascending, isNaNAtEnd true sorts NaN last and false sorts
            // it first. When descending, the placement flips, so isNaNAtEnd false sorts NaN last.
            if (double.IsNaN(val1))
            {
                if (double.IsNaN(val2))
                    return 0;
                if (ascending)
                {
                    return isNaNAtEnd ? 1 : -1;
                }
                else
                {
                    return isNaNAtEnd ? -1 : 1;
                }
            }
            else if (double.IsNaN(val2))
            {
                if (ascending)
                {
                    return isNaNAtEnd ? -1 : 1;
                }
                else
                {
                    return isNaNAtEnd ? 1 : -1;
                }
            }
            if (val1 > val2)
                return ascending ? 1 : -1;
            else if (val1 == val2)
                return 0;
            else
                return ascending ? -1 : 1;
        }
        int IComparer<int>.Compare(int idx1, int idx2)
        {
            return Compare(this._values[idx1], this._values[idx2], _ascending, _isNaNAtEnd);
        }
    }
}
