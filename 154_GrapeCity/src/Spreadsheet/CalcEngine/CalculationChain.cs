using System;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    /// <summary>
    /// Represents a storage object for the cells with dependencies to be calculated during dependency tree processing.
    /// </summary>
    /// <remarks>
    /// Calculated operation is for merging dependency list-- 
    /// adding the affected cells to the global CalculationChain list.
    /// </remarks>
    internal sealed class CalculationChain
    {
        #region FIELDS

        internal CalculationCell[] _calculationCells;
        int _calculationCellArrayLength;
        internal int _calculationCellLength;

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationChain" /> class with default setting.
        /// </summary>
        public CalculationChain(CalculationCell[] calculationCells, int length)
        {
            // A null array starts an empty chain of capacity 8. A given array is adopted without a
            // copy, and length must not exceed its size.
            if(calculationCells == null)
            {
                _calculationCells = new CalculationCell[_calculationCellArrayLength = 8];
            }
            else
            {
                _calculationCellArrayLength = (_calculationCells = calculationCells).Length;
                _calculationCellLength = length;
            }
        }
        #endregion

        /// <summary>
        /// Appends <see cref="CalculationCell" /> to the calculation chain.
        /// </summary>
        /// <param name="calcCell">The <see cref="CalculationCell" /> object which is to be appended.</param>
        public void Add(CalculationCell calcCell)
        {
            int arrayLength;
            // Capacity doubles when full. Example: 8 goes to 16, so Add stays amortized constant.
            if (_calculationCellLength == _calculationCellArrayLength)
            {
                Array.Resize(ref _calculationCells, _calculationCellArrayLength = (arrayLength = _calculationCellArrayLength) << 1);
            }
            _calculationCells[_calculationCellLength++] = calcCell;
        }
    }
}
