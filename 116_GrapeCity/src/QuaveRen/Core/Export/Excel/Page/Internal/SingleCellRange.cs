/*
 * Exposes one worksheet cell, held by its row and column indexes, through the Range interface, so
 * code written against ranges can read and write a single cell. Most properties fetch the cell
 * again through TargetCell on each access and forward to the cell or to its CellXf format record.
 * Address renders the position as A1 or R1C1 text. MergeArea and Unmerge search the worksheet's
 * MergedAreas for entries that cover the cell.
 */
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.MSApi;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class SingleCellRange : WorksheetRange
    {
        private readonly int rowIndex;
        private readonly int columnIndex;
        private IList<Cell> cellList;
        public SingleCellRange(WorksheetData worksheet, int row, int column) : base(worksheet)
        {
            rowIndex = row;
            columnIndex = column;
        }
        /// <summary>
        /// The cell is looked up again on every use, since the constructor stores only the two
        /// indexes and no Cell.
        /// </summary>
        private Cell TargetCell => Worksheet.GetCell(rowIndex, columnIndex);
        public override int Height => 1;
        public override int Width => 1;
        /// <summary>
        /// RelativeTo is read only in the R1C1 branch, and only for the row or column part that is
        /// not absolute.
        /// </summary>
        public override string Address(bool rowAbsolute, bool columnAbsolute, ReferenceStyle referenceStyle, bool external, Range RelativeTo)
        {
            string text;
            if (referenceStyle == ReferenceStyle.xlA1)
            {
                string text2 = nu.GetLetter(Column);
                // Row is zero-based, so it is shown one higher: row 4 becomes "5", or "$5" when
                // rowAbsolute is set.
                string text3 = (Row + 1).ToString(Worksheet.Workbook.CultureInfo);
                if (rowAbsolute)
                {
                    text3 = "$" + text3;
                }
                if (columnAbsolute)
                {
                    text2 = "$" + text2;
                }
                text = text2 + text3;
            }
            else
            {
                string text4;
                if (rowAbsolute)
                {
                    text4 = (Row + 1).ToString(Worksheet.Workbook.CultureInfo);
                }
                else
                {
                    // A relative offset is the difference from RelativeTo, in brackets. Row 7
                    // against RelativeTo.Row 5 gives "[2]", and row 3 gives "[-2]". An equal row
                    // gives an empty string, so that part reads just "R".
                    text4 = ((Row - RelativeTo.Row != 0) ? ("[" + (Row - RelativeTo.Row).ToString(Worksheet.Workbook.CultureInfo) + "]") : string.Empty);
                }
                string text5;
                if (columnAbsolute)
                {
                    text5 = (Column + 1).ToString(Worksheet.Workbook.CultureInfo);
                }
                else
                {
                    text5 = ((Column - RelativeTo.Column != 0) ? ("[" + (Column - RelativeTo.Column).ToString(Worksheet.Workbook.CultureInfo) + "]") : string.Empty);
                }
                // For example, an absolute row 4 with a column one to the left of RelativeTo
                // yields "R5C[-1]".
                text = "R" + text4 + "C" + text5;
            }
            if (external)
            {
                // External references put the worksheet's Name and "!" in front of the address,
                // with no quoting added.
                text = Worksheet.Name + "!" + text;
            }
            return text;
        }
        /// <summary>
        /// A new one-element array holding this range is built on each read.
        /// </summary>
        public override IList Areas => new Range[1]
        {
        this
        };
        public override IBorders Borders => TargetCell.CellXf.Borders;
        public override int Column => TargetCell.Column;
        public override int Count => 1;
        public override IFont Font => TargetCell.CellXf.Font;
        public override string Formula
        {
            get
            {
                return TargetCell.Formula;
            }
            set
            {
                TargetCell.Formula = value;
            }
        }
        public override string FormulaR1C1
        {
            get
            {
                return TargetCell.FormulaR1C1;
            }
            set
            {
                TargetCell.FormulaR1C1 = value;
            }
        }
        public override BooleanWrapper Hidden
        {
            get
            {
                return TargetCell.CellXf.Hidden;
            }
            set
            {
                TargetCell.CellXf.Hidden = (bool)value;
            }
        }
        internal override HAlign HorizontalAlignment
        {
            get
            {
                return TargetCell.CellXf.HAlign;
            }
            set
            {
                TargetCell.CellXf.HAlign = value;
            }
        }
        public override int IndentLevel
        {
            get
            {
                return TargetCell.CellXf.Indent;
            }
            set
            {
                TargetCell.CellXf.Indent = value;
            }
        }
        public override IInterior Interior => TargetCell.CellXf.Interior;
        public override void Merge(bool across)
        {
        }
        /// <summary>
        /// Removes every merged area that covers the cell, then clears the cell's own merge state
        /// and its format's MergeCells flag.
        /// </summary>
        public override void Unmerge()
        {
            // Keys are collected first and removed in a second loop, so MergedAreas is not changed
            // while it is being enumerated.
            List<WorksheetData.CellAddress> list = new List<WorksheetData.CellAddress>();
            foreach (KeyValuePair<WorksheetData.CellAddress, WorksheetData.AreaAddress> mergedArea in Worksheet.MergedAreas)
            {
                WorksheetData.AreaAddress value = mergedArea.Value;
                if (value.FirstColumn <= TargetCell.Column && value.LastColumn >= TargetCell.Column && value.FirstRow <= TargetCell.Row && value.LastRow >= TargetCell.Row)
                {
                    list.Add(mergedArea.Key);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                Worksheet.MergedAreas.Remove(list[i]);
            }
            TargetCell.Unmerge();
            // A copy of the current format is made with MergeCells turned off, and the cell's
            // format is then reset to that copy's Index.
            CellFormat3 cellFormat = new CellFormat3(TargetCell.CellXf);
            cellFormat.MergeCells = false;
            TargetCell.CellXf.Reset(cellFormat.Index);
        }
        public override BooleanWrapper Locked
        {
            get
            {
                return TargetCell.CellXf.Locked;
            }
            set
            {
                TargetCell.CellXf.Locked = (bool)value;
            }
        }
        /// <summary>
        /// Returns the first merged area whose bounds contain the stored indexes, as a new range
        /// from Range.GetRange. If no merged area covers the cell, it returns this range itself.
        /// </summary>
        public override Range MergeArea
        {
            get
            {
                Range result = this;
                foreach (KeyValuePair<WorksheetData.CellAddress, WorksheetData.AreaAddress> mergedArea in Worksheet.MergedAreas)
                {
                    WorksheetData.AreaAddress value = mergedArea.Value;
                    if (rowIndex >= value.FirstRow && rowIndex <= value.LastRow && columnIndex >= value.FirstColumn && columnIndex <= value.LastColumn)
                    {
                        return Range.GetRange(Worksheet, value.FirstRow, value.FirstColumn, value.LastRow, value.LastColumn);
                    }
                }
                return result;
            }
        }
        public override string NumberFormat
        {
            get
            {
                return TargetCell.CellXf.NumberFormat.Format;
            }
            set
            {
                // The new format string and the current chu are passed to the workbook's XfTable,
                // and the value it returns replaces chu.
                TargetCell.CellXf.chu = Worksheet.Workbook.XfTable.SetNumberFormat(TargetCell.CellXf.chu, value);
            }
        }
        public override int Row => TargetCell.Row;
        public override object Value
        {
            get
            {
                return TargetCell.Value;
            }
            set
            {
                TargetCell.Value = value;
            }
        }
        public override BooleanWrapper WrapText
        {
            get
            {
                return TargetCell.CellXf.WrapText;
            }
            set
            {
                TargetCell.CellXf.WrapText = (bool)value;
            }
        }
        /// <summary>
        /// The one-item list is built on the first call from the cell found at that moment, and
        /// later calls reuse it.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            if (cellList == null)
            {
                cellList = new List<Cell>(1);
                cellList.Add(TargetCell);
            }
            return cellList.GetEnumerator();
        }
        public override BooleanWrapper HasFormula => (bool)TargetCell.HasFormula;
        public override BooleanWrapper FormulaHidden
        {
            get
            {
                return TargetCell.CellXf.Hidden;
            }
            set
            {
                TargetCell.CellXf.Hidden = (bool)value;
            }
        }
    }
}
