using System.Linq;
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Specifies which cell from a pair of cells are above the average in specified range.
    /// </summary>
    public enum AboveBelow
    {
        /// <summary>
        /// the Value of the cell is above the average.
        /// </summary>
        AboveAverage = 0,
        /// <summary>
        /// the Value of the cell is Standard Deviation above the average or lower than Standard Deviation below the average
        /// </summary>
        AboveStdDev = 4,
        /// <summary>
        /// the Value of the cell is below the average.
        /// </summary>
        BelowAverage = 1,
        /// <summary>
        /// the Value of the cell is Standard Deviation lower than Standard Deviation above the average or lower than Standard Deviation below the average
        /// </summary>
        BelowStdDev = 5,
        /// <summary>
        /// Values 2 and 3 fall between the average and standard deviation members; keep the numbers
        /// fixed.
        /// </summary>
        EqualAboveAverage = 2,
        EqualBelowAverage = 3,
    }

    internal enum ActionObserverType
    {
        /// <summary>
        /// Any is -1, so the following members start counting at zero.
        /// </summary>
        Any = -1,
        Table,
        AutoFilter,
        Content,
        PivotTable,
        ArrayFormula
    }

    internal enum Actions
    {
        Worksheet,
        Cell,
        AutoFilter,
        Sort,
        Table,
        ExecutingAction,
        PivotTable
    }

    /// <summary>
    /// Each bit marks one alignment property; All combines all nine, 0x1FF.
    /// </summary>
    [Flags]
    public enum AlignmentAttributes : Int16
    {
        None = 0,
        HAlignment = 0x01,
        VAlignment = 0x02,
        Indent = 0x04,
        WrapText = 0x08,
        ShrinkToFit = 0x10,
        TextRotation = 0x20,
        JustifyLastLine = 0x40,
        ReadingOrder = 0x80,
        RelativeIndent = 0x100,
        All = HAlignment | VAlignment | Indent | WrapText | ShrinkToFit | TextRotation | JustifyLastLine | ReadingOrder | RelativeIndent,
    }
}
