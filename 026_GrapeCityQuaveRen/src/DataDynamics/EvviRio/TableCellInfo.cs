using System;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Layout and merge flags for a cell. Clone also copies prefWidth so the cloned cell does not
    /// share that object.
    /// </summary>
    internal class TableCellInfo : ICloneable
    {
        #region Data Members

        internal int width;	// internal width of cell (inside borders and margins) within cell boundaries
        internal int xWidth;	// calculated width of cell (including margins and borders)
        internal int borderSpace;	// space (twips) reserved for cell borders	
        internal bool bFitText;	// true if preferred width calculated is the width
        // required to fit the text (i.e. this is the cell's min recommended width)
        internal bool bNoWrap;	// true if the cell text cannot be wrapped
        /// <summary>
        /// A horizontal merge is made of one cell flagged bMergeStart followed by cells flagged
        /// bMerge. The vertical flags work the same way down a column.
        /// </summary>
        internal bool bMergeStart;	// This cell is just the first of a bunch of merged cells.
        internal bool bMerge;	// This cell has been merged with its predecessor
        internal bool bVMergeStart;	// This cell is just the first of a bunch of vertically merged cells.
        internal bool bVMerge;	// This cell has been vertically merged with its predecessor
        internal int rowSpanCount;
        internal int colSpanCount;

        /// <summary>
        /// Cell Preferred width
        /// </summary>
        internal NumericUnit prefWidth = new NumericUnit();

        /// <summary>
        /// Cell Justify
        /// Alignment applies to the first paragraph of the cell.
        /// </summary>
        internal byte jc;
        #endregion

        /// <summary>
        /// The values are single bits, so several sides can be combined with bitwise OR. For
        /// example, Left | Top = 5.
        /// </summary>
        internal enum OverrideMask : int
        {
            Left = 1,
            Right = 2,
            Top = 4,
            Bottom = 8
        }

        #region ICloneable Members

        public object Clone()
        {
            TableCellInfo cloned = (TableCellInfo)this.MemberwiseClone();
            cloned.prefWidth = this.prefWidth.Clone();
            
            return cloned;
        }

        #endregion
    }
}
