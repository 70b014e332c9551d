/*
 * Describes one dependent area: an inclusive rectangle on a worksheet, or an external variable,
 * together with flags that encode the injection mode and an expression-range index to exclude. The
 * worksheet and the external variable share one storage slot, and Row equal to EXTERNAL_VARIABLE
 * marks the variable form. The containment, overlap and union helpers let DependentCellsData
 * decide whether a new rectangle can be absorbed into an existing entry.
 */
#nullable disable warnings
using System;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    [StructLayout(LayoutKind.Explicit)]
    struct DependentRange : IEquatable<DependentRange>
    {
        [FieldOffset(0)]
        public int Row;
        [FieldOffset(4)]
        public int Column;
        [FieldOffset(8)]
        public int Row2;
        [FieldOffset(12)]
        public int Column2;

        /// <summary>
        /// Shares offset 16 with ExternalVariable, so only the field written last is meaningful.
        /// </summary>
        [FieldOffset(16)]
        public WorksheetBase Worksheet;
        [FieldOffset(16)]
        public ExternalVariable ExternalVariable;

        [FieldOffset(24)]
        public DependentRangeTypes Flags;
        [FieldOffset(28)]
        public int ExcludeExprRangeIndex;

        /// <summary>
        /// The value is int.MinValue; stored in Row, it marks an external-variable entry, which can
        /// never contain a cell.
        /// </summary>
        public const int EXTERNAL_VARIABLE = -2147483648;     //0x80000000;

        public DependentRange(WorksheetBase worksheet, int row, int column, int row2, int column2,
            DependentRangeTypes flags = DependentRangeTypes.Data, int excludeExprRangeIndex = 0)
        {
            // ExternalVariable is cleared first so that writing Worksheet last leaves the shared
            // slot holding the worksheet; the other constructor uses the reverse order.
            this.ExternalVariable = null;
            this.Worksheet = worksheet;
            this.Row = row;
            this.Column = column;
            this.Row2 = row2;
            this.Column2 = column2;
            this.Flags = flags;
            this.ExcludeExprRangeIndex = excludeExprRangeIndex;
        }

        public DependentRange(ExternalVariable externalVariable)
        {
            this.Worksheet = null;
            this.ExternalVariable = externalVariable;
            this.Row = EXTERNAL_VARIABLE;
            this.Column = 0;
            this.Row2 = 0;
            this.Column2 = 0;
            this.Flags = DependentRangeTypes.Data;
            this.ExcludeExprRangeIndex = 0;
        }


        internal bool IsInjectionProcessing
        {
            get { return (this.Flags & DependentRangeTypes.InjectionProcessing) != 0; }
        }

        public InjectionMode InjectionMode
        {
            // Neither injection flag with Spilling set gives SkipTableCells; InjectionProcessing
            // alone gives Inject; any combination that includes RejectingValue gives Reject.
            get
            {
                var value = this.Flags & (DependentRangeTypes.InjectionProcessing | DependentRangeTypes.RejectingValue);
                if (value == 0)
                {
                    if ((this.Flags & DependentRangeTypes.Spilling) == 0)
                        return InjectionMode.None;
                    else
                        return InjectionMode.SkipTableCells;
                }
                else if (value == DependentRangeTypes.InjectionProcessing)
                    return InjectionMode.Inject;
                return InjectionMode.Reject;
            }
        }

        internal bool Contains(WorksheetBase worksheet, int row, int column)
        {
            // Bounds are inclusive, and a negative Row or Column never matches, which excludes
            // external-variable entries and encoded negative columns.
            return this.Worksheet == worksheet &&
                   this.Row <= row && row <= this.Row2 && this.Column <= column && column <= this.Column2 &&
                   this.Row >= 0 && this.Column >= 0;
        }

        public bool Equals(DependentRange other)
        {
            return this.Equals(ref other);
        }

        internal bool Equals(ref DependentRange other)
        {
            // Flags are not compared, and the Worksheet and ExternalVariable checks read the same
            // shared slot.
            return this.Row == other.Row && this.Column == other.Column &&
                this.Row2 == other.Row2 && this.Column2 == other.Column2 &&
                this.Worksheet == other.Worksheet && this.ExternalVariable == other.ExternalVariable &&
                this.ExcludeExprRangeIndex == other.ExcludeExprRangeIndex;
        }

        internal void ChangeReference(int row, int column, int row2, int column2)
        {
            this.Row = row;
            this.Column = column;
            this.Row2 = row2;
            this.Column2 = column2;
        }

        /// <summary>
        /// True when the given rectangle covers this one. A stored negative column is decoded with
        /// ~, so -6 becomes 5. For example, this rows 2–4 and columns 1–3 is covered by rows 0–5
        /// and columns 0–3.
        /// </summary>
        internal bool IsOverlapped(int row, int column, int row2, int column2)
        {
            if (row <= this.Row && row2 >= this.Row2)
            {
                int thisColumn1 = this.Column;
                if (thisColumn1 < 0)
                    thisColumn1 = ~thisColumn1;

                int thisColumn2 = this.Column2;
                if (thisColumn2 < 0)
                    thisColumn2 = ~thisColumn2;

                return column <= thisColumn1 && column2 >= thisColumn2;
            }

            return false;
        }

        internal bool TryUnion(int row, int column, int row2, int column2)
        {
            // Merges only when the row spans match, or else the column spans match, and the other
            // intervals overlap or touch. With equal rows, columns 2–4 and 5–7 pass because 2 <= 8
            // and 5 >= 5, and the entry becomes columns 2–7.
            if (this.Column >= 0)
            {
                if (this.Row == row && this.Row2 == row2)
                {
                    if (this.Column <= column2 + 1 && this.Column2 + 1 >= column)
                    {
                        if (this.Column > column)
                            this.Column = column;
                        if (this.Column2 < column2)
                            this.Column2 = column2;
                        return true;
                    }
                }
                else if (this.Column == column && this.Column2 == column2)
                {
                    if (this.Row <= row2 + 1 && this.Row2 + 1 >= row)
                    {
                        if (this.Row > row)
                            this.Row = row;
                        if (this.Row2 < row2)
                            this.Row2 = row2;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The mirror of IsOverlapped: true when this entry covers the given rectangle.
        /// </summary>
        internal bool Overlaps(int row, int column, int row2, int column2)
        {
            if (this.Row <= row && this.Row2 >= row2)
            {
                int thisColumn1 = this.Column;
                if (thisColumn1 < 0)
                    thisColumn1 = ~thisColumn1;

                int thisColumn2 = this.Column2;
                if (thisColumn2 < 0)
                    thisColumn2 = ~thisColumn2;

                return thisColumn1 <= column && thisColumn2 >= column2;
            }

            return false;
        }
    }
}
