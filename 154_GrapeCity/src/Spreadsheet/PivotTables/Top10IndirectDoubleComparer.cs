/*
 * Orders indexes by the numbers they point to in a double array, ascending or descending. NaN
 * entries always sort after every number, whichever direction is chosen. Two NaN entries fall back
 * to comparing their PivotValue entries at the same indexes. For example, values [3, NaN, 1] sort
 * indexes to [2, 0, 1] ascending and [0, 2, 1] descending.
 */
using GrapeCity.CalcEngine;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    // Adding this class is to filter PivotValue in IndirectDouble form.
internal class Top10IndirectDoubleComparer : IComparer<int>
{
        private double[] _doubleArray;
        private bool _ascending;
        private PivotValue[] _pivotValues;
        #region constructors
        /// <summary>
        /// Both arrays are indexed by the same integers, so they must line up position for
        /// position.
        /// </summary>
        public Top10IndirectDoubleComparer(double[] doubleArray, PivotValue[] pivotValues, bool ascending)
        {
            this._doubleArray = doubleArray;
            this._ascending = ascending;
            this._pivotValues = pivotValues;
        }
        #endregion

        #region methods
        public int Compare(int x, int y)
        {
            //two cases where one side value is NaN
            double xv = this._doubleArray[x];
            double yv = this._doubleArray[y];
            bool ascending = this._ascending;
            if (double.IsNaN(xv))
            {
                if (double.IsNaN(yv))
                {
                    //compare by original PivotValue
                    var xPivotValue = this._pivotValues[x];
                    var yPivotValue = this._pivotValues[y];
                    var result = xPivotValue.CompareAsPivotValue(yPivotValue);
                    // Only the NaN-against-NaN case reverses for descending order; a NaN against a
                    // number keeps its fixed place at the end.
                    return !_ascending ? -result : result;
                }
                return 1;
            }
            if (double.IsNaN(yv))
            {
                return -1;
            }

            
            if (xv > yv)
            {
                if (!ascending)
                {
                    return -1;
                }
                return 1;
            }

            // Equal numbers give 0, so their relative order depends on the sort algorithm used.
            if (xv == yv)
            {
                return 0;
            }

            if (!ascending)
            {
                return 1;
            }

            return -1;
        }
        #endregion
    }
}
